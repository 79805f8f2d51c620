/*
 * Pairs a region name with its host string.
 */
namespace BRINOREL.Models
{
    public class Region
    {
        public string name { get; set; }
        public string host { get; set; }
    }
}

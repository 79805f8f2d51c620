/*
 * Pairs a display name with its link string.
 */
namespace BRINOREL.Models
{
    public class LinkModel
    {
        public string Name { get; set; }
        public string Link { get; set; }
    }
}

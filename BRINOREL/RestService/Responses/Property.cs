/*
 * A key and value pair used by the center, subcenter and user preference calls.
 */
namespace BRINOREL.RestService.Responses
{
    public class Property
    {
        public string key { get; set; }
        public string value { get; set; }
    }
}

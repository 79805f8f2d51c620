/*
 * A label and address pair sent in the links of outgoing messages.
 */
namespace BRINOREL.RestService.Requests
{
    public class Link
    {
        public string label { get; set; }
        public string link { get; set; }
    }
}

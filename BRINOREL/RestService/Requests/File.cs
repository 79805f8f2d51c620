/*
 * An attachment entry, name plus key, listed in outgoing message requests.
 */
namespace BRINOREL.RestService.Requests
{
    public class File
    {
        public string name { get; set; }
        public string key { get; set; }

    }
}

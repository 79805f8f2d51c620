/*
 * The label and address of a link attached to a received or sent message.
 */
namespace BRINOREL.RestService.Responses
{
    public class Link
    {
        public string label { get; set; }

        public string link
        {
            get; set;
        }
    }
}

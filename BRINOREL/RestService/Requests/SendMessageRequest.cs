/*
 * The body that SendMessageAsync sends. Unlike ReplyToRequest, it has enrichedText and no chainId.
 * Requests.Recipient, declared here, carries only an email.
 */
using System.Collections.Generic;

namespace BRINOREL.RestService.Requests
{
    public class SendMessageRequest
    {
        public string topic { get; set; }
        public string text { get; set; }
        public string enrichedText { get; set; }
        public List<Recipient> recipients { get; set; }
        public List<Link> links { get; set; }

        public List< File> files { get; set; }
        public List<Student> students { get; set; }
    }

    public class Recipient
    {
        public string email { get; set; }
    }
}

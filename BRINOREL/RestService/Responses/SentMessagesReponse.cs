/*
 * One sent message. Unlike an inbox message, its chainId is a long, sentDate is not nullable and
 * it names a single recipient. Responses.Recipient, declared here, adds a name to the email.
 */
using System;
using System.Collections.Generic;

namespace BRINOREL.RestService.Responses
{
    public class SentMessagesReponse
    {
        public int id { get; set; }
        public long chainId { get; set; }
        public string topic { get; set; }
        public string text { get; set; }
        public Recipient recipient { get; set; }
        public DateTime sentDate { get; set; }
        public List<Link> links { get; set; }
    }

    public class Recipient
    {
        public string email { get; set; }
        public string name { get; set; }
    }

}

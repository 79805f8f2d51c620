/*
 * One received message, as returned by the inbox list and message-details calls. read and
 * receivedDate are nullable, so an omitted value stays distinct from false or a date. links starts
 * empty rather than null.
 */
using System;
using System.Collections.Generic;

namespace BRINOREL.RestService.Responses
{
    public class InboxMessagesResponse
    {
        public int id { get; set; }
        public string chainId { get; set; }
        public string topic { get; set; }
        public string text { get; set; }
        public string enrichedText { get; set; }
        public Sender sender { get; set; }
        public bool? read { get; set; }
        public Student student { get; set; }
        public DateTime? receivedDate { get; set; }
        public List<Link> links { get; set; } = new List<Link>();
    }

    public class Sender
    {
        public string email { get; set; }
        public string name { get; set; }
    }
}

/*
 * The body that ReplyToAsync sends, with chainId as a string. The file also declares
 * Requests.Student, which holds only a name and is used by both request bodies.
 */
using System.Collections.Generic;

namespace BRINOREL.RestService.Requests
{
    public class ReplyToRequest
    {
        public string topic { get; set; }
        public string text { get; set; }
        public string chainId { get; set; }
        public List<Student> students  { get; set; }
        public List<Recipient> recipients { get; set; }
        public List<Link> links { get; set; }
        public List< File> files { get; set; }
        
    }

    public class Student
    {
        public string name { get; set; }
    }
}

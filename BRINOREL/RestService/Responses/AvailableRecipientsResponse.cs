/*
 * Shapes of the recipient lists returned by AvailableRecipientsAsync and kept in
 * Session.Recipients. Representative and Teacher have identical fields: a contact, a student, and
 * stage, course, group and subject ids with their names. Contact is the person to write to.
 */
using System.Collections.Generic;

namespace BRINOREL.RestService.Responses
{
    public class AvailableRecipientsResponse
    {
        public List<Representative> representatives { get; set; }
        public List<Teacher> teachers { get; set; }
    }

    public class Contact
    {
        public string email { get; set; }
        public string name { get; set; }
    }

    /// <summary>
    /// This is Responses.Student, which differs from Requests.Student by adding id and email. Its
    /// initializers leave 0 and empty strings in any field the payload omits.
    /// </summary>
    public class Student
    {
        public int id { get; set; } = 0;
        public string email { get; set; } = "";
        public string name { get; set; } = "";
    }

    public class Representative
    {
        /// <summary>
        /// contact and student start as new objects, so member access on them meets null only if
        /// the payload sends null explicitly.
        /// </summary>
        public Contact contact { get; set; } = new Contact();
        public Student student { get; set; }= new Student();
        public int stageId { get; set; }
        public string stage { get; set; }
        public int courseId { get; set; }
        public string course { get; set; }
        public int courseOrder { get; set; }
        public int groupId { get; set; }
        public string group { get; set; }
        public int subjectId { get; set; }
        public string subject { get; set; }
    }

    public class Teacher
    {
        public Contact contact { get; set; } = new Contact();
        public Student student { get; set; } = new Student();
        public int stageId { get; set; }
        public string stage { get; set; }
        public int courseId { get; set; }
        public string course { get; set; }
        public int courseOrder { get; set; }
        public int groupId { get; set; }
        public string group { get; set; }
        public int subjectId { get; set; }
        public string subject { get; set; }
    }
}

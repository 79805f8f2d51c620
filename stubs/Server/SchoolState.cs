// Stand-in for the school's messaging server: the in-memory data (users, centres, messages, preferences, objects) loaded from seed.json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace Server
{
    public class Region
    {
        public string name { get; set; }
    }

    public class Contact
    {
        public string email { get; set; }
        public string name { get; set; }
    }

    public class Student
    {
        public int id { get; set; }
        public string email { get; set; } = "";
        public string name { get; set; } = "";
    }

    public class Link
    {
        public string label { get; set; }
        public string link { get; set; }
    }

    public class Property
    {
        public string key { get; set; }
        public string value { get; set; }
    }

    /// <summary>A representative or teacher entry of an instance (same shape for both).</summary>
    public class RecipientEntry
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

    public class CenterInstance
    {
        public int center { get; set; }
        public int subCenter { get; set; }
        public int instance { get; set; }
        public string name { get; set; }
        public List<RecipientEntry> representatives { get; set; } = new List<RecipientEntry>();
        public List<RecipientEntry> teachers { get; set; } = new List<RecipientEntry>();
    }

    public class User
    {
        public string email { get; set; }
        public string password { get; set; }
        public string name { get; set; }
        public List<int> instances { get; set; } = new List<int>();
    }

    /// <summary>Centre (subCenter unused) or sub-centre preference list.</summary>
    public class PreferenceSet
    {
        public int center { get; set; }
        public int subCenter { get; set; }
        public List<Property> preferences { get; set; } = new List<Property>();
    }

    public class ReceivedMessage
    {
        public int id { get; set; }
        public string owner { get; set; }
        public int instance { get; set; }
        public long chainId { get; set; }
        public string topic { get; set; }
        public string text { get; set; }
        public string enrichedText { get; set; }
        public Contact sender { get; set; }
        public bool read { get; set; }
        public Student student { get; set; }
        public DateTime receivedDate { get; set; }
        public List<Link> links { get; set; } = new List<Link>();
    }

    public class SentMessage
    {
        public int id { get; set; }
        public string owner { get; set; }
        public int instance { get; set; }
        public long chainId { get; set; }
        public string topic { get; set; }
        public string text { get; set; }
        public Contact recipient { get; set; }
        public DateTime sentDate { get; set; }
        public List<Link> links { get; set; } = new List<Link>();
    }

    public class UserPreference
    {
        public string email { get; set; }
        public int instance { get; set; }
        public string key { get; set; }
        public string value { get; set; }
    }

    public class NotificationToken
    {
        public string email { get; set; }
        public string deviceId { get; set; }
        public string token { get; set; }
    }

    public class StoredObject
    {
        public string contentType { get; set; }
        public byte[] data { get; set; }
    }

    /// <summary>Compact seed entry: count messages numbered 1..count ("{n}" in topic/text), one every stepHours from start; the first readCount are read.</summary>
    public class GenerateEntry
    {
        public string owner { get; set; }
        public int instance { get; set; }
        public int count { get; set; }
        public string topic { get; set; }
        public string text { get; set; }
        public Contact sender { get; set; }
        public Student student { get; set; }
        public DateTime start { get; set; }
        public double stepHours { get; set; } = 24;
        public int readCount { get; set; }
    }

    public class SeedObject
    {
        public string bucket { get; set; }
        public string key { get; set; }
        public string contentType { get; set; }
        public string base64 { get; set; }
    }

    public class Seed
    {
        public List<Region> regions { get; set; } = new List<Region>();
        public List<User> users { get; set; } = new List<User>();
        public List<CenterInstance> instances { get; set; } = new List<CenterInstance>();
        public List<PreferenceSet> centerPreferences { get; set; } = new List<PreferenceSet>();
        public List<PreferenceSet> subCenterPreferences { get; set; } = new List<PreferenceSet>();
        public List<ReceivedMessage> messages { get; set; } = new List<ReceivedMessage>();
        public List<GenerateEntry> generate { get; set; } = new List<GenerateEntry>();
        public List<SeedObject> objects { get; set; } = new List<SeedObject>();
    }

    /// <summary>All server data, one per server; every request works on it.</summary>
    public class SchoolState
    {
        public List<Region> Regions = new List<Region>();
        public List<User> Users = new List<User>();
        public List<CenterInstance> Instances = new List<CenterInstance>();
        public List<PreferenceSet> CenterPreferences = new List<PreferenceSet>();
        public List<PreferenceSet> SubCenterPreferences = new List<PreferenceSet>();
        public List<ReceivedMessage> Received = new List<ReceivedMessage>();
        public List<SentMessage> Sent = new List<SentMessage>();
        public List<UserPreference> UserPreferences = new List<UserPreference>();
        public List<string> ResetRequests = new List<string>();
        public List<NotificationToken> NotificationTokens = new List<NotificationToken>();
        /// <summary>Signed-in tokens: token to user email.</summary>
        public Dictionary<string, string> Tokens = new Dictionary<string, string>();
        /// <summary>Object store: "bucket/key" to object.</summary>
        public Dictionary<string, StoredObject> Objects = new Dictionary<string, StoredObject>();
        public int NextId = 1;
        public long NextChainId = 1;

        public User FindUser(string email)
        {
            return Users.FirstOrDefault(u => string.Equals(u.email, email?.Trim(), StringComparison.OrdinalIgnoreCase));
        }

        public CenterInstance FindInstance(int instance)
        {
            return Instances.FirstOrDefault(i => i.instance == instance);
        }

        /// <summary>Display name of an address: a user's name, else a contact of the instance, else the address.</summary>
        public string NameOf(string email, int instance)
        {
            User user = FindUser(email);
            if (user != null)
            {
                return user.name;
            }
            CenterInstance inst = FindInstance(instance);
            RecipientEntry entry = inst?.representatives.Concat(inst.teachers)
                .FirstOrDefault(e => string.Equals(e.contact?.email, email, StringComparison.OrdinalIgnoreCase));
            return entry?.contact.name ?? email;
        }

        public static SchoolState Load(string path)
        {
            Seed seed = JsonSerializer.Deserialize<Seed>(File.ReadAllText(path), new JsonSerializerOptions(JsonSerializerDefaults.Web));
            var state = new SchoolState
            {
                Regions = seed.regions,
                Users = seed.users,
                Instances = seed.instances,
                CenterPreferences = seed.centerPreferences,
                SubCenterPreferences = seed.subCenterPreferences,
            };
            var messages = new List<ReceivedMessage>(seed.messages);
            foreach (GenerateEntry g in seed.generate)
            {
                for (int n = 1; n <= g.count; n++)
                {
                    messages.Add(new ReceivedMessage
                    {
                        owner = g.owner,
                        instance = g.instance,
                        topic = g.topic.Replace("{n}", n.ToString()),
                        text = g.text.Replace("{n}", n.ToString()),
                        sender = g.sender,
                        student = g.student,
                        read = n <= g.readCount,
                        receivedDate = g.start.AddHours(g.stepHours * (n - 1)),
                    });
                }
            }
            state.NextChainId = messages.Select(m => m.chainId).DefaultIfEmpty(0).Max() + 1;
            foreach (ReceivedMessage m in messages.OrderBy(m => m.receivedDate))
            {
                m.id = state.NextId++;
                if (m.chainId == 0)
                {
                    m.chainId = state.NextChainId++;
                }
                m.links = m.links ?? new List<Link>();
                state.Received.Add(m);
                // A seeded message from a user also shows in that user's sent box.
                if (state.FindUser(m.sender?.email) != null)
                {
                    state.Sent.Add(new SentMessage
                    {
                        id = state.NextId++,
                        owner = state.FindUser(m.sender.email).email,
                        instance = m.instance,
                        chainId = m.chainId,
                        topic = m.topic,
                        text = m.text,
                        recipient = new Contact { email = m.owner, name = state.NameOf(m.owner, m.instance) },
                        sentDate = m.receivedDate,
                        links = m.links,
                    });
                }
            }
            foreach (SeedObject o in seed.objects)
            {
                state.Objects[o.bucket + "/" + o.key] = new StoredObject { contentType = o.contentType, data = Convert.FromBase64String(o.base64) };
            }
            return state;
        }
    }
}

// Stand-in for the school's messaging server: the REST API (regions, security, /api messages and preferences) and the attachment object store.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text.Encodings.Web;
using System.Threading;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace Server
{
    /// <summary>Body of POST /api/messages: a new message, or a reply when chainId is given.</summary>
    public class MessageRequest
    {
        public string topic { get; set; }
        public string text { get; set; }
        public string enrichedText { get; set; }
        public string chainId { get; set; }
        public List<Contact> recipients { get; set; }
        public List<Link> links { get; set; }
        public List<FileRef> files { get; set; }
        public List<Contact> students { get; set; }
    }

    public class FileRef
    {
        public string name { get; set; }
        public string key { get; set; }
    }

    public static class SchoolServer
    {
        /// <summary>Bucket of the object store that attachment links point into.</summary>
        public const string Bucket = "brinorel-attachments";

        public static WebApplication Create(string[] args)
        {
            WebApplicationBuilder builder = WebApplication.CreateBuilder(args ?? Array.Empty<string>());
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            builder.Services.ConfigureHttpJsonOptions(o => o.SerializerOptions.Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping);
            SchoolState state = SchoolState.Load(Path.Combine(AppContext.BaseDirectory, "seed.json"));
            builder.Services.AddSingleton(state);
            WebApplication app = builder.Build();

            // One request at a time, so handlers can change the state freely; /api needs a signed-in user.
            var gate = new SemaphoreSlim(1, 1);
            app.Use(async (ctx, next) =>
            {
                await gate.WaitAsync();
                try
                {
                    if (ctx.Request.Path.StartsWithSegments("/api"))
                    {
                        string auth = ctx.Request.Headers.Authorization.ToString();
                        string token = auth.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) ? auth.Substring(7).Trim() : "";
                        if (!state.Tokens.TryGetValue(token, out string email))
                        {
                            ctx.Response.StatusCode = 401;
                            return;
                        }
                        ctx.Items["user"] = state.FindUser(email);
                    }
                    await next();
                }
                finally
                {
                    gate.Release();
                }
            });

            app.MapGet("/regions.json", (HttpRequest req) =>
                state.Regions.Select(r => new { r.name, host = BaseUrl(req) }));

            app.MapGet("/security/pass", (string user, string password) =>
            {
                User u = state.FindUser(user);
                return new { jwtToken = u != null && u.password == password ? NewToken(state, u) : null };
            });

            app.MapGet("/security/resetPass", (string user) =>
            {
                User u = state.FindUser(user);
                if (u != null)
                {
                    state.ResetRequests.Add(u.email);
                }
                return u != null;
            });

            app.MapGet("/api/centerInstances", (HttpContext ctx) =>
                Me(ctx).instances.Select(state.FindInstance).Where(i => i != null)
                    .Select(i => new { i.center, i.subCenter, i.instance, i.name }));

            app.MapGet("/api/messages/received/search", (HttpContext ctx, int? instance, string searchText, int? offset, int? limit) =>
            {
                IEnumerable<ReceivedMessage> found = state.Received
                    .Where(m => m.owner == Me(ctx).email && (instance == null || m.instance == instance))
                    .Where(m => Matches(searchText, m.topic, m.text, m.sender?.name))
                    .OrderByDescending(m => m.receivedDate).ThenByDescending(m => m.id);
                return Page(found, offset, limit).Select(m => Wire(m, ctx.Request));
            });

            app.MapGet("/api/messages/{id:int}", (HttpContext ctx, int id, int? instance) =>
            {
                ReceivedMessage m = FindReceived(state, ctx, id, instance);
                if (m == null)
                {
                    return Results.NotFound();
                }
                m.read = true;
                return Results.Ok(Wire(m, ctx.Request));
            });

            app.MapDelete("/api/messages/received/{id:int}", (HttpContext ctx, int id, int? instance) =>
                state.Received.Remove(FindReceived(state, ctx, id, instance)));

            app.MapGet("/api/messages/sent/search", (HttpContext ctx, int? instance, string searchText, int? offset, int? limit) =>
            {
                IEnumerable<SentMessage> found = state.Sent
                    .Where(m => m.owner == Me(ctx).email && (instance == null || m.instance == instance))
                    .Where(m => Matches(searchText, m.topic, m.text, m.recipient?.name))
                    .OrderByDescending(m => m.sentDate).ThenByDescending(m => m.id);
                return Page(found, offset, limit).Select(m => Wire(m, ctx.Request));
            });

            app.MapGet("/api/messages/sent/{id:int}", (HttpContext ctx, int id, int? instance) =>
            {
                SentMessage m = state.Sent.FirstOrDefault(s => s.id == id && s.owner == Me(ctx).email && (instance == null || s.instance == instance));
                return m == null ? Results.NotFound() : Results.Ok(Wire(m, ctx.Request));
            });

            app.MapPost("/api/messages", (HttpContext ctx, int instance, MessageRequest body) => Send(state, ctx, instance, body));

            app.MapGet("/api/messages/availableRecipients", (int instance) =>
            {
                CenterInstance i = state.FindInstance(instance);
                return new
                {
                    representatives = i?.representatives ?? new List<RecipientEntry>(),
                    teachers = i?.teachers ?? new List<RecipientEntry>(),
                };
            });

            app.MapGet("/api/admin/centers/{center:int}/preferences", (int center) =>
                state.CenterPreferences.FirstOrDefault(p => p.center == center)?.preferences ?? new List<Property>());

            app.MapGet("/api/admin/centers/{center:int}/subCenters/{subCenter:int}/preferences", (int center, int subCenter) =>
                state.SubCenterPreferences.FirstOrDefault(p => p.center == center && p.subCenter == subCenter)?.preferences ?? new List<Property>());

            app.MapGet("/api/preferences", (HttpContext ctx, string key, int instance) =>
            {
                UserPreference p = state.UserPreferences.FirstOrDefault(x => x.email == Me(ctx).email && x.instance == instance && x.key == key);
                return new Property { key = key, value = p?.value ?? "always" };
            });

            app.MapPut("/api/preferences", (HttpContext ctx, int instance, List<Property> body) =>
            {
                string email = Me(ctx).email;
                foreach (Property p in body ?? new List<Property>())
                {
                    UserPreference old = state.UserPreferences.FirstOrDefault(x => x.email == email && x.instance == instance && x.key == p.key);
                    if (old != null)
                    {
                        old.value = p.value;
                    }
                    else
                    {
                        state.UserPreferences.Add(new UserPreference { email = email, instance = instance, key = p.key, value = p.value });
                    }
                }
                return state.UserPreferences.Where(x => x.email == email && x.instance == instance)
                    .Select(x => new Property { key = x.key, value = x.value });
            });

            app.MapPost("/api/notifications/sendNotificationToken", (HttpContext ctx, string deviceIdparam, string notificationTokenparam) =>
            {
                state.NotificationTokens.RemoveAll(t => t.email == Me(ctx).email && t.deviceId == deviceIdparam);
                state.NotificationTokens.Add(new NotificationToken { email = Me(ctx).email, deviceId = deviceIdparam, token = notificationTokenparam });
                return true;
            });

            app.MapDelete("/api/notifications/removeNotificationToken", (HttpContext ctx, string deviceId) =>
            {
                state.NotificationTokens.RemoveAll(t => t.email == Me(ctx).email && t.deviceId == deviceId);
                return true;
            });

            // Object store (S3-like); literal routes above take precedence, and /api, /security are never buckets.
            app.MapPut("/{bucket}/{**key}", async (HttpRequest req, string bucket, string key) =>
            {
                if (IsReserved(bucket, key))
                {
                    return Results.NotFound();
                }
                var data = new MemoryStream();
                await req.Body.CopyToAsync(data);
                state.Objects[bucket + "/" + key] = new StoredObject { contentType = req.ContentType, data = data.ToArray() };
                return Results.Ok();
            });

            app.MapGet("/{bucket}/{**key}", (string bucket, string key) =>
                !IsReserved(bucket, key) && state.Objects.TryGetValue(bucket + "/" + key, out StoredObject o)
                    ? Results.Bytes(o.data, o.contentType ?? "application/octet-stream")
                    : Results.NotFound());

            return app;
        }

        private static bool Send(SchoolState state, HttpContext ctx, int instance, MessageRequest body)
        {
            User me = Me(ctx);
            List<string> to = (body?.recipients ?? new List<Contact>()).Select(r => r?.email?.Trim())
                .Where(e => !string.IsNullOrEmpty(e)).Distinct(StringComparer.OrdinalIgnoreCase).ToList();
            if (to.Count == 0)
            {
                return false;
            }
            long chainId = long.TryParse(body.chainId, out long given) ? given : state.NextChainId++;
            var links = (body.links ?? new List<Link>()).Where(l => l != null).Select(l => new Link { label = l.label, link = l.link }).ToList();
            links.AddRange((body.files ?? new List<FileRef>()).Where(f => f != null)
                .Select(f => new Link { label = f.name, link = $"{BaseUrl(ctx.Request)}/{Bucket}/attachments/{f.key}" }));
            Student student = state.FindInstance(instance)?.representatives
                .FirstOrDefault(r => string.Equals(r.contact?.email, me.email, StringComparison.OrdinalIgnoreCase))?.student;
            DateTime now = DateTime.SpecifyKind(DateTime.Now, DateTimeKind.Unspecified);
            foreach (string email in to)
            {
                User target = state.FindUser(email);
                if (target != null)
                {
                    state.Received.Add(new ReceivedMessage
                    {
                        id = state.NextId++,
                        owner = target.email,
                        instance = instance,
                        chainId = chainId,
                        topic = body.topic,
                        text = body.text,
                        enrichedText = body.enrichedText,
                        sender = new Contact { email = me.email, name = me.name },
                        student = student == null ? null : new Student { id = student.id, email = student.email, name = student.name },
                        read = false,
                        receivedDate = now,
                        links = links.Select(l => new Link { label = l.label, link = l.link }).ToList(),
                    });
                }
                state.Sent.Add(new SentMessage
                {
                    id = state.NextId++,
                    owner = me.email,
                    instance = instance,
                    chainId = chainId,
                    topic = body.topic,
                    text = body.text,
                    recipient = new Contact { email = target?.email ?? email, name = state.NameOf(email, instance) },
                    sentDate = now,
                    links = links.Select(l => new Link { label = l.label, link = l.link }).ToList(),
                });
            }
            return true;
        }

        private static User Me(HttpContext ctx)
        {
            return (User)ctx.Items["user"];
        }

        private static string BaseUrl(HttpRequest req)
        {
            return $"{req.Scheme}://{req.Host}";
        }

        private static string NewToken(SchoolState state, User user)
        {
            string token = Convert.ToHexString(RandomNumberGenerator.GetBytes(24)).ToLowerInvariant();
            state.Tokens[token] = user.email;
            return token;
        }

        private static bool IsReserved(string bucket, string key)
        {
            return string.IsNullOrEmpty(key) || bucket.Equals("api", StringComparison.OrdinalIgnoreCase)
                || bucket.Equals("security", StringComparison.OrdinalIgnoreCase);
        }

        private static ReceivedMessage FindReceived(SchoolState state, HttpContext ctx, int id, int? instance)
        {
            return state.Received.FirstOrDefault(m => m.id == id && m.owner == Me(ctx).email && (instance == null || m.instance == instance));
        }

        private static bool Matches(string search, params string[] fields)
        {
            return string.IsNullOrWhiteSpace(search)
                || fields.Any(f => f != null && f.Contains(search.Trim(), StringComparison.OrdinalIgnoreCase));
        }

        private static IEnumerable<T> Page<T>(IEnumerable<T> items, int? offset, int? limit)
        {
            items = items.Skip(Math.Max(0, offset ?? 0));
            return limit > 0 ? items.Take(limit.Value).ToList() : items.ToList();
        }

        /// <summary>Seeded links may hold "{server}", which becomes this server's address as the request reached it.</summary>
        private static List<Link> Links(List<Link> links, HttpRequest req)
        {
            return (links ?? new List<Link>()).Select(l => new Link { label = l.label, link = l.link?.Replace("{server}", BaseUrl(req)) }).ToList();
        }

        private static object Wire(ReceivedMessage m, HttpRequest req)
        {
            return new
            {
                m.id,
                chainId = m.chainId.ToString(),
                m.topic,
                m.text,
                m.enrichedText,
                m.sender,
                m.read,
                m.student,
                m.receivedDate,
                links = Links(m.links, req),
            };
        }

        private static object Wire(SentMessage m, HttpRequest req)
        {
            return new { m.id, m.chainId, m.topic, m.text, m.recipient, m.sentDate, links = Links(m.links, req) };
        }
    }

    public static class Program
    {
        public static void Main(string[] args) => SchoolServer.Create(args).Run();
    }
}

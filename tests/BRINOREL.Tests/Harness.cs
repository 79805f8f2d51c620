using System;
using System.IO;
using System.Linq;
using System.Reflection;
using BRINOREL;
using BRINOREL.Static;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using PhoneStandIn;
using Server;
using Xamarin.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BRINOREL.Tests
{
    /// <summary>
    /// The school server stand-in on a free loopback port and a fresh phone (new folder) with the
    /// app started on it, driven through the screen commands.
    /// </summary>
    public sealed class Harness : IDisposable
    {
        public readonly WebApplication Server;
        public readonly SchoolState State;
        public readonly string Url;
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "brinorel-phone-" + Guid.NewGuid().ToString("N"));
        public Phone Phone;
        public string Started;

        public Harness(bool start = true)
        {
            Server = SchoolServer.Create(new[] { "--urls", "http://127.0.0.1:0" });
            Server.StartAsync().GetAwaiter().GetResult();
            Url = Server.Urls.First();
            State = Server.Services.GetRequiredService<SchoolState>();
            if (start)
                Restart();
        }

        /// <summary>
        /// The app is closed and started again on the same phone: a new process on a phone, so the
        /// app's static state starts anew here too.
        /// </summary>
        public void Restart(string serverUrl = null)
        {
            foreach (var field in typeof(Session).GetFields(BindingFlags.Static | BindingFlags.NonPublic))
                field.SetValue(null, null);
            Session.Regions = new System.Collections.Generic.List<Models.Region>();
            foreach (var field in typeof(App).GetFields(BindingFlags.Static | BindingFlags.NonPublic).Where(f => !f.IsLiteral))
                field.SetValue(null, null);
            typeof(MessagingCenter).GetMethod("ClearSubscribers", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);
            Phone = new Phone(Folder, serverUrl ?? Url);
            Started = Phone.Start();
        }

        public string Do(params string[] commands) => string.Concat(commands.Select(c => Phone.Do(c)));

        public string Show() => Phone.Do("show");

        public string SignIn(string email, string password, string region = "España")
        {
            return Do("type Correo Electronico = " + email, "type Contraseña = " + password, "pick " + region, "tap Acceder");
        }

        /// <summary>Signs in and refuses the fingerprint prompt if one comes; gives the screen.</summary>
        public string SignedIn(string email, string password)
        {
            SignIn(email, password);
            if (Phone.Fingerprint.PendingPrompt != null)
                Phone.Do("finger fail");
            return Show();
        }

        /// <summary>The list items on a screen, one line each.</summary>
        public static string[] Items(string screen)
        {
            return screen.Split('\n').Where(l => l.StartsWith("  - ")).ToArray();
        }

        public static string Stored(string key) => Xamarin.Essentials.SecureStorage.GetAsync(key).Result;

        public void Dispose()
        {
            System.Threading.SynchronizationContext.SetSynchronizationContext(null);
            Server.StopAsync().GetAwaiter().GetResult();
            if (Directory.Exists(Folder))
                Directory.Delete(Folder, true);
        }
    }
}

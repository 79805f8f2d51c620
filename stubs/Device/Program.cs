// Stand-in for switching on the phone and using it: starts the school server stand-in unless an
// address is given, starts the app on the stand-in phone and runs the screen commands read from
// standard input or a file, one a line.
using System;
using System.IO;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Server;

namespace PhoneStandIn
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string serverUrl = null, folder = ".device", script = null;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--server")
                    serverUrl = args[++i];
                else if (args[i] == "--folder")
                    folder = args[++i];
                else
                    script = args[i];
            }

            WebApplication server = null;
            if (serverUrl == null)
            {
                server = SchoolServer.Create(new[] { "--urls", "http://127.0.0.1:0" });
                server.StartAsync().GetAwaiter().GetResult();
                serverUrl = server.Urls.First();
            }

            var phone = new Phone(folder, serverUrl);
            try
            {
                Console.Write(phone.Start());
                var input = script == null ? Console.In : new StreamReader(script);
                string line;
                while ((line = input.ReadLine()) != null)
                {
                    if (string.IsNullOrWhiteSpace(line) || line.TrimStart().StartsWith("#"))
                        continue;
                    Console.WriteLine("> " + line.Trim());
                    Console.Write(phone.Do(line));
                    if (line.Trim() == "quit")
                        break;
                }
                return 0;
            }
            catch (AppCrashException e)
            {
                phone.Dialogs.Toasts.ForEach(t => Console.WriteLine("toast: " + t));
                Console.WriteLine("CRASH: " + e.InnerException);
                return 1;
            }
            finally
            {
                // The UI loop is no longer run, so the stop must not wait on it.
                System.Threading.SynchronizationContext.SetSynchronizationContext(null);
                server?.StopAsync().GetAwaiter().GetResult();
            }
        }
    }
}

// Stand-in for the Xamarin.Essentials package: only the members BRINOREL calls, working on the stand-in phone.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    /// <summary>Key/value store kept in securestorage.json in the phone's data folder.</summary>
    public static class SecureStorage
    {
        public static Task<string> GetAsync(string key)
        {
            Dictionary<string, string> values = Load();
            return Task.FromResult(values.TryGetValue(key, out string value) ? value : null);
        }

        public static Task SetAsync(string key, string value)
        {
            if (value == null)
            {
                throw new ArgumentNullException(nameof(value));
            }
            Dictionary<string, string> values = Load();
            values[key] = value;
            Directory.CreateDirectory(FileSystem.AppDataDirectory);
            // Values go to a plain JSON file in the data folder, unlike the library, which keeps
            // them in the platform's encrypted store.
            File.WriteAllText(FilePath(), JsonSerializer.Serialize(values));
            return Task.CompletedTask;
        }

        private static string FilePath()
        {
            return Path.Combine(FileSystem.AppDataDirectory, "securestorage.json");
        }

        private static Dictionary<string, string> Load()
        {
            string path = FilePath();
            if (!File.Exists(path))
            {
                return new Dictionary<string, string>();
            }
            return JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path));
        }
    }
}

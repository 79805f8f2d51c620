// Stand-in for the Xamarin.Essentials package: only the members BRINOREL calls, working on the stand-in phone.
using System;
using System.Reflection;

namespace Xamarin.Essentials
{
    public static class VersionTracking
    {
        /// <summary>The app's version ("1.0.0"), from the entry assembly.</summary>
        public static string CurrentVersion
        {
            get
            {
                Assembly entry = Assembly.GetEntryAssembly();
                if (entry == null)
                {
                    return "1.0.0";
                }
                string informational = entry.GetCustomAttribute<AssemblyInformationalVersionAttribute>()?.InformationalVersion;
                if (!string.IsNullOrEmpty(informational))
                {
                    int plus = informational.IndexOf('+');
                    return plus >= 0 ? informational.Substring(0, plus) : informational;
                }
                Version version = entry.GetName().Version;
                return version == null ? "1.0.0" : version.ToString(3);
            }
        }
    }
}

/*
 * Holds the language, instance name and both notification settings, all as plain strings.
 */
namespace BRINOREL.Models
{
    public class UserConfiguration
    {
        public string Language { get; set; }
        public string InstanceName { get; set; }
        public string AppNotifications { get; set; }
        public string EmailNotifications { get; set; }

    }
}

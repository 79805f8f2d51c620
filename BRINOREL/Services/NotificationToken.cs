using BRINOREL.Interfaces;
using Plugin.FirebasePushNotification;
using Xamarin.Forms;

[assembly: Dependency(typeof(BRINOREL.Services.NotificationToken))]
namespace BRINOREL.Services
{
    /// <summary>
    /// The INotificationToken registered with DependencyService: the token the push service gave
    /// this device.
    /// </summary>
    public class NotificationToken : INotificationToken
    {
        public string GetNotificationToken()
        {
            return CrossFirebasePushNotification.Current.Token;
        }
    }
}

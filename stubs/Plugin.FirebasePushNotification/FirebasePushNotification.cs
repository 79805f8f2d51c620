// Stand-in for the Plugin.FirebasePushNotification package: only the members BRINOREL calls, working on the stand-in phone.
using System;
using System.Collections.Generic;

namespace Plugin.FirebasePushNotification
{
    public interface IFirebasePushNotification
    {
        string Token { get; }

        event FirebasePushNotificationResponseEventHandler OnNotificationOpened;
    }

    public delegate void FirebasePushNotificationResponseEventHandler(object source, FirebasePushNotificationResponseEventArgs e);

    public class FirebasePushNotificationResponseEventArgs : EventArgs
    {
        public FirebasePushNotificationResponseEventArgs(IDictionary<string, object> data)
        {
            Data = data;
        }

        public IDictionary<string, object> Data { get; }
    }

    /// <summary>The phone sets Current with its own token.</summary>
    public static class CrossFirebasePushNotification
    {
        public static IFirebasePushNotification Current { get; set; }
    }

    public class PhonePushNotification : IFirebasePushNotification
    {
        public PhonePushNotification(string token)
        {
            Token = token;
        }

        public string Token { get; }

        /// <summary>
        /// Nothing in this stub raises OnNotificationOpened; the package raises it when the user
        /// opens a notification.
        /// </summary>
        public event FirebasePushNotificationResponseEventHandler OnNotificationOpened;
    }
}

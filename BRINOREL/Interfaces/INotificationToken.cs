namespace BRINOREL.Interfaces
{
    /// <summary>
    /// Gives this device's push notification token, which is stored at sign-in and sent to the
    /// server.
    /// </summary>
    public interface INotificationToken
    {
        string GetNotificationToken();
    }
}

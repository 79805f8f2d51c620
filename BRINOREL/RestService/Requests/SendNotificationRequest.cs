/*
 * Pairs a device id with its notification token in one object.
 */
namespace BRINOREL.RestService.Requests
{
    public class SendNotificationRequest
    {
        public string notificationToken { get; set; }
        public string deviceId { get; set; }
    }
}

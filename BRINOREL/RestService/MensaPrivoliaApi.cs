/*
 * Gives the app one DependencyService-registered IMensaPrivoliaApi whose methods pass their
 * arguments unchanged to a Refit client of the same interface. The Api property rebuilds that
 * client on every call. Session.Host and Session.JWT must therefore be set before any call that
 * needs them, and a change to either applies from the next call with no reset step. Results and
 * exceptions come back from Refit as they are; nothing here catches or stores them.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;
using Refit;
using BRINOREL.RestService.Requests;
using BRINOREL.RestService.Responses;
using BRINOREL.Static;

[assembly: Xamarin.Forms.Dependency(typeof(BRINOREL.RestService.MensaPrivoliaApi))]
namespace BRINOREL.RestService
{
    /// <summary>
    /// The IMensaPrivoliaApi registered with DependencyService. Each call is handed to a Refit
    /// client made for it against Session.Host, sending Session.JWT as the bearer token, because
    /// host and token change at sign-in.
    /// </summary>
    public class MensaPrivoliaApi : IMensaPrivoliaApi
	{
        public MensaPrivoliaApi()
		{
		}

        /// <summary>
        /// Because the property is expression-bodied, each access runs RestService.For again. A
        /// null Host becomes an empty string. The header getter reads Session.JWT only when a
        /// request asks for it, not when the client is built.
        /// </summary>
        private static IMensaPrivoliaApi Api => Refit.RestService.For<IMensaPrivoliaApi>(Session.Host ?? "", new RefitSettings
        {
            AuthorizationHeaderValueGetter = (request, cancellationToken) => new ValueTask<string>(Session.JWT)
        });

        /// <summary>
        /// Nothing in this class keeps the returned token; later calls use it only once Session.JWT
        /// has been assigned.
        /// </summary>
        public Task<LoginResponse> DoLoginAsync(string user, string password) => Api.DoLoginAsync(user, password);

        public Task<List<InboxMessagesResponse>> GetInboxMessagesAsync(int instance, string searchText, int maxTextSize, int offset, int limit) => Api.GetInboxMessagesAsync(instance, searchText, maxTextSize, offset, limit);

        public Task<InboxMessagesResponse> GetMessageDetails(int instance, int messageId) => Api.GetMessageDetails(instance, messageId);

        public Task<SentMessagesReponse> GetSentMessageDetails(int instance, int messageId) => Api.GetSentMessageDetails(instance, messageId);

        public Task<bool> ResetPasswordAsync(string user) => Api.ResetPasswordAsync(user);

        /// <summary>
        /// Goes through the same per-call client as login, so whatever Session.JWT holds at that
        /// moment is offered as the header value.
        /// </summary>
        public Task<LoginResponse> RefreshTokenAsync(string user) => Api.RefreshTokenAsync(user);

        public Task<List<Instance>> CenterInstancesAsync() => Api.CenterInstancesAsync();

        public Task<AvailableRecipientsResponse> AvailableRecipientsAsync(int instance) => Api.AvailableRecipientsAsync(instance);

        public Task<bool> SendMessageAsync(SendMessageRequest request, int instance) => Api.SendMessageAsync(request, instance);

        public Task<bool> ReplyToAsync(ReplyToRequest request, int instance) => Api.ReplyToAsync(request, instance);

        public Task<List<SentMessagesReponse>> GetOutboxMessagesAsync(int instance, string searchText, int maxTextSize, int offset, int limit) => Api.GetOutboxMessagesAsync(instance, searchText, maxTextSize, offset, limit);

        public Task<IEnumerable<Property>> GetCenterPreferences(int center) => Api.GetCenterPreferences(center);

        public Task<IEnumerable<Property>> GetSubCenterPreferences(int center, int subCenter) => Api.GetSubCenterPreferences(center, subCenter);

        public Task<Property> GetUserPreference(int instance, string key) => Api.GetUserPreference(instance, key);

        public Task<IEnumerable<Property>> PutUserPreference(IEnumerable<Property> preferences, int instance) => Api.PutUserPreference(preferences, instance);

        public Task<bool> DeleteReceivedMessage(int messageId, int instance) => Api.DeleteReceivedMessage(messageId, instance);

        public Task<bool> RemoveNotificationToken(string deviceId) => Api.RemoveNotificationToken(deviceId);

        public Task<bool> SendNotificationToken(string deviceIdparam, string notificationTokenparam) => Api.SendNotificationToken(deviceIdparam, notificationTokenparam);
	}
}

/*
 * Declares the Refit contract for the messaging backend: Refit builds the HTTP client, and each
 * method maps to one GET, POST, PUT or DELETE route whose {placeholders} are filled from the
 * matching parameters. Login, token refresh, instance lookup and password reset cover the session.
 * Most other calls take an instance number that scopes messages and preferences. Only login and
 * password reset omit the Bearer Authorization header.
 */
using Refit;
using BRINOREL.RestService.Requests;
using BRINOREL.RestService.Responses;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace BRINOREL.RestService
{
    public interface IMensaPrivoliaApi
    {
        /// <summary>
        /// Called without a Bearer header and returns the same LoginResponse type as
        /// RefreshTokenAsync.
        /// </summary>
        [Get("/security/pass?user={user}&password={password}")]
        Task<LoginResponse> DoLoginAsync(string user, string password);

        /// <summary>
        /// Paged search of received messages: offset and limit select the page, and maxTextSize is
        /// passed to the server as given.
        /// </summary>
        [Get("/api/messages/received/search?instance={instance}&maxTextSize={maxTextSize}&searchText={searchText}&offset={offset}&limit={limit}")]
        [Headers("Authorization: Bearer")]
        Task<List<InboxMessagesResponse>> GetInboxMessagesAsync(int instance, string searchText, int maxTextSize, int offset, int limit);

        /// <summary>
        /// Reads a received message; sent messages use the separate /sent/ route below.
        /// </summary>
        [Get("/api/messages/{messageId}?instance={instance}")]
        [Headers("Authorization: Bearer")]
        Task<InboxMessagesResponse> GetMessageDetails(int instance, int messageId);

        [Get("/api/messages/sent/{messageId}?instance={instance}")]
        [Headers("Authorization: Bearer")]
        Task<SentMessagesReponse> GetSentMessageDetails(int instance, int messageId);

        [Get("/security/resetPass?user={user}")]
        Task<bool> ResetPasswordAsync(string user);

        /// <summary>
        /// The route has no {user} placeholder, so user is not part of the URL template.
        /// </summary>
        [Get("/api/token")]
        [Headers("Authorization: Bearer")]
        Task<LoginResponse> RefreshTokenAsync(string user);

        [Get("/api/centerInstances")]
        [Headers("Authorization: Bearer")]
        Task<List<Instance>> CenterInstancesAsync();

        [Get("/api/messages/availableRecipients?instance={instance}")]
        [Headers("Authorization: Bearer")]
        Task<AvailableRecipientsResponse> AvailableRecipientsAsync(int instance);

        [Post("/api/messages?instance={instance}")]
        [Headers("Authorization: Bearer")]
        Task<bool> SendMessageAsync(SendMessageRequest request, int instance);

        /// <summary>
        /// Posts to the same route as SendMessageAsync and differs only in the request type.
        /// </summary>
        [Post("/api/messages?instance={instance}")]
        [Headers("Authorization: Bearer")]
        Task<bool> ReplyToAsync(ReplyToRequest request, int instance);

        /// <summary>
        /// Sent-message counterpart of GetInboxMessagesAsync, with the same paging parameters.
        /// </summary>
        [Get("/api/messages/sent/search?instance={instance}&maxTextSize={maxTextSize}&searchText={searchText}&offset={offset}&limit={limit}")]
        [Headers("Authorization: Bearer")]
        Task<List<SentMessagesReponse>> GetOutboxMessagesAsync(int instance, string searchText, int maxTextSize, int offset, int limit);

        [Get("/api/admin/centers/{center}/preferences")]
        [Headers("Authorization: Bearer")]
        Task<IEnumerable<Property>> GetCenterPreferences(int center);

        [Get("/api/admin/centers/{center}/subCenters/{subcenter}/preferences")]
        [Headers("Authorization: Bearer")]
        Task<IEnumerable<Property>> GetSubCenterPreferences(int center, int subCenter);

        [Get("/api/preferences?key={key}&instance={instance}")]
        [Headers("Authorization: Bearer")]
        Task<Property> GetUserPreference(int instance, string key);

        /// <summary>
        /// Sends a collection of properties in one PUT and returns a collection of properties.
        /// </summary>
        [Put("/api/preferences?instance={instance}")]
        [Headers("Authorization: Bearer")]
        Task<IEnumerable<Property>> PutUserPreference(IEnumerable<Property> preferences, int instance);

        [Delete("/api/messages/received/{messageId}?instance={instance}")]
        [Headers("Authorization: Bearer")]
        Task<bool> DeleteReceivedMessage(int messageId, int instance);

        [Delete("/api/notifications/removeNotificationToken")]
        [Headers("Authorization: Bearer")]
        Task<bool> RemoveNotificationToken(string deviceId);

        [Post("/api/notifications/sendNotificationToken")]
        [Headers("Authorization: Bearer")]
        Task<bool> SendNotificationToken(string deviceIdparam, string notificationTokenparam);

    }
}

/*
 * Implements the IMensaPrivoliaApi interface as a thin HTTP proxy over Refit. Each interface
 * method packs its arguments into an object array. It passes them, with the shared HttpClient, to
 * a delegate that Refit's IRequestBuilder builds for the matching interface method. The builder
 * turns the interface method and the argument values into an HTTP request and the response into
 * the declared result, so this class keeps no state beyond the client and builder given to its
 * constructor. Explicit interface members forward to the public methods of the same name, so calls
 * through the interface and through the class run the same code. Compiler warnings are switched
 * off for the whole file and restored after the last type.
 */
#pragma warning disable
namespace Refit.Implementation
{
    using global::System;
    using System.Net.Http;
    using global::System.Collections.Generic;
    using global::System.Net.Http.Headers;
    using global::System.Threading.Tasks;
    using global::Refit;

    /// <inheritdoc />
    [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    [global::System.Diagnostics.DebuggerNonUserCode]
// ReSharper disable RedundantNameQualifier
// ReSharper disable InconsistentNaming
    [global::RefitInternalGenerated.Preserve]
    [global::System.Reflection.Obfuscation(Exclude=true)]
    [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
    static class Generated
    {
        /// <summary>
        /// Proxy class whose only state is the client and the request builder, both set once in the
        /// constructor and never replaced. Neither is checked for null here. A null builder goes
        /// unnoticed until the first method call, which then throws a NullReferenceException when
        /// it dereferences the field.
        /// </summary>
        [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::RefitInternalGenerated.Preserve]
        [global::System.Reflection.Obfuscation(Exclude=true)]
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        class BRINORELRestServiceIMensaPrivoliaApi : global::BRINOREL.RestService.IMensaPrivoliaApi
        {
            /// <summary>
            /// Read-only and public, so callers can reach the same client the proxy sends through,
            /// for example to read its base address or default headers. Every method hands this
            /// instance to the builder's delegate, so settings changed on it affect later calls.
            /// </summary>
            public System.Net.Http.HttpClient Client { get; }
            /// <summary>
            /// Source of the per-method delegates. Every public method asks it for one, passing the
            /// interface method's name and parameter types.
            /// </summary>
            readonly IRequestBuilder requestBuilder;
            /// <summary>
            /// Takes both collaborators from the caller and owns neither. Nothing here disposes the
            /// client, so its lifetime stays with whoever created it.
            /// </summary>
            public BRINORELRestServiceIMensaPrivoliaApi(HttpClient client, IRequestBuilder requestBuilder)
            {
                // Stored as given, with no validation or copying, so later changes to the same
                // HttpClient object are seen by this proxy.
                Client = client;
                this.requestBuilder = requestBuilder;
            }



            /// <inheritdoc cref="global::BRINOREL.RestService.IMensaPrivoliaApi.DoLoginAsync"/>
            public Task<global::BRINOREL.RestService.Responses.LoginResponse> DoLoginAsync(string user, string password)
            {
                // Argument values go in the same order as the interface parameters, because the
                // builder's delegate matches them to the method's parameter list by position.
                // Swapping two strings here would send the password where the user belongs.
                var arguments = new object[] { user, password };

                // The method name plus the Type array identify the interface method, so overloads
                // of one name can still be told apart. The delegate is requested on every call.
                // Its object result is cast to the declared Task type, and a result of any other
                // type makes the cast throw InvalidCastException.
                return (Task<global::BRINOREL.RestService.Responses.LoginResponse>)requestBuilder.BuildRestResultFuncForMethod("DoLoginAsync", new System.Type[] { typeof(string), typeof(string), })(Client, arguments);
            }



            /// <inheritdoc cref="global::BRINOREL.RestService.IMensaPrivoliaApi.GetInboxMessagesAsync"/>
            public Task<List<global::BRINOREL.RestService.Responses.InboxMessagesResponse>> GetInboxMessagesAsync(int instance, string searchText, int maxTextSize, int offset, int limit)
            {
                // The four ints are boxed into objects. For example, (3, "abc", 200, 40, 20)
                // becomes {3, "abc", 200, 40, 20}. A null searchText stays a null element at index
                // 1.
                var arguments = new object[] { instance, searchText, maxTextSize, offset, limit };

                // The Type array lists declared types, not runtime types, so a null searchText
                // still resolves to the string-typed parameter. It must keep the same length and
                // order as the argument array above.
                return (Task<List<global::BRINOREL.RestService.Responses.InboxMessagesResponse>>)requestBuilder.BuildRestResultFuncForMethod("GetInboxMessagesAsync", new System.Type[] { typeof(int), typeof(string), typeof(int), typeof(int), typeof(int), })(Client, arguments);
            }



            /// <inheritdoc cref="global::BRINOREL.RestService.IMensaPrivoliaApi.GetMessageDetails"/>
            public Task<global::BRINOREL.RestService.Responses.InboxMessagesResponse> GetMessageDetails(int instance, int messageId)
            {
                // Order here is instance, then messageId. This differs from DeleteReceivedMessage,
                // which takes messageId first, so each array must mirror its own interface
                // signature.
                var arguments = new object[] { instance, messageId };

                // Same lookup pattern. Only the name and the result type distinguish this from
                // GetSentMessageDetails, which has identical parameter types.
                return (Task<global::BRINOREL.RestService.Responses.InboxMessagesResponse>)requestBuilder.BuildRestResultFuncForMethod("GetMessageDetails", new System.Type[] { typeof(int), typeof(int), })(Client, arguments);
            }



            /// <inheritdoc cref="global::BRINOREL.RestService.IMensaPrivoliaApi.GetSentMessageDetails"/>
            public Task<global::BRINOREL.RestService.Responses.SentMessagesReponse> GetSentMessageDetails(int instance, int messageId)
            {
                // Same two ints as GetMessageDetails, in the same order, but the method answers
                // with a sent-message result.
                var arguments = new object[] { instance, messageId };

                // The cast target SentMessagesReponse must match the interface return type
                // exactly, or the cast fails at run time.
                return (Task<global::BRINOREL.RestService.Responses.SentMessagesReponse>)requestBuilder.BuildRestResultFuncForMethod("GetSentMessageDetails", new System.Type[] { typeof(int), typeof(int), })(Client, arguments);
            }



            /// <inheritdoc cref="global::BRINOREL.RestService.IMensaPrivoliaApi.ResetPasswordAsync"/>
            public Task<bool> ResetPasswordAsync(string user)
            {
                // One-element array holding only the user value.
                var arguments = new object[] { user };

                // The delegate's result is cast to Task<bool>. How the response becomes a bool is
                // decided by the builder, not here.
                return (Task<bool>)requestBuilder.BuildRestResultFuncForMethod("ResetPasswordAsync", new System.Type[] { typeof(string), })(Client, arguments);
            }



            /// <inheritdoc cref="global::BRINOREL.RestService.IMensaPrivoliaApi.RefreshTokenAsync"/>
            public Task<global::BRINOREL.RestService.Responses.LoginResponse> RefreshTokenAsync(string user)
            {
                // Takes just the user, unlike DoLoginAsync, yet yields the same LoginResponse
                // type.
                var arguments = new object[] { user };

                // Shares the return type of DoLoginAsync, so the same result handling applies to
                // both.
                return (Task<global::BRINOREL.RestService.Responses.LoginResponse>)requestBuilder.BuildRestResultFuncForMethod("RefreshTokenAsync", new System.Type[] { typeof(string), })(Client, arguments);
            }



            /// <inheritdoc cref="global::BRINOREL.RestService.IMensaPrivoliaApi.CenterInstancesAsync"/>
            public Task<List<global::BRINOREL.RestService.Responses.Instance>> CenterInstancesAsync()
            {
                // An empty array, not null, so the delegate always receives an array even when the
                // method takes no arguments.
                var arguments = new object[] {  };

                // The empty Type array selects the parameterless overload of CenterInstancesAsync.
                return (Task<List<global::BRINOREL.RestService.Responses.Instance>>)requestBuilder.BuildRestResultFuncForMethod("CenterInstancesAsync", new System.Type[] {  })(Client, arguments);
            }



            /// <inheritdoc cref="global::BRINOREL.RestService.IMensaPrivoliaApi.AvailableRecipientsAsync"/>
            public Task<global::BRINOREL.RestService.Responses.AvailableRecipientsResponse> AvailableRecipientsAsync(int instance)
            {
                // The int is boxed into the single array slot.
                var arguments = new object[] { instance };

                // Result is cast to Task of AvailableRecipientsResponse.
                return (Task<global::BRINOREL.RestService.Responses.AvailableRecipientsResponse>)requestBuilder.BuildRestResultFuncForMethod("AvailableRecipientsAsync", new System.Type[] { typeof(int), })(Client, arguments);
            }



            /// <inheritdoc cref="global::BRINOREL.RestService.IMensaPrivoliaApi.SendMessageAsync"/>
            public Task<bool> SendMessageAsync(global::BRINOREL.RestService.Requests.SendMessageRequest request, int instance)
            {
                // The request object goes into the array as given. How it is written into the HTTP
                // request depends on the interface method as read by the builder.
                var arguments = new object[] { request, instance };

                // The first Type entry is the SendMessageRequest type itself, matching the
                // interface parameter.
                return (Task<bool>)requestBuilder.BuildRestResultFuncForMethod("SendMessageAsync", new System.Type[] { typeof(global::BRINOREL.RestService.Requests.SendMessageRequest), typeof(int), })(Client, arguments);
            }



            /// <inheritdoc cref="global::BRINOREL.RestService.IMensaPrivoliaApi.ReplyToAsync"/>
            public Task<bool> ReplyToAsync(global::BRINOREL.RestService.Requests.ReplyToRequest request, int instance)
            {
                // Same shape as SendMessageAsync: request object first, then the instance.
                var arguments = new object[] { request, instance };

                // Differs from SendMessageAsync only in the method name and the request type used
                // for lookup.
                return (Task<bool>)requestBuilder.BuildRestResultFuncForMethod("ReplyToAsync", new System.Type[] { typeof(global::BRINOREL.RestService.Requests.ReplyToRequest), typeof(int), })(Client, arguments);
            }



            /// <inheritdoc cref="global::BRINOREL.RestService.IMensaPrivoliaApi.GetOutboxMessagesAsync"/>
            public Task<List<global::BRINOREL.RestService.Responses.SentMessagesReponse>> GetOutboxMessagesAsync(int instance, string searchText, int maxTextSize, int offset, int limit)
            {
                // Same five-argument layout as GetInboxMessagesAsync. The same boxing and
                // null-element behaviour apply to searchText.
                var arguments = new object[] { instance, searchText, maxTextSize, offset, limit };

                // The Type array is identical to the inbox one, so the method name alone separates
                // the two lookups.
                return (Task<List<global::BRINOREL.RestService.Responses.SentMessagesReponse>>)requestBuilder.BuildRestResultFuncForMethod("GetOutboxMessagesAsync", new System.Type[] { typeof(int), typeof(string), typeof(int), typeof(int), typeof(int), })(Client, arguments);
            }



            /// <inheritdoc cref="global::BRINOREL.RestService.IMensaPrivoliaApi.GetCenterPreferences"/>
            public Task<IEnumerable<global::BRINOREL.RestService.Responses.Property>> GetCenterPreferences(int center)
            {
                // The parameter here is a center, not an instance, and it goes in the only slot.
                var arguments = new object[] { center };

                // Result is cast to Task of IEnumerable<Property>.
                return (Task<IEnumerable<global::BRINOREL.RestService.Responses.Property>>)requestBuilder.BuildRestResultFuncForMethod("GetCenterPreferences", new System.Type[] { typeof(int), })(Client, arguments);
            }



            /// <inheritdoc cref="global::BRINOREL.RestService.IMensaPrivoliaApi.GetSubCenterPreferences"/>
            public Task<IEnumerable<global::BRINOREL.RestService.Responses.Property>> GetSubCenterPreferences(int center, int subCenter)
            {
                // Center first, then subCenter, matching the interface order.
                var arguments = new object[] { center, subCenter };

                // Two int parameter types, cast to the same result type as GetCenterPreferences.
                return (Task<IEnumerable<global::BRINOREL.RestService.Responses.Property>>)requestBuilder.BuildRestResultFuncForMethod("GetSubCenterPreferences", new System.Type[] { typeof(int), typeof(int), })(Client, arguments);
            }



            /// <inheritdoc cref="global::BRINOREL.RestService.IMensaPrivoliaApi.GetUserPreference"/>
            public Task<global::BRINOREL.RestService.Responses.Property> GetUserPreference(int instance, string key)
            {
                // Instance first, then the string key. A null key becomes a null element in the
                // array.
                var arguments = new object[] { instance, key };

                // Returns a single Property, where the center lookups return sequences.
                return (Task<global::BRINOREL.RestService.Responses.Property>)requestBuilder.BuildRestResultFuncForMethod("GetUserPreference", new System.Type[] { typeof(int), typeof(string), })(Client, arguments);
            }



            /// <inheritdoc cref="global::BRINOREL.RestService.IMensaPrivoliaApi.PutUserPreference"/>
            public Task<IEnumerable<global::BRINOREL.RestService.Responses.Property>> PutUserPreference(IEnumerable<global::BRINOREL.RestService.Responses.Property> preferences, int instance)
            {
                // The sequence is stored as given and is not enumerated or copied here.
                var arguments = new object[] { preferences, instance };

                // The lookup uses the IEnumerable<Property> interface type, matching the declared
                // parameter whatever the runtime type of the sequence passed in.
                return (Task<IEnumerable<global::BRINOREL.RestService.Responses.Property>>)requestBuilder.BuildRestResultFuncForMethod("PutUserPreference", new System.Type[] { typeof(IEnumerable<global::BRINOREL.RestService.Responses.Property>), typeof(int), })(Client, arguments);
            }



            /// <inheritdoc cref="global::BRINOREL.RestService.IMensaPrivoliaApi.DeleteReceivedMessage"/>
            public Task<bool> DeleteReceivedMessage(int messageId, int instance)
            {
                // Order is messageId, then instance, the reverse of the message-detail methods. It
                // must stay as the interface declares it.
                var arguments = new object[] { messageId, instance };

                // Both Type entries are int, so position, not type, tells the two values apart.
                return (Task<bool>)requestBuilder.BuildRestResultFuncForMethod("DeleteReceivedMessage", new System.Type[] { typeof(int), typeof(int), })(Client, arguments);
            }



            /// <inheritdoc cref="global::BRINOREL.RestService.IMensaPrivoliaApi.RemoveNotificationToken"/>
            public Task<bool> RemoveNotificationToken(string deviceId)
            {
                // Single string argument. A null deviceId is stored as a null element.
                var arguments = new object[] { deviceId };

                // Result is cast to Task<bool>.
                return (Task<bool>)requestBuilder.BuildRestResultFuncForMethod("RemoveNotificationToken", new System.Type[] { typeof(string), })(Client, arguments);
            }



            /// <inheritdoc cref="global::BRINOREL.RestService.IMensaPrivoliaApi.SendNotificationToken"/>
            public Task<bool> SendNotificationToken(string deviceIdparam, string notificationTokenparam)
            {
                // Device id first, notification token second, in interface order.
                var arguments = new object[] { deviceIdparam, notificationTokenparam };

                // Two string types. As with DoLoginAsync, swapped values would go unnoticed at
                // compile time.
                return (Task<bool>)requestBuilder.BuildRestResultFuncForMethod("SendNotificationToken", new System.Type[] { typeof(string), typeof(string), })(Client, arguments);
            }



            /// <inheritdoc cref="global::BRINOREL.RestService.IMensaPrivoliaApi.DoLoginAsync"/>
            Task<global::BRINOREL.RestService.Responses.LoginResponse> global::BRINOREL.RestService.IMensaPrivoliaApi.DoLoginAsync(string user, string password)
            {
                // Explicit interface member that calls the public method. A call through an
                // IMensaPrivoliaApi reference therefore takes the same builder path as a call on
                // the class.
                return DoLoginAsync(user, password);
            }



            /// <inheritdoc cref="global::BRINOREL.RestService.IMensaPrivoliaApi.GetInboxMessagesAsync"/>
            Task<List<global::BRINOREL.RestService.Responses.InboxMessagesResponse>> global::BRINOREL.RestService.IMensaPrivoliaApi.GetInboxMessagesAsync(int instance, string searchText, int maxTextSize, int offset, int limit)
            {
                // Forwards all five values unchanged and in the same order.
                return GetInboxMessagesAsync(instance, searchText, maxTextSize, offset, limit);
            }



            /// <inheritdoc cref="global::BRINOREL.RestService.IMensaPrivoliaApi.GetMessageDetails"/>
            Task<global::BRINOREL.RestService.Responses.InboxMessagesResponse> global::BRINOREL.RestService.IMensaPrivoliaApi.GetMessageDetails(int instance, int messageId)
            {
                return GetMessageDetails(instance, messageId);
            }



            /// <inheritdoc cref="global::BRINOREL.RestService.IMensaPrivoliaApi.GetSentMessageDetails"/>
            Task<global::BRINOREL.RestService.Responses.SentMessagesReponse> global::BRINOREL.RestService.IMensaPrivoliaApi.GetSentMessageDetails(int instance, int messageId)
            {
                return GetSentMessageDetails(instance, messageId);
            }



            /// <inheritdoc cref="global::BRINOREL.RestService.IMensaPrivoliaApi.ResetPasswordAsync"/>
            Task<bool> global::BRINOREL.RestService.IMensaPrivoliaApi.ResetPasswordAsync(string user)
            {
                return ResetPasswordAsync(user);
            }



            /// <inheritdoc cref="global::BRINOREL.RestService.IMensaPrivoliaApi.RefreshTokenAsync"/>
            Task<global::BRINOREL.RestService.Responses.LoginResponse> global::BRINOREL.RestService.IMensaPrivoliaApi.RefreshTokenAsync(string user)
            {
                return RefreshTokenAsync(user);
            }



            /// <inheritdoc cref="global::BRINOREL.RestService.IMensaPrivoliaApi.CenterInstancesAsync"/>
            Task<List<global::BRINOREL.RestService.Responses.Instance>> global::BRINOREL.RestService.IMensaPrivoliaApi.CenterInstancesAsync()
            {
                // Forwards with no arguments. The public method supplies the empty argument and
                // type arrays.
                return CenterInstancesAsync();
            }



            /// <inheritdoc cref="global::BRINOREL.RestService.IMensaPrivoliaApi.AvailableRecipientsAsync"/>
            Task<global::BRINOREL.RestService.Responses.AvailableRecipientsResponse> global::BRINOREL.RestService.IMensaPrivoliaApi.AvailableRecipientsAsync(int instance)
            {
                return AvailableRecipientsAsync(instance);
            }



            /// <inheritdoc cref="global::BRINOREL.RestService.IMensaPrivoliaApi.SendMessageAsync"/>
            Task<bool> global::BRINOREL.RestService.IMensaPrivoliaApi.SendMessageAsync(global::BRINOREL.RestService.Requests.SendMessageRequest request, int instance)
            {
                return SendMessageAsync(request, instance);
            }



            /// <inheritdoc cref="global::BRINOREL.RestService.IMensaPrivoliaApi.ReplyToAsync"/>
            Task<bool> global::BRINOREL.RestService.IMensaPrivoliaApi.ReplyToAsync(global::BRINOREL.RestService.Requests.ReplyToRequest request, int instance)
            {
                return ReplyToAsync(request, instance);
            }



            /// <inheritdoc cref="global::BRINOREL.RestService.IMensaPrivoliaApi.GetOutboxMessagesAsync"/>
            Task<List<global::BRINOREL.RestService.Responses.SentMessagesReponse>> global::BRINOREL.RestService.IMensaPrivoliaApi.GetOutboxMessagesAsync(int instance, string searchText, int maxTextSize, int offset, int limit)
            {
                return GetOutboxMessagesAsync(instance, searchText, maxTextSize, offset, limit);
            }



            /// <inheritdoc cref="global::BRINOREL.RestService.IMensaPrivoliaApi.GetCenterPreferences"/>
            Task<IEnumerable<global::BRINOREL.RestService.Responses.Property>> global::BRINOREL.RestService.IMensaPrivoliaApi.GetCenterPreferences(int center)
            {
                return GetCenterPreferences(center);
            }



            /// <inheritdoc cref="global::BRINOREL.RestService.IMensaPrivoliaApi.GetSubCenterPreferences"/>
            Task<IEnumerable<global::BRINOREL.RestService.Responses.Property>> global::BRINOREL.RestService.IMensaPrivoliaApi.GetSubCenterPreferences(int center, int subCenter)
            {
                return GetSubCenterPreferences(center, subCenter);
            }



            /// <inheritdoc cref="global::BRINOREL.RestService.IMensaPrivoliaApi.GetUserPreference"/>
            Task<global::BRINOREL.RestService.Responses.Property> global::BRINOREL.RestService.IMensaPrivoliaApi.GetUserPreference(int instance, string key)
            {
                return GetUserPreference(instance, key);
            }



            /// <inheritdoc cref="global::BRINOREL.RestService.IMensaPrivoliaApi.PutUserPreference"/>
            Task<IEnumerable<global::BRINOREL.RestService.Responses.Property>> global::BRINOREL.RestService.IMensaPrivoliaApi.PutUserPreference(IEnumerable<global::BRINOREL.RestService.Responses.Property> preferences, int instance)
            {
                // Passes the same sequence reference through without enumerating it.
                return PutUserPreference(preferences, instance);
            }



            /// <inheritdoc cref="global::BRINOREL.RestService.IMensaPrivoliaApi.DeleteReceivedMessage"/>
            Task<bool> global::BRINOREL.RestService.IMensaPrivoliaApi.DeleteReceivedMessage(int messageId, int instance)
            {
                // Keeps the messageId-then-instance order when forwarding.
                return DeleteReceivedMessage(messageId, instance);
            }



            /// <inheritdoc cref="global::BRINOREL.RestService.IMensaPrivoliaApi.RemoveNotificationToken"/>
            Task<bool> global::BRINOREL.RestService.IMensaPrivoliaApi.RemoveNotificationToken(string deviceId)
            {
                return RemoveNotificationToken(deviceId);
            }



            /// <inheritdoc cref="global::BRINOREL.RestService.IMensaPrivoliaApi.SendNotificationToken"/>
            Task<bool> global::BRINOREL.RestService.IMensaPrivoliaApi.SendNotificationToken(string deviceIdparam, string notificationTokenparam)
            {
                // Last forwarder. Its parameter names differ from RemoveNotificationToken's, but
                // values pass straight through by position.
                return SendNotificationToken(deviceIdparam, notificationTokenparam);
            }
        }
    }
}
namespace RefitInternalGenerated
{
    using global::System;

    [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
    [AttributeUsage (AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event | AttributeTargets.Interface | AttributeTargets.Delegate)]
    sealed partial class PreserveAttribute : System.Attribute
    {
        //
        // Summary:
        //     Whether to preserve all members
        public bool AllMembers;
        //
        // Summary:
        //     Whether to preserve the conditional attribute
        public bool Conditional;
    }
}
#pragma warning restore

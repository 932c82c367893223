/*
 * Client for the notification endpoints of the API whose base address comes from IAppConfig. Each
 * method first stores the caller's access token on the one shared RestService. It then sends a
 * single GET, DELETE or JSON POST and hands back the Errorable result unchanged. Because the token
 * is stored on that instance rather than passed per request, whichever call set it last is the
 * token the service holds.
 */
namespace GALNONIX.Mobile.TorbeMex.Services
{
    using GALNONIX.Api.Notifications.Contracts;
    using GALNONIX.Mobile.Shared;
    using GALNONIX.Mobile.Shared.Helpers;
    using GALNONIX.Mobile.Shared.Models;
    using GALNONIX.Mobile.Shared.Services;
    using PCLStorage;
    using System;
    using System.Net.Http;
    using System.Threading.Tasks;
    using Validation;
    using Xamarin.Forms;

    public class NotificationService : INotificationService
    {
        private readonly RestService restService;
        /// <summary>
        /// Field initializers run before the constructor body, so appConfig is already resolved
        /// when the constructor reads ApiUri.
        /// </summary>
        private readonly IAppConfig appConfig = DependencyService.Get<IAppConfig>();
        public NotificationService()
        {
            this.restService = new RestService(appConfig.ApiUri);
        }

        public virtual async Task<Errorable<SearchResponse>> SearchNotifications(string accessToken, int pageNumber, int pageSize)
        {
            restService.AccessToken = accessToken;

            // Page values are formatted straight into the query, e.g. page 2 of size 20 gives
            // "pageNumber=2&pageSize=20".
            return await restService.GetAsync<SearchResponse>(string.Format("Notification/NotificationSearch?pageNumber={0}&pageSize={1}", pageNumber, pageSize), false);
        }

        public virtual async Task<Errorable<Notification>> GetNotification(string accessToken, MessageId messageId, bool markAsRead)
        {
            restService.AccessToken = accessToken;

            // The message id is turned into query parameters by its own ToQueryString, so this
            // method does not choose their names.
            string messageIdStr = messageId.ToQueryString();

            // String.Format writes the bool as "True" or "False", so the query ends in
            // "markAsRead=True" or "markAsRead=False".
            return await restService.GetAsync<Notification>(string.Format("Notification/GetNotification?{0}&markAsRead={1}", messageIdStr, markAsRead));
        }

        public virtual async Task<Errorable<EmptyResponse>> DeleteNotification(string accessToken, MessageId messageId)
        {
            restService.AccessToken = accessToken;

            string messageIdStr = messageId.ToQueryString();

            // Unlike the GET calls, the id query string is appended directly after a literal "?".
            return await restService.DeleteAsync<EmptyResponse>("Notification/DeleteNotification?" + messageIdStr);
        }

        public virtual async Task<Errorable<EmptyResponse>> AddBindingAsync(string accessToken, Binding binding)
        {
            restService.AccessToken = accessToken;

            // The binding object goes as the JSON request body, not in the query.
            return await restService.PostJsonAsync<EmptyResponse>("Notification/PushNotification/Bindings", binding);
        }

        public virtual async Task<Errorable<UserPushNotificationSettings>> GetSettings(string accessToken)
        {
            restService.AccessToken = accessToken;

            return await restService.GetAsync<UserPushNotificationSettings>("Notification/PushNotification/Settings", false);
        }

        public virtual async Task<Errorable<EmptyResponse>> SetSettings(string accessToken, UserPushNotificationSettings settings)
        {
            restService.AccessToken = accessToken;

            // Settings are posted to the same path that GetSettings reads from, so a later
            // GetSettings call reads from the path these settings were written to.
            return await restService.PostJsonAsync<EmptyResponse>("Notification/PushNotification/Settings", settings);
        }
    }
}

/*
 * Declares notification inbox and push setup calls: paged search, fetching one message by
 * MessageId with an optional read mark, deletion, binding registration, and push settings.
 */
using System.Threading.Tasks;
using GALNONIX.Api.Notifications.Contracts;
using GALNONIX.Mobile.Shared.Models;
using GALNONIX.Mobile.Shared.Services;

namespace GALNONIX.Mobile.TorbeMex.Services
{
    public interface INotificationService
    {
        Task<Errorable<SearchResponse>> SearchNotifications(string accessToken, int pageNumber, int pageSize);

        Task<Errorable<Notification>> GetNotification(string accessToken, MessageId messageId, bool markAsRead);

        Task<Errorable<EmptyResponse>> DeleteNotification(string accessToken, MessageId messageId);

        Task<Errorable<EmptyResponse>> AddBindingAsync(string accessToken, Binding binding);

        Task<Errorable<UserPushNotificationSettings>> GetSettings(string accessToken);

        /// <summary>
        /// Settings are read and written as the same UserPushNotificationSettings type, so a caller
        /// can fetch, modify and send them back.
        /// </summary>
        Task<Errorable<EmptyResponse>> SetSettings(string accessToken, UserPushNotificationSettings settings);
    }
}

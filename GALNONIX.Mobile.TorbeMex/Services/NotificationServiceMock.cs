namespace GALNONIX.Mobile.TorbeMex.Services
{
    using GALNONIX.Api.Notifications.Contracts;
    using GALNONIX.Mobile.Shared.Models;
    using GALNONIX.Mobile.Shared.Services;
    using System;
    using System.Collections.Generic;
    using System.Net.Http;
    using System.Threading.Tasks;

    public class NotificationServiceMock : INotificationService
    {
        public virtual async Task<Errorable<SearchResponse>> SearchNotifications(string accessToken, int pageNumber, int pageSize)
        {
            // add a bit of randomness to the notifications count to test notification errors
            List<Notification> notifications = new List<Notification>();
            // Seconds 0 to 45 of the current minute produce the full list, and seconds 46 to 59
            // produce an empty one.
            if (DateTime.Now.Second <= 45)
            {
                // The five entries are added on each of five passes, giving 25 notifications with
                // repeated ids; the first two entries even share Id 1 with the same IdType.
                for (int i = 0; i < 5; i++)
                {
                    // Each pass covers the Marketing, Claims, NurseQuestion and eDelivery-IdCard
                    // action types, with HTML bodies in Message and only one unread entry.
                    notifications.Add(new Notification { Id = new MessageId { Id = 1, IdType = IdType.Notification }, Description = "This is a marketing message right here!", ActionKey = "", ActionLink = "https://www.youtube.com", ActionType = "Marketing", Message = "This is a description of the message.", DateAdded = DateTime.Today, IsRead = true });
                    notifications.Add(new Notification { Id = new MessageId { Id = 1, IdType = IdType.Notification }, Description = "Your Claim #76653728 is available", ActionKey = "76653728", ActionLink = "SwitchTo/Claims/76653728", ActionType = "Claims", Message = "<p>JANE SAMPLE, whom you represent, has new documents available:</p><ul><li>This is a test.</li><li>This is a test.</li><li>This is a test.</li><li>This is a test.</li><li>This is a test.</li><li>This is a test.</li><li>This is a test.</li><li>This is a test.</li><li>This is a test.</li></ul>", DateAdded = DateTime.Today, IsRead = true });
                    // This entry has no ActionKey or ActionLink and uses the EaN id type, so its
                    // id differs from the others by type as well as by number.
                    notifications.Add(new Notification { Id = new MessageId { Id = 2, IdType = IdType.EaN }, Description = "Your Email a Nurse question has been answered", ActionType = "NurseQuestion", DateAdded = new DateTime(2018, 11, 2), Message = "<p>JOHN SAMPLE, whom you represent, has new documents available:</p><ul><li>This is a test.</li><li>This is a test.</li><li>This is a test.</li><li>This is a test.</li><li>This is a test.</li><li>This is a test.</li><li>This is a test.</li><li>This is a test.</li><li>This is a test.</li></ul>", IsRead = true });
                    notifications.Add(new Notification { Id = new MessageId { Id = 3, IdType = IdType.Notification }, Description = "Your ID Card is ready", ActionType = "eDelivery-IdCard", ActionLink = "", DateAdded = new DateTime(2018, 11, 2), Message = "<p>MARY SAMPLE, whom you represent, has new documents available:</p><ul><li>This is a test.</li><li>This is a test.</li><li>This is a test.</li><li>This is a test.</li><li>This is a test.</li><li>This is a test.</li><li>This is a test.</li><li>This is a test.</li><li>This is a test.</li></ul>", IsRead = false });
                    notifications.Add(new Notification { Id = new MessageId { Id = 4, IdType = IdType.Notification }, Description = "Your Claim #76653728 is available", ActionKey = "76653728", ActionLink = "SwitchTo/Claims/76653728", ActionType = "Claims", DateAdded = DateTime.Today, Message = "<p>MARK SAMPLE, whom you represent, has new documents available:</p><ul><li>This is a test.</li><li>This is a test.</li><li>This is a test.</li><li>This is a test.</li><li>This is a test.</li><li>This is a test.</li><li>This is a test.</li><li>This is a test.</li><li>This is a test.</li></ul>", IsRead = true });
                }
            }

            // RecordCount mirrors the list size, so it is 25 in the full case and 0 in the empty
            // case.
            Errorable<SearchResponse> response = new Errorable<SearchResponse>(new SearchResponse { Notifications = notifications, RecordCount = notifications.Count });

            // The failure variant holds an empty SearchResponse, so a caller sees no notifications
            // together with the error text.
            return await MockHelpers.MockTask(response, new Errorable<SearchResponse>(new SearchResponse()) { UserFriendlyError = "There was a mock service error. Please try again." });
        }

        public virtual async Task<Errorable<Notification>> GetNotification(string accessToken, MessageId messageId, bool markAsRead)
        {
            // Both outcomes wrap a blank Notification, so only UserFriendlyError tells them apart.
            return await MockHelpers.MockTask(new Errorable<Notification>(new Notification()), new Errorable<Notification>(new Notification()) { UserFriendlyError = "There was a mock service error. Please try again." });
        }

        /// <summary>
        /// This method is not async and returns the helper's task as is.
        /// </summary>
        public Task<Errorable<EmptyResponse>> DeleteNotification(string accessToken, MessageId messageId)
        {
            return MockHelpers.MockEmptyResponse();
        }

        public Task<Errorable<EmptyResponse>> AddBindingAsync(string accessToken, Binding binding)
        {
            return MockHelpers.MockEmptyResponse();
        }

        public virtual async Task<Errorable<UserPushNotificationSettings>> GetSettings(string accessToken)
        {
            // As with GetNotification, success and failure both carry default settings and differ
            // only by the error message.
            return await MockHelpers.MockTask(new Errorable<UserPushNotificationSettings>(new UserPushNotificationSettings()), new Errorable<UserPushNotificationSettings>(new UserPushNotificationSettings()) { UserFriendlyError = "There was a mock service error. Please try again." });
        }

        public Task<Errorable<EmptyResponse>> SetSettings(string accessToken, UserPushNotificationSettings settings)
        {
            return MockHelpers.MockEmptyResponse();
        }
    }
}

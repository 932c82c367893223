/*
 * Carries one notification's identifier, text, time added, action key, type and link, and whether
 * it was read.
 */
using System;

namespace GALNONIX.Api.Notifications.Contracts
{
    public class Notification
    {
        /// <summary>
        /// Has no initializer, so it stays null until assigned.
        /// </summary>
        public MessageId Id { get; set; }

        public string Description { get; set; }

        public string Message { get; set; }

        public DateTime DateAdded { get; set; }

        public string ActionKey { get; set; }

        public string ActionType { get; set; }

        public string ActionLink { get; set; }

        public bool IsRead { get; set; }
    }
}

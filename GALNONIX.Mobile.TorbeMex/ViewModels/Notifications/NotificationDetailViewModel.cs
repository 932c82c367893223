/*
 * Backs the notification detail screen. It sets the header, footer and back icon, and holds the
 * MessageActionModel to show, raising a change notification when the caller assigns it.
 */
using GALNONIX.Mobile.TorbeMex.Models;

namespace GALNONIX.Mobile.TorbeMex.ViewModels.Notifications
{
    public class NotificationDetailViewModel : BaseNavBarViewModel
    {

        private MessageActionModel notification;
        public MessageActionModel Notification
        {
            get { return notification; }
            set { SetProperty(ref notification, value); }
        }

        public NotificationDetailViewModel()
        {
            ShowFooter = true;
            ShowBackIcon = true;
            HeaderText = "Notification Detail";
        }

    }
}

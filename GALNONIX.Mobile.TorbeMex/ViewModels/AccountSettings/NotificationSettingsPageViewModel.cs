/*
 * Menu of notification channels: push opens the push settings page, while SMS and email both open
 * the same transition page that sends the user to the website.
 */
using System.Windows.Input;
using GALNONIX.Mobile.Shared.ViewModels;
using Xamarin.Forms;
using GALNONIX.Mobile.TorbeMex.Views.AccountSettings;

namespace GALNONIX.Mobile.TorbeMex.ViewModels.AccountSettings
{
    public class NotificationSettingsPageViewModel : BaseNavBarViewModel
    {
        public NotificationSettingsPageViewModel()
        {
            ShowBackIcon = true;
            HeaderText = "Notifications";
        }

        /// <summary>
        /// Each get builds a new Command, and the property is virtual so a subclass can replace the
        /// routing.
        /// </summary>
        public virtual ICommand OnPushClicked => new Command(s =>
        {
            Navigation.PushAsync(new PushNotificationSettingsPage());
        });

        public virtual ICommand OnSmsClicked => new Command(s =>
        {
            Navigation.PushAsync(new NotificationPreferenceTransitionPage());
        });

        public virtual ICommand OnEmailClicked => new Command(s =>
        {
            Navigation.PushAsync(new NotificationPreferenceTransitionPage());
        });
    }
}

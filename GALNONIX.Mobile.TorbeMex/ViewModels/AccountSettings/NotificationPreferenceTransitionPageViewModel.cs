/*
 * Tells the user that email and text notification settings are changed on the website, and opens
 * the site's logon URL in the browser on request. Both the site name and the URL come from theme
 * resource text.
 */
using System.Windows.Input;
using GALNONIX.Mobile.Shared;
using GALNONIX.Mobile.Shared.Helpers;
using GALNONIX.Mobile.Shared.ViewModels;
using Xamarin.Forms;

namespace GALNONIX.Mobile.TorbeMex.ViewModels.AccountSettings
{
    public class NotificationPreferenceTransitionPageViewModel : BaseNavBarViewModel
    {
        private readonly Launcher appLauncher = DependencyService.Get<Launcher>();
        private readonly Themer themer = DependencyService.Get<Themer>();

        public NotificationPreferenceTransitionPageViewModel()
        {
            ShowBackIcon = true;
            HeaderText = "Notifications";
        }

        public string Text
        {
            get
            {
                // Looked up on every get, so the text reflects whatever the Themer returns at that
                // moment.
                var mainWebsite = themer.GetResourceText("mainWebsite.txt");

                return $"Please logon to {mainWebsite} to update your setting for Email and Text Notifications";
            }
        }

        public ICommand OnLoginToSiteClicked => new Command(() =>
        {
            // The URL is passed to the launcher exactly as read from the resource.
            var loginUrl = themer.GetResourceText("logon.url");

            appLauncher.Browse(loginUrl);
        });
    }
}

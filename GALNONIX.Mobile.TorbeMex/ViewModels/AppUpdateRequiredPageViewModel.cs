using System;
using System.Windows.Input;
using GALNONIX.Mobile.TorbeMex.ViewModels.Contact;
using Xamarin.Forms;

namespace GALNONIX.Mobile.TorbeMex.ViewModels
{
    /// <summary>
    /// Shown instead of the app when its version is below every supported one (no API address for it):
    /// the version, the store link on iOS, and the tech support email and phone of TechSupportPage.
    /// </summary>
    public class AppUpdateRequiredPageViewModel : TechSupportPageViewModel
    {
        /// <summary>
        /// Full-screen page with no header or footer.
        /// </summary>
        public AppUpdateRequiredPageViewModel()
        {
            ShowHeader = false;
            ShowFooter = false;
        }

        /// <summary>
        /// With no app info this reads "Version " with no number.
        /// </summary>
        public string AppVersion => $"Version {appInfo?.GetAppVersion()}";

        public bool IsIos => Device.RuntimePlatform == Device.iOS;

        public ICommand OnITunesUpdate => new Command(() =>
        {
            // The app name is URL-escaped into the store search. Missing app info searches for an
            // empty term.
            launcher.Browse("itms-apps://itunes.apple.com/search?term=" + Uri.EscapeDataString(appInfo?.AppName ?? string.Empty));
        });
    }
}

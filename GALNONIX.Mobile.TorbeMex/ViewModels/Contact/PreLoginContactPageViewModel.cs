/*
 * Drives the contact screen shown before login. Its commands go back to the login page, start a
 * phone call to tech support, or open an email draft whose body carries device and app details for
 * support. Services come from the injected dependency service, and the email body is rebuilt from
 * them each time the email command runs.
 */
using GALNONIX.Mobile.TorbeMex.Helpers;
using GALNONIX.Mobile.TorbeMex.Views.Login;
using GALNONIX.Mobile.Shared;
using GALNONIX.Mobile.Shared.Helpers;
using GALNONIX.Mobile.Shared.Services;
using System.Windows.Input;
using Xamarin.Forms;

namespace GALNONIX.Mobile.TorbeMex.ViewModels.Contact
{
    public class PreLoginContactPageViewModel : BaseNavBarViewModel
    {
        protected readonly IDeviceInfo deviceInfo;

        protected readonly IAppInfo appInfo;

        protected readonly Launcher launcher;
        protected readonly UnsecurePersistentCache unsecureCache;

        /// <summary>
        /// The chained constructor runs first and then the footer is hidden, so only this
        /// parameterless path sets ShowFooter to false.
        /// </summary>
        public PreLoginContactPageViewModel () : this (new DependencyServiceWrapper ())
        {
            ShowFooter = false;
        }

        /// <summary>
        /// Each instance gets its own BillPayViewModel with a fixed phone number; it is virtual so
        /// a subclass can supply another.
        /// </summary>
        public virtual BillPayViewModel BillPayViewModel { get; set; } = new BillPayViewModel { BillPayPhone = "1-555-010-0100" };

        public PreLoginContactPageViewModel (IDependencyService dependencyService) : base (dependencyService)
        {
            deviceInfo = dependencyService.Get<IDeviceInfo> ();
            appInfo = dependencyService.Get<IAppInfo> ();
            launcher = dependencyService.Get<Launcher> ();
            unsecureCache = dependencyService.Get<UnsecurePersistentCache> ();
        }

        public virtual ICommand OnLoginClick
        {
            get
            {
                return new Command (async () =>
                {
                    await Navigation.AsyncPopAllTo (new LoginPage ());
                });
            }
        }

        public virtual ICommand OnCallTechClicked
        {
            get
            {
                return new Command (() =>
                {
                    launcher.Call ("15550100199");
                });
            }
            // Assignments are discarded, and the getter returns a fresh command on every read.
            set { }
        }

        public virtual ICommand OnEmailTechClicked
        {
            get
            {
                return new Command (() =>
                {
                    launcher.Email ("customerservice@insurer.example", "Help me with...", GetEmailBody ());
                });
            }
            // As with the call command, assigning has no effect.
            set { }
        }

        /// <summary>
        /// Reads the cached login email and device details at call time, so they reflect the moment
        /// the email command runs. The SDK part is null when the SDK version is null, empty or
        /// whitespace, and concatenating null adds nothing. The device line is therefore
        /// "&lt;type&gt; &lt;version&gt; SDK &lt;sdk&gt;, &lt;model&gt;" or "&lt;type&gt;
        /// &lt;version&gt;, &lt;model&gt;". The nine newlines leave blank space for the user's text
        /// above the device block.
        /// </summary>
        protected string GetEmailBody ()
        {
            var email = unsecureCache.LoginEmail;
            var deviceType = deviceInfo.GetOperatingSystemType ();
            var deviceVersion = deviceInfo.GetOperatingSystemVersion ();
            var deviceSdkVersion = deviceInfo.GetOperatingSystemSdkVersion ();
            var deviceModel = deviceInfo.GetDeviceModel ();
            var appVersion = appInfo.GetAppVersion ();
            var sdk = string.IsNullOrWhiteSpace (deviceSdkVersion) ? null : " SDK " + deviceSdkVersion;
            return "What do you need help with? The more details you give us, the faster we can give you the right answer. Don't send account info such as your member ID or social security number. " +
                "\n\n\n\n\n\n\n\n\nMobile Information\nLogin: " + email + "\nDevice: " + deviceType + " " + deviceVersion + sdk + ", " + deviceModel + "\nApp Version: " + appVersion;
        }
    }
}

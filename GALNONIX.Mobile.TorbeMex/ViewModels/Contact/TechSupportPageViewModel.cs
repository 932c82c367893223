/*
 * Supplies tech-support call and email commands with the same dialing, email address and body
 * format as the pre-login contact view model. Unlike that class, it resolves its services from the
 * global DependencyService in field initializers rather than through an injected dependency
 * service.
 */
using GALNONIX.Mobile.TorbeMex.Views;
using GALNONIX.Mobile.Shared;
using GALNONIX.Mobile.Shared.Helpers;
using GALNONIX.Mobile.Shared.Services;
using System.Windows.Input;
using Xamarin.Forms;

namespace GALNONIX.Mobile.TorbeMex.ViewModels.Contact
{
    public class TechSupportPageViewModel : BaseNavBarViewModel
    {
        /// <summary>
        /// The four services are resolved when each instance is created, before the constructor
        /// body runs. They are protected and not readonly, so a subclass can replace them before a
        /// command executes.
        /// </summary>
        protected IDeviceInfo deviceInfo = DependencyService.Get<IDeviceInfo> (DependencyFetchTarget.GlobalInstance);

        protected IAppInfo appInfo = DependencyService.Get<IAppInfo> (DependencyFetchTarget.GlobalInstance);

        protected Launcher launcher = DependencyService.Get<Launcher> (DependencyFetchTarget.GlobalInstance);

        protected UnsecurePersistentCache unsecureCache = DependencyService.Get<UnsecurePersistentCache> (DependencyFetchTarget.GlobalInstance);

        public TechSupportPageViewModel ()
        {
        }

        /// <summary>
        /// Virtual with no setter; each read builds a new Command that dials a fixed number.
        /// </summary>
        public virtual ICommand OnCallTechClicked
        {
            get
            {
                return new Command (() =>
                {
                    launcher.Call ("15550100199");
                });
            }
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
        }

        /// <summary>
        /// Reads the cache and device info when the email command executes. The SDK part is left
        /// out when its version is null, empty or whitespace, giving "&lt;type&gt; &lt;version&gt;,
        /// &lt;model&gt;" instead of "&lt;type&gt; &lt;version&gt; SDK &lt;sdk&gt;, &lt;model&gt;".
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

/*
 * Exposes read-only diagnostic values: the configured endpoint URLs, the platform's mobile center
 * key, app version, device and OS details, and the session's string form. It also exposes commands
 * for diagnostic pages and actions. The values are read from services on each property access, so
 * they reflect current state. Only the toast command is built here; the other commands have public
 * setters and stay null until assigned.
 */
using System.Windows.Input;
using GALNONIX.Mobile.Shared;
using GALNONIX.Mobile.Shared.Helpers;
using GALNONIX.Mobile.Shared.Services;
using Xamarin.Forms;

namespace GALNONIX.Mobile.TorbeMex.ViewModels.Diagnostic
{
    public class MainPageViewModel
    {
        /// <summary>
        /// These services are resolved once at construction; most getters use null-conditional
        /// access in case one is not registered.
        /// </summary>
        private IAppConfig appConfig = DependencyService.Get<IAppConfig>();
        private IDeviceInfo deviceInfo = DependencyService.Get<IDeviceInfo>();
        private Launcher launcher = DependencyService.Get<Launcher>();

        public virtual string HaOrgUrl
        {
            get { return this.appConfig?.HaOrgUri?.ToString(); }
        }

        public virtual string ApiUrl
        {
            get { return this.appConfig?.ApiUri?.ToString(); }
        }

        public virtual string MobileCenterKey
        {
            get
            {
                // The comparison is exact and case-sensitive: only "iOS" picks the iOS key, and
                // any other operating system string gets the Android key.
                return this.deviceInfo.GetOperatingSystemType() == "iOS"
                    ? this.appConfig?.IOsMobileCenterKey
                    : this.appConfig?.AndroidMobileCenterKey;
            }
        }

        public virtual string AppVersion
        {
            // Unlike the fields above, IAppInfo is resolved on every read.
            get { return DependencyService.Get<IAppInfo>()?.GetAppVersion(); }
        }

        public virtual string DeviceId
        {
            get { return this.deviceInfo?.GetUniqueIdentifier(); }
        }

        public virtual string DeviceModel
        {
            get { return this.deviceInfo?.GetDeviceModel(); }
        }

        public virtual string OperatingSystemType
        {
            get { return this.deviceInfo?.GetOperatingSystemType(); }
        }

        public virtual string OperatingSystemVersion
        {
            get { return this.deviceInfo?.GetOperatingSystemVersion(); }
        }

        public virtual string OperatingSystemSdkVersion
        {
            get { return this.deviceInfo?.GetOperatingSystemSdkVersion(); }
        }

        public virtual string Session
        {
            // Shows whatever the current session's ToString returns, or null when no session is
            // registered.
            get { return DependencyService.Get<Session>()?.ToString(); }
        }

        public virtual ICommand ViewInMemoryCacheCommand { get; set; }

        public virtual ICommand ViewUnsecureCacheCommand { get; set; }

        public virtual ICommand ClearUnsecureCacheCommand { get; set; }

        public virtual ICommand ViewLocalFilesCommand { get; set; }

        public virtual ICommand HtmlLabelTestsCommand { get; set; }
        
        public virtual ICommand BarTestsCommand { get; set; }

        public virtual ICommand HaIconTestsCommand { get; set; }

        public virtual ICommand TestToastMessageCommand
        {
            get
            {
                // Each read of the property creates a new Command, which uses the launcher
                // captured at construction.
                return new Command(() =>
                {
                    this.launcher.Toast("Test Toast Message");
                });
            }
        }

        public virtual ICommand CustomGenerateTestCrash { get; set; }

        public virtual ICommand HighlightAndScrollToCareGap { get; set; }

        public virtual ICommand ClearSkipIntroductionFlag { get; set; }

        public virtual ICommand ViewAnimatedImageTestPage { get; set; }
    }
}

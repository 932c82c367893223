/*
 * Backs the About page by supplying the app version and commands for the logo tap and two external
 * links. Ten logo taps replace the app's root page with a NavigationPage around the Diagnostic
 * MainPage.
 */
namespace GALNONIX.Mobile.TorbeMex.ViewModels.About {
    using GALNONIX.Mobile.TorbeMex.Views.Diagnostic;
    using GALNONIX.Mobile.Shared;
    using GALNONIX.Mobile.Shared.Helpers;
    using GALNONIX.Mobile.Shared.Services;
    using Xamarin.Forms;

    public class AboutPageViewModel : BaseNavBarViewModel {
        private readonly Launcher launcher;

        /// <summary>
        /// Kept on the view model so the count survives each new Command returned by OnLogoClicked.
        /// </summary>
        private int logoClickCounter;
        private string appVersion;

        public AboutPageViewModel()
            : this(new DependencyServiceWrapper()) {
        }

        public AboutPageViewModel(IDependencyService dependencyService)
            : base(dependencyService) {
            this.launcher = dependencyService.Get<Launcher>();
            // When IAppInfo is not registered, the null-conditional leaves AppVersion null and
            // does not throw.
            this.AppVersion = dependencyService.Get<IAppInfo>()?.GetAppVersion();
            this.ShowBackIcon = true;
            this.HeaderText = "About";
        }

        public string AppVersion {
            get {
                return this.appVersion;
            }

            set {
                SetProperty(ref this.appVersion, value);
            }
        }

        public Command OnLogoClicked {
            get {
                return new Command(() => {
                    this.logoClickCounter++;
                    // On the tenth tap the counter resets to zero, so ten more taps are needed to
                    // switch again.
                    if (this.logoClickCounter >= 10) {
                        this.logoClickCounter = 0;
                        Application.Current.MainPage = new NavigationPage(new MainPage());
                    }
                });
            }
        }

        public Command OnReportComplianceLabelClicked {
            get {
                return new Command(() => this.launcher.Browse("https://insurer.example/legal"));
            }
        }

        public Command OnHealthCareGovLabelClicked {
            get {
                return new Command(() => this.launcher.Browse("https://healthcare.gov"));
            }
        }
    }
}

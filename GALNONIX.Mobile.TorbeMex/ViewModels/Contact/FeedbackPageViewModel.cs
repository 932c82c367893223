/*
 * Gives the feedback page two commands: one opens the feedback form in a browser, the other opens
 * the platform's store review page.
 */
using System.Windows.Input;
using GALNONIX.Mobile.Shared.Helpers;
using GALNONIX.Mobile.Shared.ViewModels;
using Xamarin.Forms;

namespace GALNONIX.Mobile.TorbeMex.ViewModels.Contact
{
    public class FeedbackPageViewModel : BaseNavBarViewModel
    {
        /// <summary>
        /// Resolved once per instance by the field initialiser, which runs before the constructor
        /// body, so both commands share it.
        /// </summary>
        readonly Launcher launcher = DependencyService.Get<Launcher>();

        private ICommand onFeedbackClicked;
        private ICommand onRateAppClicked;

        public ICommand OnFeedbackClicked
        {
            get { return onFeedbackClicked; }
            private set { SetProperty(ref onFeedbackClicked, value); }
        }

        public ICommand OnRateAppClicked
        {
            get { return onRateAppClicked; }
            private set { SetProperty(ref onRateAppClicked, value); }
        }

        public FeedbackPageViewModel()
        {

            OnFeedbackClicked = new Command(() => { launcher.Browse("https://talvivio.tfaforms.net/f/memberfeedback"); });

            // The rate command is chosen by platform when the view model is built; iOS opens the
            // App Store review action and Android the Play Store listing, while on any other
            // platform OnRateAppClicked stays null.
            switch (Device.RuntimePlatform)
            {
                case Device.iOS:
                    string appStoreUrl = string.Format(
                        "itms-apps://itunes.apple.com/app/id{0}?action=write-review",
                        "APP_STORE_APP_ID");
                    OnRateAppClicked = new Command(() => { launcher.Browse(appStoreUrl); });
                    break;
                case Device.Android:
                    string playStoreUrl =
                        "http://play.google.com/store/apps/details?id=org.TalviVio.MemberApp";
                    OnRateAppClicked = new Command(() => { launcher.Browse(playStoreUrl); });
                    break;
            }
        }
    }
}

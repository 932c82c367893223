/*
 * Opens web pages in place of app screens that are not in the app: one command opens the member
 * site page matching PageUnderConstruction, the other a fixed coming-soon page, both through the
 * global Launcher.
 */
using GALNONIX.Mobile.Shared;
using GALNONIX.Mobile.Shared.Helpers;
using GALNONIX.Mobile.Shared.Services;
using System.Windows.Input;
using Xamarin.Forms;

namespace GALNONIX.Mobile.TorbeMex.ViewModels.ComingSoon
{
    class ComingSoonPageViewModel : BaseNavBarViewModel
    {

        /// <summary>
        /// Resolved from the global DependencyService when the field initializes, not through an
        /// injected dependency service.
        /// </summary>
        protected Launcher appLauncher = DependencyService.Get<Launcher> (DependencyFetchTarget.GlobalInstance);
        public string PageUnderConstruction { get; set; }

        /// <summary>
        /// Each read of the property builds a new Command, and PageUnderConstruction is read only
        /// when it executes.
        /// </summary>
        public ICommand OnLoginToSiteClicked
        {
            get
            {
                return new Command (() =>
                {
                    appLauncher.Browse (getPageToLaunch ());
                });
            }
        }

        public ICommand OnComingSoonClicked
        {
            get
            {
                return new Command (() =>
                {
                    appLauncher.Browse ("https://www.insurer.example/app-coming-soon");
                });
            }
        }

        /// <summary>
        /// Matches "Claims", "Authorizations" or "Spending" exactly and case-sensitively. Any other
        /// value, including null, falls through to the login page address.
        /// </summary>
        private string getPageToLaunch ()
        {
            switch (PageUnderConstruction)
            {
                case "Claims":
                    return "https://www.insurer.example/Members/Claims";
                case "Authorizations":
                    return "https://www.insurer.example/Members/Authorizations";
                case "Spending":
                    return "https://www.insurer.example/Members/Benefits/Accumulators";
                default:
                    return "https://www.insurer.example/Account/Login";
            }
        }
    }
}

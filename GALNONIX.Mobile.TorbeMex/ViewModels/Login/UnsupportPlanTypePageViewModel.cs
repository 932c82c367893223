/*
 * Page without header or footer that opens HaOrgUri in the browser or logs out, matching
 * MissingMemberPageViewModel.
 */
using GALNONIX.Mobile.Shared;
using GALNONIX.Mobile.Shared.Helpers;
using System.Windows.Input;
using Xamarin.Forms;

namespace GALNONIX.Mobile.TorbeMex.ViewModels.Login
{
    public class UnsupportPlanTypePageViewModel : BaseNavBarViewModel
    {
        private readonly IAppConfig appConfig = DependencyService.Get<IAppConfig>();
        private readonly Launcher launcher = DependencyService.Get<Launcher>();

        public UnsupportPlanTypePageViewModel()
        {
            this.ShowHeader = false;
            this.ShowFooter = false;
        }

        public ICommand OnVisitTalviVioOrgClicked => new Command(() =>
        {
            this.launcher.Browse(this.appConfig.HaOrgUri.ToString());
        });

        /// <summary>
        /// A new LogoutPageViewModel is built on each read, and its command clears the session and
        /// returns to the login page.
        /// </summary>
        public ICommand OnLogoutClicked => new LogoutPageViewModel().OnLogoutClicked;
    }
}

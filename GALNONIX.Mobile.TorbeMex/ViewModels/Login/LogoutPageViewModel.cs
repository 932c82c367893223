/*
 * Logs the user out: the command clears the session and the account switcher model, tracks a
 * logout event and shows the login page inside a new NavigationPage.
 */
using GALNONIX.Mobile.TorbeMex.Services;
using GALNONIX.Mobile.TorbeMex.ViewModels.Login;
using GALNONIX.Mobile.TorbeMex.Views.Login;
using GALNONIX.Mobile.Shared;
using GALNONIX.Mobile.Shared.Services;
using System.Windows.Input;
using Xamarin.Forms;

namespace GALNONIX.Mobile.TorbeMex.ViewModels.Login
{
    public class LogoutPageViewModel : BaseNavBarFormViewModel
    {
        private readonly UserAnalytics userAnalytics = DependencyService.Get<UserAnalytics>();
        /// <summary>
        /// Resolved when the view model is built; the MissingMember, PasswordExpired and
        /// UnsupportPlanType pages create a new instance to reuse this command.
        /// </summary>
        private readonly Session session = DependencyService.Get<Session>();
        
        public LogoutPageViewModel()
        {
            this.HeaderText = "Log Out";
        }

        public ICommand OnLogoutClicked => new Command(() =>
        {
            this.IsLoading(true);

            this.session.Clear();
            this.AccountSwitcherModel = null;
            this.userAnalytics.Track(AnalyticsEvent.Logout);

            Application.Current.MainPage = new NavigationPage(new LoginPage());

            this.IsLoading(false);
        });
    }
}

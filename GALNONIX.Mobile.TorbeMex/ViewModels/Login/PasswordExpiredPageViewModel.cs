/*
 * Logs the user out and then opens the Account/Login path of the HaOrgUri site in the browser.
 */
using GALNONIX.Mobile.Shared;
using GALNONIX.Mobile.Shared.Helpers;
using System.Windows.Input;
using Xamarin.Forms;

namespace GALNONIX.Mobile.TorbeMex.ViewModels.Login
{
    public class PasswordExpiredPageViewModel : BaseNavBarViewModel
    {
        private readonly IAppConfig appConfig = DependencyService.Get<IAppConfig>();
        private readonly Launcher launcher = DependencyService.Get<Launcher>();

        public PasswordExpiredPageViewModel()
        {
            this.ShowHeader = false;
            this.ShowFooter = false;
        }

        public ICommand OnVisitTalviVioOrgClicked => new Command(() =>
        {
            new LogoutPageViewModel().OnLogoutClicked.Execute(null);
            // The path is appended with no separator, so the text of HaOrgUri must end in a slash
            // to form a sub-path.
            this.launcher.Browse($"{this.appConfig.HaOrgUri}Account/Login");
        });
    }
}

/*
 * Hides the header and footer for the recovery-phone success screen and resolves the app config
 * and launcher services when the view model is built.
 */
namespace GALNONIX.Mobile.TorbeMex.ViewModels.AccountSettings {
    using GALNONIX.Mobile.Shared;
    using GALNONIX.Mobile.Shared.Helpers;
    using Xamarin.Forms;

    public class RecoveryPhoneSuccessPageViewModel : BaseNavBarViewModel {
        readonly IAppConfig appConfig = DependencyService.Get<IAppConfig>();
        readonly Launcher launcher = DependencyService.Get<Launcher>();

        public RecoveryPhoneSuccessPageViewModel() {
            this.ShowHeader = false;
            this.ShowFooter = false;
        }
    }
}

/*
 * View model for the second legal agreement page. It exposes two commands that each pass a fixed
 * address to the Launcher service.
 */
using System.Windows.Input;
using GALNONIX.Mobile.Shared.Helpers;
using GALNONIX.Mobile.Shared.ViewModels;
using Xamarin.Forms;

namespace GALNONIX.Mobile.TorbeMex.ViewModels.Register
{
    public class SytatoLegalAgreementPageViewModel : BaseNavBarFormViewModel
    {
        /// <summary>
        /// Resolved from DependencyService once per view model instance, when the field is
        /// initialized.
        /// </summary>
        private readonly Launcher launcher = DependencyService.Get<Launcher>();

        /// <summary>
        /// A new Command is created on each read of this property; the next property behaves the
        /// same way.
        /// </summary>
        public ICommand OnContactUsClicked
        {
            get
            {
                return new Command(() =>
                {
                    launcher.Browse("https://summitridge.example/medicare/contact");
                });
            }
        }

        public ICommand OnGoogleAnalyticsOptOutClicked
        {
            get
            {
                return new Command(() =>
                {
                    launcher.Browse("https://tools.google.com/dlpage/gaoptout");
                });
            }
        }
    }
}

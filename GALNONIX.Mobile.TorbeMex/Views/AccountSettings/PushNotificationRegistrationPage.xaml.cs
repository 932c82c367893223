/*
 * Hands the page's navigation and title to its view model and has the view model load whenever the
 * page appears.
 */
using GALNONIX.Mobile.TorbeMex.ViewModels.AccountSettings;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GALNONIX.Mobile.TorbeMex.Views.AccountSettings
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PushNotificationRegistrationPage : BaseContentPage
    {
        public PushNotificationRegistrationPage()
        {
            InitializeComponent();

            this.viewModel.Navigation = this.Navigation;
            this.viewModel.HeaderText = this.Title;

            // This fires on every appearance, not just the first, so the view model reloads each
            // time the user comes back to this page.
            this.Appearing += async (s, e) => await this.viewModel.LoadAsync();
        }
    }
}

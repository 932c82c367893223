/*
 * Code-behind for a password-reset success page that gives its view model the page's navigation
 * and title, then reloads that model each time the page appears.
 */
using GALNONIX.Mobile.TorbeMex.ViewModels.PasswordReset;
using GALNONIX.Mobile.Shared;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GALNONIX.Mobile.TorbeMex.Views.PasswordReset
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ResetSuccessPage : BaseContentPage
    {
        public ResetSuccessPage()
        {
            InitializeComponent();

            viewModel.Navigation = Navigation;
            // This runs after InitializeComponent, so any title set in the page markup is the one
            // copied.
            viewModel.HeaderText = Title;

            // LoadAsync runs on every appearance, not just the first.
            Appearing += async (s, e) => await viewModel.LoadAsync();
        }
    }
}

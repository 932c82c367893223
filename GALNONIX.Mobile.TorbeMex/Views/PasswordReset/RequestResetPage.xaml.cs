/*
 * Passes the page's navigation and title to its view model, and reloads that view model whenever
 * the page appears.
 */
namespace GALNONIX.Mobile.TorbeMex.Views.PasswordReset {
    
    
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class RequestResetPage : BaseContentPage {
        
        public RequestResetPage() {
            this.InitializeComponent();
            this.viewModel.Navigation = base.Navigation;
            this.viewModel.HeaderText = base.Title;
            // This fires on every appearance, so returning to this page reloads it.
            base.Appearing += async (s, e) => await this.viewModel.LoadAsync();
        }
    }
}

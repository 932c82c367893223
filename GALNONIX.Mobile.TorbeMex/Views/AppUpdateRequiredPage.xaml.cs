/*
 * A Xamarin.Forms page that has its view model load data whenever the page appears.
 */
using Xamarin.Forms.Xaml;

namespace GALNONIX.Mobile.TorbeMex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AppUpdateRequiredPage : BaseContentPage
    {
        public AppUpdateRequiredPage()
        {
            InitializeComponent();
            // This handler runs on every appearance, so returning to the page loads again.
            Appearing += async (s, e) =>
            {
                await viewModel.LoadAsync();
            };
        }

    }
}

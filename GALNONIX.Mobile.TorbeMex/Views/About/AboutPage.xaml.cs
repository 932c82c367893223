/*
 * Code-behind for the About page: it gives its view model the page's Navigation and has it load
 * its data when the page raises FirstAppearing.
 */
using GALNONIX.Mobile.TorbeMex.ViewModels.About;
using Xamarin.Forms.Xaml;

namespace GALNONIX.Mobile.TorbeMex.Views.About
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AboutPage : BaseContentPage
    {
        public AboutPage()
        {
            InitializeComponent();
            viewModel.Navigation = Navigation;

            FirstAppearing += async (s, e) => { await viewModel.LoadAsync(); };
        }
    }
}

/*
 * Code-behind for a XAML page: it passes its Navigation to the view model, then loads the view
 * model's data asynchronously the first time the page appears.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GALNONIX.Mobile.TorbeMex.Views.More
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MorePage : BaseContentPage
    {
        public MorePage()
        {
            InitializeComponent();

            viewModel.Navigation = Navigation;

            this.FirstAppearing += async (s, e) =>
            {
                await viewModel.LoadAsync();
            };
        }
    }
}

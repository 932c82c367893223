/*
 * Contact page before login: the view model gets Navigation, the Title as header and a back icon,
 * and loads on Appearing, so LoadAsync runs each time the page shows, not only the first.
 */
using GALNONIX.Mobile.TorbeMex.ViewModels.Contact;
using Xamarin.Forms.Xaml;

namespace GALNONIX.Mobile.TorbeMex.Views.Contact
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PreLoginContactPage : BaseContentPage
    {
        public PreLoginContactPage()
        {
            InitializeComponent();
            viewModel.Navigation = Navigation;
            viewModel.HeaderText = Title;
            viewModel.ShowBackIcon = true;

            Appearing += async (s, e) => { await viewModel.LoadAsync(); };
        }
    }
}

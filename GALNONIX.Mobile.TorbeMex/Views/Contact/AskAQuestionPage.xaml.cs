/*
 * Code-behind for the ask-a-question page: it hands its view model the page's Navigation and
 * starts the view model's load when FirstAppearing is raised.
 */
using GALNONIX.Mobile.TorbeMex.ViewModels.Contact;
using Xamarin.Forms.Xaml;

namespace GALNONIX.Mobile.TorbeMex.Views.Contact
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AskAQuestionPage : BaseContentPage
    {
        public AskAQuestionPage()
        {
            InitializeComponent();
            viewModel.Navigation = Navigation;

            FirstAppearing += async (s, e) => { await viewModel.LoadAsync(); };
        }
    }
}

/*
 * Feedback page code-behind: the view model gets Navigation, the page's Title as its header text
 * once InitializeComponent has applied the XAML, and a back icon, then loads on FirstAppearing.
 */
using GALNONIX.Mobile.TorbeMex.ViewModels.Contact;
using Xamarin.Forms.Xaml;

namespace GALNONIX.Mobile.TorbeMex.Views.Contact
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FeedbackPage : BaseContentPage
    {
        public FeedbackPage()
        {
            InitializeComponent();
            viewModel.Navigation = Navigation;
            viewModel.HeaderText = Title;
            viewModel.ShowBackIcon = true;

            FirstAppearing += async (s, e) => { await viewModel.LoadAsync(); };
        }
    }
}

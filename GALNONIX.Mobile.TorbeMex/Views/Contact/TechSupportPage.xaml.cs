/*
 * Sets up the tech support page, passes its navigation and title to the view model, and loads data
 * each time it appears.
 */
using GALNONIX.Mobile.TorbeMex.ViewModels.Contact;
using Xamarin.Forms.Xaml;

namespace GALNONIX.Mobile.TorbeMex.Views.Contact
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TechSupportPage : BaseContentPage
    {
        public TechSupportPage()
        {
            InitializeComponent();
            viewModel.Navigation = Navigation;
            // Title is read after InitializeComponent, so the value set in XAML is used.
            viewModel.HeaderText = Title;

            // This runs on every appearance, not just the first.
            Appearing += async (s, e) => { await viewModel.LoadAsync(); };

        }
    }
}

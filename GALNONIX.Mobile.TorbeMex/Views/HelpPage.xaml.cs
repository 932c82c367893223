/*
 * Sets up a help page titled "Key Terms", passing its navigation to a view model and reloading
 * that model each time the page appears.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GALNONIX.Mobile.TorbeMex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HelpPage : BaseContentPage
    {
        private const string PageTitle = "Key Terms";

        public HelpPage()
        {
            InitializeComponent();
            Title = PageTitle;
            viewModel.Navigation = Navigation;
            // This runs on every appearance, not just the first, so the data reloads whenever the
            // user returns to the page.
            Appearing += async (s, e) => await viewModel.LoadAsync();
        }
    }
}

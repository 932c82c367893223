/*
 * Shows a given cache for diagnostics, loading the cache and its title into the view model each
 * time the page appears.
 */
using GALNONIX.Mobile.TorbeMex.ViewModels.Diagnostic;
using GALNONIX.Mobile.Shared.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GALNONIX.Mobile.TorbeMex.Views.Diagnostic
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CachePage : DiagnosticPage
    {
        public CachePage(ICache cache, string title)
        {
            InitializeComponent();
            // Reloads on every appearance, after the base page's analytics handler, which was
            // subscribed earlier.
            Appearing += async (s, e) => await viewModel.LoadAsync(cache, title);
        }
    }
}

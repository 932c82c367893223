/*
 * Shows a single file for diagnostics, handing it to the view model to load each time the page
 * appears.
 */
using GALNONIX.Mobile.TorbeMex.ViewModels.Diagnostic;
using PCLStorage;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GALNONIX.Mobile.TorbeMex.Views.Diagnostic
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FilePage : DiagnosticPage
    {
        public FilePage(IFile file)
        {
            InitializeComponent();
            // Reloads on every appearance, unlike the base page's one-time tracking.
            Appearing += async (s, e) => await viewModel.LoadAsync(file);
        }
    }
}

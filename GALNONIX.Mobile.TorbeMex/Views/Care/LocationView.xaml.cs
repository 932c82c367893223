/*
 * Shows a provider office by handing it to the view's view model, then asking that model to
 * translate.
 */
using GALNONIX.Mobile.TorbeMex.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GALNONIX.Mobile.TorbeMex.Views.Care
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LocationView : ContentView
    {
        public LocationView(ProviderOfficeModel office)
        {
            InitializeComponent();

            viewModel.Office = office;
            // Runs after the office is assigned, so translation can see the office.
            viewModel.Translate();
        }
    }
}

/*
 * Shows the primary doctor offices handed in by the caller. The constructor gives the collection
 * and the page's navigation to the view model, and each time the page appears it awaits the view
 * model's load, then binds and sizes the list.
 */
using System.Collections.ObjectModel;
using GALNONIX.Mobile.TorbeMex.ViewModels.Care;
using GALNONIX.Mobile.Shared.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GALNONIX.Mobile.TorbeMex.Views.Care
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    /// <summary>
    /// PCP List Information View
    /// </summary>
    public partial class PcpOfficesPage
    {
        private const string PageTitle = "Primary Doctor Offices";

        /// <summary>
        /// Initializes a new instance of the <see cref="PcpOfficesPage"/> class.
        /// </summary>
        /// <param name="resultOffices">The offices.</param>
        public PcpOfficesPage(ObservableCollection<PrintableOffice> resultOffices)
        {
            this.InitializeComponent();
            this.viewModel.Navigation = this.Navigation;
            this.viewModel.PcpOfficeAddresses = resultOffices;
            // Clearing the selection right away keeps a tapped row from staying highlighted.
            this.PcpOfficesList.ItemSelected += (sender, e) =>
                {
                    ((ListView)sender).SelectedItem = null;
                };

            this.Appearing += async (s, e) =>
                {
                    await this.viewModel.LoadAsync();
                    this.PcpOfficesList.ItemsSource = this.viewModel.PcpOfficeAddresses;
                    // Height is 70 per office, so three offices request 210.
                    this.PcpOfficesList.HeightRequest = 70 * this.viewModel.PcpOfficeAddresses.Count;
                };
        }
    }
}

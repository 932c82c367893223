/*
 * Sets up a detail page for one provider that is not a facility, built from either an address
 * request or a number-and-directory request. Both constructors hand the view model the page's
 * navigation, the request and a change model, then load data each time the page appears.
 */
using GALNONIX.Api.Providers.Contracts;
using GALNONIX.Mobile.TorbeMex.Models;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GALNONIX.Mobile.TorbeMex.Views.Care {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DoctorDetailPage : BaseContentPage {
        
        public DoctorDetailPage(GetProviderByAddressRequest request, PcpChangeModel pcpChange = null) {
            this.InitializeComponent ();

            this.viewModel.Navigation = this.Navigation;
            this.viewModel.AddressRequest = request;
            this.viewModel.IsFacility = false;
            // A null pcpChange becomes an empty PcpChangeModel, so the view model never gets null
            // here.
            this.viewModel.PcpChange = pcpChange ?? new PcpChangeModel();

            // Clearing SelectedItem after a tap leaves no row highlighted, so the same row can be
            // chosen again.
            this.MidlevelList.ItemSelected += (sender, e) => ((Xamarin.Forms.ListView)sender).SelectedItem = null;

            this.Appearing += async (s, e) => await this.viewModel.LoadAsync();
        }

        public DoctorDetailPage(GetProviderByNumberAndDirectoryRequest request, PcpChangeModel pcpChange = null) {
            this.InitializeComponent();

            this.viewModel.Navigation = this.Navigation;
            this.viewModel.DirectoryRequest = request;
            this.viewModel.IsFacility = false;
            this.viewModel.PcpChange = pcpChange ?? new PcpChangeModel();

            this.MidlevelList.ItemSelected += (sender, e) => ((Xamarin.Forms.ListView)sender).SelectedItem = null;

            // LoadAsync runs on every Appearing, including each return to this page.
            this.Appearing += async (s, e) => await this.viewModel.LoadAsync();
        }
    }
}

/*
 * Xamarin.Forms page that passes a search request and a PCP change model to its view model, then
 * starts loading when the page first appears.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using GALNONIX.Mobile.TorbeMex.Controls;
using GALNONIX.Mobile.TorbeMex.Models;
using GALNONIX.Mobile.Shared.Controls;
using GALNONIX.Mobile.TorbeMex.ViewModels.Care;
using GALNONIX.Api.Members.Contracts;
using GALNONIX.Api.Providers.Contracts;

namespace GALNONIX.Mobile.TorbeMex.Views.Care
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SearchResultsPage : BaseContentPage
    {
        /// <summary>
        /// Chains with a null request, which still gets a fresh PcpChangeModel.
        /// </summary>
        public SearchResultsPage() : this(null)
        {

        }

        public SearchResultsPage(SearchRequestV2 searchRequest, PcpChangeModel pcpChange = null)
        {
            InitializeComponent();
            // Must follow InitializeComponent, which builds the XAML elements.
            viewModel.Navigation = Navigation;
            viewModel.SearchRequest = searchRequest;
            viewModel.PcpChange = pcpChange ?? new PcpChangeModel();
            // Loading waits for the FirstAppearing event instead of running in the constructor.
            FirstAppearing += async (s, e) => await viewModel.LoadAsync();
        }
    }
}

/*
 * Builds a claim detail item view, handing the given ClaimDetail to its view model and then
 * calling Translate.
 */
using GALNONIX.Mobile.TorbeMex.ViewModels.Claims;
using GALNONIX.Api.Claims.Contracts;
using Xamarin.Forms.Xaml;

namespace GALNONIX.Mobile.TorbeMex.Views.Claims
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ClaimDetailItemView 
    {
        public ClaimDetailItemView(ClaimDetail detail)
        {
            InitializeComponent();
            this.viewModel.ClaimDetail = detail;
            // Translate is called after ClaimDetail is set, so it runs with the passed detail in
            // place.
            this.viewModel.Translate();
        }
    }
}

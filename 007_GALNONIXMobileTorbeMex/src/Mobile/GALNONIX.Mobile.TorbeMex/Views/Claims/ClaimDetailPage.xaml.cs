using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using GALNONIX.Mobile.TorbeMex.Models;
using GALNONIX.Mobile.TorbeMex.Views;

namespace GALNONIX.Mobile.TorbeMex.Views.Claims
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ClaimDetailPage : MelneRel
    {
        public ClaimDetailPage(ClaimHeaderModel claim)
        {
            InitializeComponent();
            viewModel.Navigation = Navigation;
            viewModel.Claim = claim;
            this.Appearing += async (s, e) => await viewModel.LoadAsync();
        }

    }
}

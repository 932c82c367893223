/*
 * Passes a member number, a pcp number and name, the page's navigation and its title to the view
 * model, then loads the view model's data when the page appears.
 */
using System;
using GALNONIX.Mobile.TorbeMex.ViewModels.Care;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GALNONIX.Mobile.TorbeMex.Views.Care
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChangePcpPage : BaseContentPage
    {
        public ChangePcpPage(string memberNumber, string pcpNumber, string pcpName)
        {
            InitializeComponent();
            viewModel.Navigation = Navigation;
            viewModel.HeaderText = Title;
            viewModel.MemberNumber = memberNumber;
            viewModel.PcpNumber = pcpNumber;
            viewModel.PcpName = pcpName;

            // Appearing fires each time the page comes back on screen, so LoadAsync runs again on
            // every return and not only the first time.
            Appearing += async (s, e) =>
            {
                await viewModel.LoadAsync();
            };
        }
    }
}

/*
 * Details page for one family member: the member number and a layout from the page's XAML are
 * handed to the view model in the constructor, so both are set by the time its load runs on
 * FirstAppearing.
 */
using GALNONIX.Mobile.TorbeMex.ViewModels.CoveredMembers;
using Xamarin.Forms.Xaml;

namespace GALNONIX.Mobile.TorbeMex.Views.CoveredMembers
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FamilyDemographicsPage : BaseContentPage
    {
        public FamilyDemographicsPage(string memberNumber)
        {
            InitializeComponent();
            viewModel.Navigation = Navigation;
            viewModel.MemberNumber = memberNumber;
            viewModel.AdditionalNetworkStackLayout = additionalNetworkStackLayout;

            FirstAppearing += async (s, e) => { await viewModel.LoadAsync(); };
        }
    }
}

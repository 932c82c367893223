/*
 * Covered members page code-behind: the view model gets the page's Navigation and a back icon, and
 * loads its data when FirstAppearing is raised.
 */
using GALNONIX.Mobile.TorbeMex.ViewModels.CoveredMembers;
using Xamarin.Forms.Xaml;

namespace GALNONIX.Mobile.TorbeMex.Views.CoveredMembers
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CoveredMembersPage : BaseContentPage
    {
        public CoveredMembersPage()
        {
            InitializeComponent();
            viewModel.Navigation = Navigation;
            viewModel.ShowBackIcon = true;

            FirstAppearing += async (s, e) => { await viewModel.LoadAsync(); };
        }
    }
}

/*
 * Builds a drug detail page that passes its navigation, drug search name and formulary id to its
 * view model, then has the view model load asynchronously when FirstAppearing fires.
 */
using GALNONIX.Mobile.TorbeMex.ViewModels.Care;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GALNONIX.Mobile.TorbeMex.Views.Care
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DrugInfoPage : BaseContentPage
    {
        public DrugInfoPage(string drugSearchName, int drugFormularyId)
        {
            InitializeComponent();

            viewModel.Navigation = Navigation;
            viewModel.DrugName = drugSearchName;
            viewModel.DrugFormularyId = drugFormularyId;

            // Loading waits for this handler rather than running in the constructor, so the name
            // and id set above are already in place when LoadAsync runs.
            FirstAppearing += async (s, e) => {
                await viewModel.LoadAsync();
            };
        }
    }
}

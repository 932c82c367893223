/*
 * Wires the XAML-built view model to this page's images, layouts, navigation and alert callback,
 * then loads its data the first time the page appears.
 */
using GALNONIX.Mobile.TorbeMex.Controls;
using GALNONIX.Mobile.TorbeMex.ViewModels.Plan;
using GALNONIX.Mobile.Shared;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GALNONIX.Mobile.TorbeMex.Views.Plan
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CardPage : BaseContentPage
    {
        /// <summary>
        /// Chains to the main constructor with a null member number.
        /// </summary>
        public CardPage()
            : this(null)
        {
        }

        public CardPage(string memberNumber)
        {
            // This must run first, because it creates the named elements assigned below.
            InitializeComponent();

            viewModel.CurrentMemberNumber = memberNumber;
            viewModel.Navigation = Navigation;
            viewModel.FrontImage = frontImage;
            viewModel.BackImage = backImage;
            viewModel.FrontStackLayout = frontStackLayout;
            viewModel.BackStackLayout = backStackLayout;
            viewModel.DisplayAlertAction = DisplayAlert;

            // Loading waits for first appearance, after every view-model property above has been
            // set.
            FirstAppearing += async (s, e) => { await viewModel.LoadAsync(); };
        }
    }
}

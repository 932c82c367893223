/*
 * Code-behind for a claims search page: it hands the view model this page's navigation, starts
 * loading data on first appearance, and clears list selection after each tap.
 */
using System;
using GALNONIX.Mobile.TorbeMex.ViewModels.Claims;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GALNONIX.Mobile.TorbeMex.Views.Claims
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ClaimsSearchPage : BaseContentPage
    {
        public ClaimsSearchPage()
        {
            InitializeComponent();

            viewModel.Navigation = Navigation;
            FirstAppearing += async (s, e) => await viewModel.LoadAsync();
        }

        /// <summary>
        /// Setting SelectedItem back to null removes the highlight so the same row can be tapped
        /// again.
        /// </summary>
        private void ClaimsList_OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            ((ListView)sender).SelectedItem = null;
        }
    }
}

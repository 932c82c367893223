/*
 * Home page that gives its view model the page's navigation, title, two stack layouts and scroll
 * view, then on first appearance loads data and tries to scroll to a care gap.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using GALNONIX.Mobile.TorbeMex.Controls;

namespace GALNONIX.Mobile.TorbeMex.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomePage : BaseContentPage
    {
        public HomePage()
        {
            InitializeComponent();

            this.viewModel.Navigation = this.Navigation;
            this.viewModel.HeaderText = this.Title;
            this.viewModel.SpendingStackLayout = this.spendingStackLayout;
            this.viewModel.CareGapStackLayout = this.careGapStackLayout;
            this.viewModel.ScrollView = this.navBarLayout.ScrollView;
            
            // The scroll attempt starts only after LoadAsync completes.
            this.FirstAppearing += async(s, e) => 
            { 
                await this.viewModel.LoadAsync();
                await this.viewModel.TryScrollToCareGapAsync();
            };
        }

        /// <summary>
        /// Chaining to this() wires the view model first, then sets the care gap id before the page
        /// appears.
        /// </summary>
        public HomePage(string careGapSalesforceId) : this()
        {
            this.viewModel.CareGapSalesforceId = careGapSalesforceId;
        }
    }
}

/*
 * Billing screen that gives its view model the page's navigation, then reloads the view model's
 * data when the page appears.
 */
using GALNONIX.Mobile.TorbeMex.Controls;
using GALNONIX.Mobile.TorbeMex.ViewModels.Billing;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GALNONIX.Mobile.TorbeMex.Views.Billing
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BillingPage : BaseContentPage
    {
        public BillingPage()
        {
            InitializeComponent();
            this.viewModel.Navigation = Navigation;
            // Appearing fires on every return to this page, so LoadAsync can run many times, not
            // once.
            this.Appearing += async (s, e) => await viewModel.LoadAsync();
        }
    }
}

/*
 * Connects the page to its view model, passing it the page's Navigation and stackLayout, and runs
 * the view model's asynchronous load on the FirstAppearing event.
 */
using System;
using GALNONIX.Mobile.TorbeMex.Controls;
using GALNONIX.Mobile.TorbeMex.ViewModels.Spending;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GALNONIX.Mobile.TorbeMex.Views.Spending
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SpendingPage
    {
        public SpendingPage()
        {
            InitializeComponent();

            viewModel.Navigation = Navigation;
            viewModel.StackLayout = stackLayout;

            FirstAppearing += async (s, e) => await viewModel.LoadAsync();
        }
    }
}

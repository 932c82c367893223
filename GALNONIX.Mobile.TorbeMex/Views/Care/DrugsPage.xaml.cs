/*
 * Code-behind for the drugs page: it gives the view model the page's navigation, and the model's
 * data loads the first time the page appears.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using GALNONIX.Mobile.TorbeMex.Controls;
using GALNONIX.Mobile.Shared.Controls;
using GALNONIX.Mobile.TorbeMex.Services;
using GALNONIX.Mobile.TorbeMex.ViewModels;
using GALNONIX.Mobile.TorbeMex.ViewModels.Care;
using GALNONIX.Mobile.TorbeMex.Views.Care;

namespace GALNONIX.Mobile.TorbeMex.Views.Care
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DrugsPage : BaseContentPage
    {
        public DrugsPage()
        {
            InitializeComponent();

            viewModel.Navigation = Navigation;

            // Loading waits for the first appearance because a constructor cannot await.
            FirstAppearing += async (s, e) => {
                await viewModel.LoadAsync();
            };
        }
    }
}

/*
 * Builds the page from XAML and, each time it appears, awaits LoadAsync on its viewModel.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using GALNONIX.Mobile.TorbeMex.ViewModels.Login;

namespace GALNONIX.Mobile.TorbeMex.Views.Login
{
    [XamlCompilation (XamlCompilationOptions.Compile)]
    public partial class UnsupportPlanTypePage : BaseContentPage
    {
        public UnsupportPlanTypePage ()
        {
            InitializeComponent ();

            // Runs on every appearance, so navigating back to the page reloads its data.
            Appearing += async (s, e) =>
            {
                await viewModel.LoadAsync();
            };
        }
    }
}

/*
 * Page code-behind that hands its navigation to the view model and starts the view model's
 * asynchronous load on first appearance.
 */
using GALNONIX.Mobile.TorbeMex.ViewModels.Plan;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GALNONIX.Mobile.TorbeMex.Views.Plan
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyPlanPage : BaseContentPage
    {
        public MyPlanPage()
        {
            InitializeComponent();

            // Assigned in the constructor, before any appearing event, so it is already set when
            // LoadAsync runs.
            viewModel.Navigation = Navigation;

            // load data when the page first appears
            FirstAppearing += async (s, e) => await viewModel.LoadAsync();
        }
    }
}

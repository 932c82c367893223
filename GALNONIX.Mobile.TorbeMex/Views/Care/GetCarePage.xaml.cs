/*
 * Gives the page's view model its navigation and title, then loads the view model's data when the
 * base page raises FirstAppearing.
 */
using GALNONIX.Mobile.TorbeMex.ViewModels.Care;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GALNONIX.Mobile.TorbeMex.Views.Care
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GetCarePage : BaseContentPage
    {
        public GetCarePage()
        {
            InitializeComponent();

            viewModel.Navigation = Navigation;
            // Title is read after InitializeComponent, so a title set in the XAML is the one
            // copied.
            viewModel.HeaderText = Title;

            FirstAppearing += async (s, e) =>
            {
                await viewModel.LoadAsync();
            };
        }
    }
}

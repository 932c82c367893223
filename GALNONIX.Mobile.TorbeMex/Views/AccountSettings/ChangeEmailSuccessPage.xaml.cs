/*
 * Builds the page's XAML layout, then has the view model load its data whenever the page comes on
 * screen.
 */
using System;

using GALNONIX.Mobile.TorbeMex.ViewModels.AccountSettings;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GALNONIX.Mobile.TorbeMex.Views.AccountSettings
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChangeEmailSuccessPage : BaseContentPage
    {
        public ChangeEmailSuccessPage()
        {
            InitializeComponent();
            // Appearing fires on each display, so loading repeats every time the page returns to
            // view.
            this.Appearing += async (s, e) =>
            {
                await viewModel.LoadAsync();
            };
        }
    }
}

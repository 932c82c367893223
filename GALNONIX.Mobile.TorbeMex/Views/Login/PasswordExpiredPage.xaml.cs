/*
 * Initializes the page from XAML, then reloads its viewModel asynchronously whenever the page
 * appears.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using GALNONIX.Mobile.TorbeMex.ViewModels.Login;

namespace GALNONIX.Mobile.TorbeMex.Views.Login
{
    [XamlCompilation (XamlCompilationOptions.Compile)]
    public partial class PasswordExpiredPage : BaseContentPage
    {
        public PasswordExpiredPage ()
        {
            InitializeComponent();

            // Hooked here, the handler fires on every appearance, not just the first.
            Appearing += async (s, e) =>
            {
                await viewModel.LoadAsync();
            };
        }
    }
}

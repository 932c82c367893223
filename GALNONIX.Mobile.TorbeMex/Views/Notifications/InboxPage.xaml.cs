/*
 * Binds the inbox view model to this page's navigation, then loads data asynchronously on the
 * first appearance and runs the refresh command on each later one.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using GALNONIX.Mobile.TorbeMex.ViewModels.Notifications;
using GALNONIX.Mobile.Shared.Controls;

namespace GALNONIX.Mobile.TorbeMex.Views.Notifications
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InboxPage : BaseContentPage
    {
        public InboxPage()
        {
            InitializeComponent();

            // Set before either appearing handler can run, so loading and refreshing already have
            // navigation available.
            viewModel.Navigation = Navigation;

            FirstAppearing += async (s, e) =>
            {
                await viewModel.LoadAsync();
            };

            SubsequentAppearing += (s, e) =>
            {
                viewModel.RefreshCommand.Execute(null);
            };
        }
    }
}

/*
 * Passes the page's navigation to its view model, reloads the view model's data each time the page
 * appears, and clears list selections as soon as they are made.
 */
using GALNONIX.Mobile.TorbeMex.ViewModels.Notifications;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System;

namespace GALNONIX.Mobile.TorbeMex.Views.Notifications
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ActivitiesPage : BaseContentPage
    {
        public ActivitiesPage()
        {
            this.InitializeComponent();
            this.viewModel.Navigation = this.Navigation;
            // Subscribing to Appearing rather than loading once means returning to this page
            // reloads the data.
            this.Appearing += async (s, e) =>
            {
                await this.viewModel.LoadAsync();
            };
        }

        /// <summary>
        /// Resetting SelectedItem to null removes the highlight and lets the same row be selected
        /// again.
        /// </summary>
        private void NotificationsList_OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            ((ListView)sender).SelectedItem = null;
        }
    }
}

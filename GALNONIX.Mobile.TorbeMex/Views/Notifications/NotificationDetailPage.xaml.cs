/*
 * Code-behind for a page showing one notification: it passes the notification and Navigation to
 * the view model, loads data on first appearance and filters the web view's navigation.
 */
using System;
using GALNONIX.Mobile.TorbeMex.Models;
using GALNONIX.Mobile.Shared;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GALNONIX.Mobile.TorbeMex.Views.Notifications
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NotificationDetailPage : BaseContentPage
    {
        private readonly IAppConfig appConfig = DependencyService.Get<IAppConfig>();

        public NotificationDetailPage(MessageActionModel notification)
        {
            InitializeComponent();

            viewModel.Navigation = Navigation;
            viewModel.Notification = notification;

            this.FirstAppearing += async (s, e) =>
            {
                await viewModel.LoadAsync();
            };

            detailWebView.Navigating += (s, e) =>
            {
                // A URL that begins with the configured HaOrgUri plus "SwitchTo" is cancelled in
                // the web view and handed to Device.OpenUri, so the platform opens it. Any other
                // URL loads in place.
                if (e.Url.StartsWith($"{appConfig.HaOrgUri}SwitchTo"))
                {
                    e.Cancel = true;
                    Device.OpenUri(new Uri(e.Url));
                }
            };
        }
    }
}

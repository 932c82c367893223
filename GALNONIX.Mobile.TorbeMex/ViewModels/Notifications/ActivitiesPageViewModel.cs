/*
 * Loads notifications page by page from the notification service and keeps them in an observable
 * list for display. CustomLoadAsync fetches the first page and only then creates the load-more
 * command, which appends later pages through the same method. Deletions arrive through a static
 * event on MessageActionModel, and only the most recently constructed instance handles them.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using System.Threading.Tasks;
using GALNONIX.Mobile.TorbeMex.Models;
using GALNONIX.Mobile.TorbeMex.Services;
using GALNONIX.Mobile.Shared.Models;
using Xamarin.Forms;

namespace GALNONIX.Mobile.TorbeMex.ViewModels.Notifications
{
    public class ActivitiesPageViewModel : BaseNavBarViewModel
    {
        private static int pageSize = 20;
        /// <summary>
        /// Holds the last constructed instance so that the next constructor can detach its delete
        /// handler from the static event.
        /// </summary>
        private static ActivitiesPageViewModel current;

        private ObservableCollection<MessageActionModel> notifications;
        public ObservableCollection<MessageActionModel> Notifications
        {
            get { return notifications; }
            private set { SetProperty(ref notifications, value); }
        }

        private bool showLoadMoreButton;
        public bool ShowLoadMoreButton
        {
            get { return showLoadMoreButton; }
	        set { SetProperty(ref showLoadMoreButton, value); }
        }

        private string isReadIndicator;
        public string IsReadIndicator
        {
            get { return isReadIndicator; }
	        set { SetProperty(ref isReadIndicator, value); }
        }

        private bool hasNotifications;
        public bool HasNotifications
        {
            get { return hasNotifications; }
            set { SetProperty(ref hasNotifications, value); }
        }

        private readonly string accessToken = DependencyService.Get<Session>()?.AccessToken;
        private readonly INotificationService notificationService = DependencyService.Get<INotificationService>();
        private int pageNumber = 1;

        public ActivitiesPageViewModel()
        {
            HeaderText = "Notifications";
            ShowInboxIcon = true;
            // Unsubscribing the previous instance stops the static event from calling an old page
            // and from keeping it in memory.
            if (current != null)
            {
                MessageActionModel.DeleteCalled -= current.OnDeleteNotification;
            }
            current = this;
            MessageActionModel.DeleteCalled += OnDeleteNotification;
        }

        private ICommand loadMoreNotifications;
        public ICommand LoadMoreNotifications
        {
            get { return loadMoreNotifications; }
            private set { SetProperty(ref loadMoreNotifications, value); }
        }

        protected override async Task CustomLoadAsync()
        {
            await LoadNotifications();
            LoadMoreNotifications = new Command(async () => await LoadNotifications());
        }

        private async Task LoadNotifications()
        {
            // The page number advances only when items are already listed. The first call requests
            // page 1; with 20 items shown, the next call requests page 2. If the list is empty,
            // the next call retries the same page.
            if (notifications?.Any() == true)
            {
                pageNumber++;
            }

            var result = await notificationService.SearchNotifications(accessToken, pageNumber, pageSize);
            if (!Validate(result))
            {
                return;
            }

            var response = result.Model;

            if (Notifications == null)
            {
                Notifications = new ObservableCollection<MessageActionModel>();
            }

            // Each returned item is wrapped with this page's navigation and appended, so earlier
            // pages stay in place. A null list adds nothing.
            response.Notifications?.ForEach((n => Notifications.Add(new MessageActionModel(n, Navigation))));

	        HasNotifications = notifications?.Any() == true;

            // The collection object is usually the same one here, so the property change is raised
            // explicitly for bindings on the property itself.
            OnPropertyChanged(nameof(Notifications));
        }

        private void OnDeleteNotification(MessageActionModel notification)
        {
            // A null argument is ignored.
            if (notification != null)
            {
                Notifications.Remove(notification);
                HasNotifications = notifications?.Any() == true;
            }
        }
    }
}

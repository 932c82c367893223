/*
 * Wraps one notification as a bindable list item. The constructor sets the background by read
 * state and copies the description and date. It then picks the message text, icon and tap command
 * from the notification's id type and action type. A tap loads the target through the push
 * notification helper or the notification service. On success the item is recolored as read and
 * the page is pushed on Navigation; on failure the error is tracked and shown as a toast. A delete
 * calls the service and, on success, raises the static DeleteCalled event.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;

using Xamarin.Forms;

using GALNONIX.Api.Notifications.Contracts;
using GALNONIX.Mobile.Shared;
using GALNONIX.Mobile.Shared.Helpers;
using GALNONIX.Mobile.Shared.Models;
using GALNONIX.Mobile.Shared.Services;
using GALNONIX.Mobile.TorbeMex.Helpers;
using GALNONIX.Mobile.TorbeMex.Services;
using GALNONIX.Mobile.TorbeMex.Views.Notifications;

namespace GALNONIX.Mobile.TorbeMex.Models
{
    public class MessageActionModel : ObservableObject
    {
        private static Color ReadColor = Color.White;
        /// <summary>
        /// Read from application resources when the class is first used, so the VeryLightBlue key
        /// must exist by then.
        /// </summary>
        private static Color UnreadColor = (Color)Xamarin.Forms.Application.Current.Resources["VeryLightBlue"];

        /// <summary>
        /// These services are resolved through DependencyService as each instance is created.
        /// </summary>
        private readonly PushNotificationHelper pushNotificationHelper = DependencyService.Get<PushNotificationHelper>();
        private readonly Launcher launcher = DependencyService.Get<Launcher>();
        private readonly Shared.Themer themer = DependencyService.Get<Shared.Themer>();
        private readonly UserAnalytics userAnalytics = DependencyService.Get<UserAnalytics>();
        private readonly INotificationService notificationService = DependencyService.Get<INotificationService>();
        private readonly Shared.IAppConfig appConfig = DependencyService.Get<Shared.IAppConfig>();
        /// <summary>
        /// The access token is read once at construction; a later change to the session's token
        /// does not reach this item.
        /// </summary>
        private readonly string accessToken = DependencyService.Get<Session>()?.AccessToken;

        public Notification Notification { get; private set; }

        private ImageSource icon;
        public ImageSource Icon
        {
            get { return this.icon; }
            private set { this.SetProperty(ref this.icon, value); }
        }

        private string title;
        public string Title
        {
            get { return this.title; }
            private set { this.SetProperty(ref this.title, value); }
        }

        private string message;
        public string Message
        {
            get { return this.message; }
            private set { this.SetProperty(ref this.message, value); }
        }

        public DateTime ReceivedDate { get; private set; }

        private string receivedDateString;
        public string ReceivedDateString
        {
            get { return this.receivedDateString; }
            private set { this.SetProperty(ref this.receivedDateString, value); }
        }

        private Color backgroundColor;
        public Color BackgroundColor
        {
            get { return this.backgroundColor; }
            private set { this.SetProperty(ref this.backgroundColor, value); }
        }

        private ICommand onNotificationClickedProperty;
        public ICommand OnNotificationClicked
        {
            get { return this.onNotificationClickedProperty; }
            private set { this.SetProperty(ref this.onNotificationClickedProperty, value); }
        }

        /// <summary>
        /// Static, so one handler receives deletes from every item; the deleted item itself is
        /// passed as the argument.
        /// </summary>
        public static event NotificationHandler DeleteCalled;

        /// <summary>
        /// Each get returns a new command; it deletes by the wrapped notification's id and shows a
        /// toast instead of raising the event on failure.
        /// </summary>
        public virtual ICommand OnDeleteClicked
        {
            get
            {
                return new Command(async sender =>
                {
                    var model = (MessageActionModel)sender;
                    var response = await this.notificationService.DeleteNotification(this.accessToken, Notification.Id);
                    if (Error.IsError(response))
                    {
                        this.launcher.Toast(response.UserFriendlyError);
                    }
                    else
                    {
                        DeleteCalled?.Invoke(this);
                    }
                });
            }
        }

        public MessageActionModel(Notification contract, INavigation navigation)
        {
            this.Notification = contract;
            this.Navigation = navigation;
            this.BackgroundColor = contract.IsRead ? ReadColor : UnreadColor;
            this.Title = contract.Description;
            this.ReceivedDate = contract.DateAdded;
            // Today's notifications show Today; older ones show a short month-and-day text in the
            // current culture.
            this.ReceivedDateString = contract.DateAdded.Date == DateTime.Today ? "Today" : contract.DateAdded.ToString("MMM dd");
            // A preauth notification always takes the second branch, even with an alpha-code id.
            var isAuthNotification = contract.ActionType == "preauth";
            var idType = contract.Id.IdType;

            // Alpha-code, non-preauth notifications are routed by action type, key and link
            // through the push notification helper, which returns the page itself; ids of any
            // other type leave Message, Icon and OnNotificationClicked null.
            if (idType == IdType.AlphaCode && !isAuthNotification)
            {
                this.Message = contract.Message;
                this.Icon = this.pushNotificationHelper.GetImageSource(contract.ActionType);
                this.OnNotificationClicked = this.GetTapCommand(() => pushNotificationHelper.GetPageAsync(contract.ActionType, contract.ActionKey, contract.ActionLink, this.Navigation), page => page);
            }
            else if (idType == IdType.Numeric || idType == IdType.AlphaCode)
            {
                // Quoted links beginning with /SwitchTo are rewritten to start with the configured
                // HaOrgUri, so "/SwitchTo... becomes "{HaOrgUri}SwitchTo...
                this.Message = contract.Message?.Replace("\"/SwitchTo", $"\"{appConfig.HaOrgUri}SwitchTo");
                var iconFileName = isAuthNotification
                    ? "notification-authorization.png"
                    : "notification-general.png";
                this.Icon = this.themer.GetImageSource(iconFileName);
                // Fetches the notification by id and, on success, opens a detail page built from
                // this item.
                this.OnNotificationClicked = this.GetTapCommand(() => this.notificationService.GetNotification(this.accessToken, contract.Id, true), t => new NotificationDetailPage(this));
            }
        }

        /// <summary>
        /// Builds a tap command from a loader returning an Errorable and a function turning its
        /// model into a page, so both notification branches share one error and success path.
        /// </summary>
        private ICommand GetTapCommand<T>(Func<Task<Errorable<T>>> getResource, Func<T, Page> getPage)
        {
            return new Command(async () =>
            {
                var response = await getResource();
                if (Error.IsError(response))
                {
                    this.userAnalytics.Track(AnalyticsEvent.ActivityNotAvailable, ("UserFriendlyError", response.UserFriendlyError));
                    this.launcher.Toast(response.UserFriendlyError);
                }
                else
                {
                    // Only the displayed color changes here; Notification.IsRead keeps its value.
                    this.BackgroundColor = ReadColor;
                    var page = getPage(response.Model);

                    await this.Navigation.PushAsync(page);
                }
            });
        }
    }
}

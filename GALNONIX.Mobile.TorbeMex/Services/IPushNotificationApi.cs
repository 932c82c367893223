/*
 * Declares a push notification bridge: a registration call and status flag, plus settable handler
 * properties for registration success or failure, incoming notifications and token refreshes.
 */
using System.Threading.Tasks;
using GALNONIX.Api.Notifications.Contracts;
using GALNONIX.Mobile.TorbeMex.Models;

namespace GALNONIX.Mobile.TorbeMex.Services
{
    public interface IPushNotificationApi
    {
        bool IsRegisteredForPushNotifications { get; }

        void RegisterForPushNotifications();

        PushNotificationRegisterSuccessHandler OnRegistrationSuccess { get; set; }

        PushNotificationRegisterFailHandler OnRegistrationFail { get; set; }

        NotificationDataHandler OnPushNotificationReceived { get; set; }

        TokenRefreshHandler OnTokenRefreshed { get; set; }
    }

    /// <summary>
    /// The success, data and refresh handlers return Task so they can await work; the failure
    /// handler returns void.
    /// </summary>
    public delegate Task PushNotificationRegisterSuccessHandler(string token);

    public delegate void PushNotificationRegisterFailHandler(string error);

    public delegate Task NotificationDataHandler(PushNotificationModel model);

    public delegate Task TokenRefreshHandler(string token, BindingType bindingType);
}

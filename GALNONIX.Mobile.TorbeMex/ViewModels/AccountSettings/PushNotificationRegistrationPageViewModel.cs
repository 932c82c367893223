/*
 * Runs the push-notification opt-in screen. Enable starts platform registration through
 * IPushNotificationApi, whose success and failure callbacks point at this instance. Success binds
 * the device token, turns every category on, clears the stored next-prompt time and swaps the root
 * page to RedirectPage. Skip postpones the prompt by an hour, turns every category off and
 * redirects the same way. Any failing step is tracked and shown through Error.
 */
using System;
using Xamarin.Forms;
using GALNONIX.Api.Notifications.Contracts;
using GALNONIX.Mobile.Shared;
using GALNONIX.Mobile.Shared.Helpers;
using GALNONIX.Mobile.Shared.Models;
using GALNONIX.Mobile.Shared.Services;
using GALNONIX.Mobile.Shared.ViewModels;
using System.Threading.Tasks;
using System.Windows.Input;
using GALNONIX.Mobile.TorbeMex.Services;
using GALNONIX.Mobile.TorbeMex.Views;
using Binding = GALNONIX.Api.Notifications.Contracts.Binding;

namespace GALNONIX.Mobile.TorbeMex.ViewModels.AccountSettings
{
    public class PushNotificationRegistrationPageViewModel : BaseNavBarFormViewModel
    {
        private readonly INotificationService notificationService = DependencyService.Get<INotificationService>();
        private readonly IPushNotificationApi pushNotifications = DependencyService.Get<IPushNotificationApi>();
        private readonly UserAnalytics userAnalytics = DependencyService.Get<UserAnalytics>();

        private readonly string accessToken = DependencyService.Get<Session>()?.AccessToken;

        public PushNotificationRegistrationPageViewModel()
        {
            // Callbacks are wired here, before OnEnableClicked can start registration, so the
            // outcome reaches this page.
            ShowHeader = false;
            ShowFooter = false;

            pushNotifications.OnRegistrationSuccess = OnSuccess;
            pushNotifications.OnRegistrationFail = OnFail;
        }

        /// <summary>
        /// Called with the platform token once registration succeeds; error paths clear the loading
        /// flag through isError, while success replaces the root page instead.
        /// </summary>
        private async Task OnSuccess(string token)
        {
            Error = null;

            // isError always copies the response's user-friendly text into Error; only when
            // IsError holds does it track the named step, clear loading and return true so the
            // caller stops.
            Func<string, IError, bool> isError = (errorName, error) =>
            {
                Error = error.UserFriendlyError;
                if (!GALNONIX.Mobile.Shared.Models.Error.IsError(error))
                {
                    return false;
                }

                userAnalytics.Track(AnalyticsEvent.AccountSettingsPushNotificationApiRegistrationError,
                    (errorName, error.UserFriendlyError));

                IsLoading(false);
                return true;
            };

            var binding = new Binding
            {
                Address = token,
                BindingType = Device.RuntimePlatform == Device.iOS
                    ? BindingType.Apns
                    : BindingType.Firebase
            };
            var response = await notificationService.AddBindingAsync(accessToken, binding);
            if (isError("pushNotificationAddBindingAsync", response))
            {
                return;
            }

            var settings = new UserPushNotificationSettings
            {
                AskAQuestionResponse = true,
                ClaimUpdate = true,
                Eob = true,
                Letter = true,
                PlanDocument = true,
                CareGap = true,
                Marketing = true
            };
            var settingsResponse = await notificationService.SetSettings(accessToken, settings);
            if (isError("pushNotificationSetSettings", settingsResponse))
            {
                return;
            }

            // Null removes the stored prompt time once the user has opted in.
            SetNextRegistrationPromptDateTime(null);

            Application.Current.MainPage = new RedirectPage();
        }

        private void OnFail(string error)
        {
            userAnalytics.Track(AnalyticsEvent.AccountSettingsPushNotificationApiRegistrationError,
                ("error", error), ("type", "OnFail"));
            Error = error;
            IsLoading(false);
        }

        public virtual ICommand OnSkipClicked => new Command(async sender =>
        {
            IsLoading(true);

            Func<string, IError, bool> isError = (errorName, error) =>
            {
                Error = error.UserFriendlyError;
                if (!GALNONIX.Mobile.Shared.Models.Error.IsError(error))
                {
                    return false;
                }

                userAnalytics.Track(AnalyticsEvent.AccountSettingsPushNotificationApiRegistrationError,
                    (errorName, error.UserFriendlyError));

                IsLoading(false);
                return true;
            };

            // The postponement is saved before the settings call, so it persists even if that call
            // fails. Example: skipping at 14:05 local time stores 15:05.
            SetNextRegistrationPromptDateTime(DateTime.Now.AddHours(1));

            var settings = new UserPushNotificationSettings
            {
                AskAQuestionResponse = false,
                ClaimUpdate = false,
                Eob = false,
                Letter = false,
                PlanDocument = false,
                CareGap = false,
                Marketing = false
            };
            var settingsResponse = await notificationService.SetSettings(accessToken, settings);
            if (isError("pushNotificationSettings", settingsResponse))
            {
                return;
            }

            Application.Current.MainPage = new RedirectPage();

            IsLoading(false);
        });

        /// <summary>
        /// Only raises loading and starts registration; the result arrives later through OnSuccess
        /// or OnFail.
        /// </summary>
        public virtual ICommand OnEnableClicked => new Command(() =>
        {
            IsLoading(true);
            pushNotifications.RegisterForPushNotifications();
        });

        private void SetNextRegistrationPromptDateTime(DateTime? next)
        {
            // The cache is resolved through the base class's dependencyService on each call, and
            // Flush follows every write.
            var appCache = dependencyService.Get<UnsecurePersistentCache>();
            appCache.NextShowPushNotificationRegistrationDateTime = next;
            appCache.Flush();
        }
    }
}

/*
 * Loads a member's push-notification category flags into bindable properties and saves them back
 * through the notification service. On save, turning any flag on first asks the platform to
 * register for push, and settings are sent only once IsRegisteredForPushNotifications is true. The
 * registration callbacks, hooked up in the constructor, send the device token as an APNs or GCM
 * binding on success and then run SaveAsync again, so the settings go out once registration has
 * finished. The access token is read once from Session when the object is built.
 */
namespace GALNONIX.Mobile.TorbeMex.ViewModels.AccountSettings {
    using GALNONIX.Api.Notifications.Contracts;
    using GALNONIX.Mobile.TorbeMex.Services;
    using GALNONIX.Mobile.Shared.Models;
    using GALNONIX.Mobile.Shared.Services;
    using System;
    using System.Threading.Tasks;
    using Xamarin.Forms;

    public class PushNotificationSettingsPageViewModel : BaseNavBarFormViewModel {
        bool hasClaims;
        bool hasEobs;
        bool hasPlanDocuments;
        bool hasAskAQuestion;
        bool hasLetters;
        bool hasCareGap;
        bool hasMarketing;
        readonly INotificationService notificationService = DependencyService.Get<INotificationService>();
        readonly IPushNotificationApi pushNotifications = DependencyService.Get<IPushNotificationApi>();
        /// <summary>
        /// Read at construction; if no Session is registered the token is null, and a later sign-in
        /// does not update it.
        /// </summary>
        readonly string accessToken = DependencyService.Get<Session>()?.AccessToken;
        public PushNotificationSettingsPageViewModel() {
            this.ShowBackIcon = true;
            this.HeaderText = "Notifications";
            // These assignments replace any callbacks already on the shared push API, so the most
            // recently built view model receives registration results.
            this.pushNotifications.OnRegistrationSuccess = this.OnRegistrationSuccess;
            this.pushNotifications.OnRegistrationFail = this.OnRegistrationFail;
        }

        #region Properties
        public bool HasClaims {
            get {
                return this.hasClaims;
            }

            set {
                SetProperty(ref this.hasClaims, value);
            }
        }

        public bool HasEobs {
            get {
                return this.hasEobs;
            }

            set {
                SetProperty(ref this.hasEobs, value);
            }
        }

        public bool HasPlanDocuments {
            get {
                return this.hasPlanDocuments;
            }

            set {
                SetProperty(ref this.hasPlanDocuments, value);
            }
        }

        public bool HasAskAQuestion {
            get {
                return this.hasAskAQuestion;
            }

            set {
                SetProperty(ref this.hasAskAQuestion, value);
            }
        }

        public bool HasLetters {
            get {
                return this.hasLetters;
            }

            set {
                SetProperty(ref this.hasLetters, value);
            }
        }

        public bool HasCareGap {
            get {
                return this.hasCareGap;
            }

            set {
                SetProperty(ref this.hasCareGap, value);
            }
        }

        public bool HasMarketing {
            get {
                return this.hasMarketing;
            }

            set {
                SetProperty(ref this.hasMarketing, value);
            }
        }
        #endregion

        protected override async Task CustomLoadAsync() {
            var settingsData = await this.notificationService.GetSettings(accessToken);
            // On error the flags keep their default false values and only the message is shown.
            if (GALNONIX.Mobile.Shared.Models.Error.IsError(settingsData)) {
                this.Error = settingsData.UserFriendlyError;
                return;
            }

            var settings = settingsData.Model;
            this.HasClaims = settings.ClaimUpdate;
            this.HasEobs = settings.Eob;
            this.HasPlanDocuments = settings.PlanDocument;
            this.HasAskAQuestion = settings.AskAQuestionResponse;
            this.HasLetters = settings.Letter;
            this.HasCareGap = settings.CareGap;
            this.HasMarketing = settings.Marketing;
        }

        /// <summary>
        /// The sender and EventArgs parameters let this method serve as an event handler, and it is
        /// also called directly after registration succeeds.
        /// </summary>
        public async Task SaveAsync(object sender, System.EventArgs e) {
            this.IsLoading(true);

            var settings = new UserPushNotificationSettings {
                ClaimUpdate = this.HasClaims,
                Eob = this.HasEobs,
                PlanDocument = this.HasPlanDocuments,
                AskAQuestionResponse = this.HasAskAQuestion,
                Letter = this.HasLetters,
                CareGap = this.HasCareGap,
                Marketing = this.HasMarketing
            };
            
            // Registration is requested only when at least one category is on; with all flags off,
            // no registration is attempted.
            if (settings.ClaimUpdate || settings.Eob || settings.PlanDocument || settings.AskAQuestionResponse || settings.Letter || settings.CareGap || settings.Marketing) {
                if (!this.pushNotifications.IsRegisteredForPushNotifications) {
                    this.pushNotifications.RegisterForPushNotifications();
                }
            }

            // If registration has not finished by this check, nothing is sent here;
            // OnRegistrationSuccess posts the settings later by calling SaveAsync again. An
            // unregistered device with all flags off never posts its settings.
            if (this.pushNotifications.IsRegisteredForPushNotifications) {
                var result = await this.notificationService.SetSettings(accessToken, settings);

                if (GALNONIX.Mobile.Shared.Models.Error.IsError(result)) {
                    this.Error = result.UserFriendlyError;
                    this.IsLoading(false);
                    return;
                }
            }

            this.IsLoading(false);
        }

        async Task OnRegistrationSuccess(string token) {
            // clear existing error before handling new path
            Error = null;

            // The helper copies UserFriendlyError into Error before testing it, so a successful
            // result still writes its message field; only on error does it stop the loading state
            // and return true.
            Func<string, IError, bool> isError =
                (errorName, error) => {
                    Error = error.UserFriendlyError;
                    if (!GALNONIX.Mobile.Shared.Models.Error.IsError(error)) {
                        return false;
                    }

                    IsLoading(false);
                    return true;
                };

            // iOS devices bind through APNs and every other platform through GCM, and the
            // registration token becomes the binding address.
            var bindingType = (Device.RuntimePlatform == Device.iOS) ? BindingType.Apns : BindingType.Gcm;
            
            var binding = new GALNONIX.Api.Notifications.Contracts.Binding {
                Address = token,
                BindingType = bindingType
            };
            
            var result = await this.notificationService.AddBindingAsync(this.accessToken, binding);
            if (!isError("pushNotificationSettings", result)) {
                // The device now counts as registered, so this second SaveAsync call skips
                // registration and posts the settings.
                await this.SaveAsync(this, EventArgs.Empty);
            }
        }

        void OnRegistrationFail(string error) {
            // The platform's failure text is shown to the user unchanged.
            this.Error = error;
        }
    }
}

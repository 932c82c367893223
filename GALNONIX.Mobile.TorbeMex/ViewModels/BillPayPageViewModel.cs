/*
 * Backs the bill-pay page. On load it fetches customer-service information, so the call option is
 * available only when a phone number came back. The pay command requests an authorization, then
 * either shows the friendly error that BillPayHelper derives from it or opens the bill-pay address
 * built from the configured API base and the authorization number. Both paths read the access
 * token and active member number from Session, and both stop early when Validate rejects a result.
 */
using System.Threading.Tasks;
using GALNONIX.Api.Members.Contracts;
using GALNONIX.Mobile.TorbeMex.Helpers;
using GALNONIX.Mobile.TorbeMex.Services;
using GALNONIX.Mobile.TorbeMex.ViewModels;
using GALNONIX.Mobile.TorbeMex.Views;
using GALNONIX.Mobile.Shared;
using GALNONIX.Mobile.Shared.Helpers;
using GALNONIX.Mobile.Shared.Models;
using Xamarin.Forms;

namespace GALNONIX.Mobile.TorbeMex.ViewModels
{
    public class BillPayPageViewModel : BaseNavBarViewModel
    {
        private readonly Launcher launcher = DependencyService.Get<Launcher>();
        private readonly IAppConfig config = DependencyService.Get<IAppConfig>();
        private bool showError;
        private string errorMessage;
        /// <summary>
        /// Computed from the private phone and has no backing field, so CustomLoadAsync must raise
        /// its change notification by hand.
        /// </summary>
        public bool HasCustomerServicePhone => !string.IsNullOrEmpty(CustomerServicePhone);

        private string CustomerServicePhone { get; set; }

        /// <summary>
        /// The authorization request also passes the cached login email and IsSytato. An empty or
        /// null friendly message counts as success. The address is ApiUri joined directly to
        /// "members/BillPay/", so ApiUri needs a trailing slash: a base ending in "/" with
        /// authorization 123 yields ".../members/BillPay/?authorization=123".
        /// </summary>
        public Command OnPayClicked => new Command(async () =>
        {
            Session session = DependencyService.Get<Session>();
            IMemberDetailsService memberDetailsService = DependencyService.Get<IMemberDetailsService>();
            UnsecurePersistentCache unsecurePersistentCache = DependencyService.Get<UnsecurePersistentCache>();

            Errorable<RevoAuth> result = await memberDetailsService.GetRevoAuthorizationAsync(session.AccessToken, session.ActiveMemberNumber, unsecurePersistentCache.LoginEmail, this.IsSytato);

            // A rejected result returns here and leaves ShowError and ErrorMessage as they were.
            if (!this.Validate(result)) return;

            RevoAuth revoAuth = result.Model;

            string userFriendlyRevoErrorMessage = BillPayHelper.GetUserFriendlyRevoError(revoAuth);

            if (!string.IsNullOrEmpty(userFriendlyRevoErrorMessage)) {
                this.ErrorMessage = userFriendlyRevoErrorMessage;
                this.ShowError = !string.IsNullOrEmpty(userFriendlyRevoErrorMessage);
            } else {
                // Success clears any banner left by an earlier failed attempt before the browser
                // opens.
                this.ShowError = false;
                this.launcher.Browse($"{this.config.ApiUri}members/BillPay/?authorization={revoAuth.AuthorizationNumber}");
            }
        });


        public Command OnFaqTapped => new Command(() => launcher.Browse("https://www.memberplan.example/media/resources/bill-pay-FAQ.pdf"));
        /// <summary>
        /// Until CustomLoadAsync succeeds the phone is null and HasCustomerServicePhone is false.
        /// </summary>
        public Command OnCallClicked => new Command(() => launcher.Call(this.CustomerServicePhone));
        public bool ShowError {
            get => showError;
            set => SetProperty(ref showError, value);
        }

        public string ErrorMessage {
            get => errorMessage;
            set => SetProperty(ref errorMessage, value);
        }

        /// <summary>
        /// On a rejected result the phone stays null.
        /// </summary>
        protected override async Task CustomLoadAsync()
        {
            Session session = DependencyService.Get<Session>();
            IMemberDetailsService memberDetailsService = DependencyService.Get<IMemberDetailsService>();

            Errorable<CustomerServiceInformation> customerService =
                await memberDetailsService.GetCustomerServiceInformationAsync(session.AccessToken,
                    session.ActiveMemberNumber);

            if (!this.Validate(customerService)) { return; }

            this.CustomerServicePhone = customerService.Model.Phone;
            // Needed because HasCustomerServicePhone is computed, so bindings would not otherwise
            // refresh.
            this.OnPropertyChanged(nameof(HasCustomerServicePhone));

        }
    }
}

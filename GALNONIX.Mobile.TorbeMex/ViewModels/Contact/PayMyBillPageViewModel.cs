/*
 * Drives the pay-my-bill page: on load it fetches customer service details and publishes the
 * bill-pay address, phone and instructions, each with a flag the view uses to show or hide it.
 * Paying asks the member details service for a payment authorization and either shows an error
 * message or opens the bill-pay route in a browser. The launcher and app config come from the
 * injected dependency service at construction, while the session and services used on load and on
 * pay are looked up through the static DependencyService when needed.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using GALNONIX.Api.Members.Contracts;
using GALNONIX.Mobile.TorbeMex.Helpers;
using GALNONIX.Mobile.TorbeMex.Services;
using GALNONIX.Mobile.Shared;
using GALNONIX.Mobile.Shared.Helpers;
using GALNONIX.Mobile.Shared.Services;
using Xamarin.Forms;

namespace GALNONIX.Mobile.TorbeMex.ViewModels.Contact
{
    public class PayMyBillPageViewModel : BaseNavBarViewModel
    {
        private readonly Launcher launcher;
        private readonly IAppConfig config;

        private bool showError;
        private string errorMessage;

        private bool hasBillPayPhone;
        private string billPayPhone;

        private bool hasBillPayAddress;
        private string billPayAddress;

        private bool hasBillPayInstructions;
        private string billPayInstructions;

        /// <summary>
        /// The parameterless constructor wraps the real dependency service; the other accepts any
        /// IDependencyService and also hands it to the base class.
        /// </summary>
        public PayMyBillPageViewModel()
            : this(new DependencyServiceWrapper())
        {
        }

        public PayMyBillPageViewModel(IDependencyService dependencyService) : base(dependencyService)
        {
            launcher = dependencyService.Get<Launcher>();
            config = dependencyService.Get<IAppConfig>();
        }

        /// <summary>
        /// Dials whatever BillPayPhone holds at click time, which stays null until CustomLoadAsync
        /// sets it.
        /// </summary>
        public ICommand OnCallClicked => new Command(() => launcher.Call(BillPayPhone));

        public bool ShowError
        {
            get { return showError; }
            set { SetProperty(ref showError, value); }
        }

        public string ErrorMessage
        {
            get { return errorMessage; }
            set { SetProperty(ref errorMessage, value); }
        }

        public bool HasBillPayPhone
        {
            get { return hasBillPayPhone; }
            private set { SetProperty(ref hasBillPayPhone, value); }
        }

        public string BillPayPhone
        {
            get { return billPayPhone; }
            private set { SetProperty(ref billPayPhone, value); }
        }

        public bool HasBillPayAddress
        {
            get { return hasBillPayAddress; }
            private set { SetProperty(ref hasBillPayAddress, value); }
        }

        public string BillPayAddress
        {
            get { return billPayAddress; }
            private set { SetProperty(ref billPayAddress, value); }
        }

        public bool HasBillPayInstructions
        {
            get { return hasBillPayInstructions; }
            private set { SetProperty(ref hasBillPayInstructions, value); }
        }

        public string BillPayInstructions
        {
            get { return billPayInstructions; }
            private set { SetProperty(ref billPayInstructions, value); }
        }

        public Command OnPayClicked => new Command(async () =>
            {
                var session = DependencyService.Get<Session>();
                var memberDetailsService = DependencyService.Get<IMemberDetailsService>();
                var userCredentialsCache = DependencyService.Get<UnsecurePersistentCache>();

                // The request carries the access token, the active member number, the cached login
                // email and the IsSytato flag.
                var revoAuthResult = await memberDetailsService.GetRevoAuthorizationAsync(
                    session.AccessToken,
                    session.ActiveMemberNumber,
                    userCredentialsCache.LoginEmail,
                    IsSytato);

                if (!Validate(revoAuthResult))
                {
                    return;
                }

                var revoAuth = revoAuthResult.Model;

                // Case order matters: ZX103 is tested first so it keeps its own message even when
                // ErrorMessage is also filled; any other code with a non-empty ErrorMessage gets
                // the generic text; only when ErrorMessage is null or empty does the browser open.
                // For example, ErrorCode "ZX103" with ErrorMessage "denied" shows the first
                // message, and ErrorCode "" with no message opens the page.
                switch (revoAuth.ErrorCode)
                {
                    case "ZX103":
                        ErrorMessage = "Your account on our online premium bill pay tool hasn't been set up yet. It will be ready when you get your first bill. If you’ve already gotten a bill for this account, contact Customer Service at the number on the back of your ID card.";
                        ShowError = true;
                        break;

                    case var errorCode when !string.IsNullOrEmpty(revoAuth.ErrorMessage):
                        ErrorMessage = "An error occurred while trying to log in to Revo Payments.";
                        ShowError = true;
                        break;

                    default:
                        ShowError = false;
                        // The route is appended to ApiUri with no separator, so ApiUri is expected
                        // to end with a slash.
                        launcher.Browse($"{config.ApiUri}members/BillPay/?authorization={revoAuth.AuthorizationNumber}");
                        break;
                }
            });

        protected override async Task CustomLoadAsync()
        {
            var session = DependencyService.Get<Session>();
            var serviceInfoResult = await DependencyService.Get<IMemberDetailsService>()
                                                           .GetCustomerServiceInformationAsync(
                                                               session.AccessToken, session.ActiveMemberNumber);

            if (!Validate(serviceInfoResult))
            {
                return;
            }

            var customerServiceInfo = serviceInfoResult.Model;

            // The address flag tests the formatted string for null only, while phone and
            // instructions treat blank text as absent; an address that formats to an empty string
            // still counts as present.
            BillPayAddress = customerServiceInfo.BillPayAddress?.ToAddressString();
            HasBillPayAddress = BillPayAddress != null;

            BillPayPhone = customerServiceInfo.BillPayPhone;
            HasBillPayPhone = !string.IsNullOrWhiteSpace(customerServiceInfo.BillPayPhone);

            BillPayInstructions = customerServiceInfo.PaymentInstructions;
            HasBillPayInstructions = !string.IsNullOrWhiteSpace(customerServiceInfo.PaymentInstructions);
        }
    }
}

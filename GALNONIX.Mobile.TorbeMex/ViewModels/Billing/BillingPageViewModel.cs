/*
 * Loads and shows a member's billing summary and opens the online bill-pay page. The constructor
 * resolves its services and captures the session's access token, the active member number and the
 * cached login email. CustomLoadAsync fetches premium details for MemberNumber, combines them into
 * one summary and sets the bindable balance, invoice-date and due-status properties.
 * SelectedMemberChanged switches MemberNumber and reloads. OnMakeAPaymentClicked requests a
 * payment authorization and either shows an error or launches the browser.
 */
using GALNONIX.Api.Members.Contracts;
using GALNONIX.Mobile.TorbeMex.Helpers;
using GALNONIX.Mobile.TorbeMex.Models;
using GALNONIX.Mobile.TorbeMex.Services;
using GALNONIX.Mobile.TorbeMex.Views;
using GALNONIX.Mobile.Shared;
using GALNONIX.Mobile.Shared.Helpers;
using GALNONIX.Mobile.Shared.Services;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace GALNONIX.Mobile.TorbeMex.ViewModels.Billing
{
    public class BillingPageViewModel : BaseNavBarViewModel
    {
        private readonly Launcher launcher;
        private readonly Session session;
        /// <summary>
        /// The token and the active member number are read from the session once, at construction,
        /// so later changes to the session are not seen by this instance.
        /// </summary>
        private readonly string accessToken;
        private readonly string activeMemberNumber;
        private readonly string loginEmail;
        private readonly IMemberDetailsService memberDetailsService;
        private readonly IAppConfig config;
        /// <summary>
        /// Holds the member whose billing is shown; it stays empty until a member is selected or
        /// the first load falls back to the active member.
        /// </summary>
        private string memberNumber;
        private string currentBalance;
        private string invoiceDate;
        private bool showPastDue;
        private bool showDueOn;
        private string errorMessage;
        private bool showError;
        private bool showNonPayment;
        private string customerServicePhone;
        private bool hasCredit;

        public BillingPageViewModel() : this(new DependencyServiceWrapper())
        {
        }
        public BillingPageViewModel(IDependencyService dependencyService) : base(dependencyService)
        {
            launcher = dependencyService.Get<Launcher>();
            session = dependencyService.Get<Session>();
            accessToken = dependencyService.Get<Session>()?.AccessToken;
            activeMemberNumber = dependencyService.Get<Session>()?.ActiveMemberNumber;
            memberDetailsService = dependencyService.Get<IMemberDetailsService>();
            config = dependencyService.Get<IAppConfig>();
            loginEmail = dependencyService.Get<UnsecurePersistentCache>()?.LoginEmail;

            HeaderText = "Billing";
            ShowBackIcon = true;
        }

        public string MemberNumber
        {
            get { return memberNumber; }
            set { SetProperty(ref memberNumber, value); }
        }
        public string CurrentBalance
        {
            get { return currentBalance; }
            set { SetProperty(ref currentBalance, value); }
        }
        public string InvoiceDate
        {
            get { return invoiceDate; }
            set { SetProperty(ref invoiceDate, value); }
        }
        public bool ShowPastDue
        {
            get { return showPastDue; }
            set { SetProperty(ref showPastDue, value); }
        }
        public bool ShowDueOn
        {
            get { return showDueOn; }
            set { SetProperty(ref showDueOn, value); }
        }
        public string ErrorMessage
        {
            get { return errorMessage; }
            set { SetProperty(ref errorMessage, value); }
        }
        public bool ShowError
        {
            get { return showError; }
            set { SetProperty(ref showError, value); }
        }
        public bool ShowNonPayment
        {
            get { return showNonPayment; }
            set { SetProperty(ref showNonPayment, value); }
        }
        public string CustomerServicePhone
        {
            get { return customerServicePhone; }
            set { SetProperty(ref customerServicePhone, value); }
        }
        public bool HasCredit
        {
            get { return hasCredit; }
            set { SetProperty(ref hasCredit, value); }
        }
        /// <summary>
        /// Each read builds a new Command. The argument is cast to BillPayAccountModel, and its
        /// member number replaces MemberNumber before the reload. IsLoading stays true for the
        /// whole reload.
        /// </summary>
        public ICommand SelectedMemberChanged
        {
            get
            {
                return new Command(async (arg) =>
                {
                    IsLoading = true;
                    var bpam = arg as BillPayAccountModel;
                    MemberNumber = bpam.MobileMember.Number;
                    await CustomLoadAsync();
                    IsLoading = false;
                });
            }
        }
        public Command OnMakeAPaymentClicked
        {
            get
            {
                return new Command(async () =>
                {

                    // Requests a payment authorization for the member currently shown, passing the
                    // login email and IsSytato along with the token.
                    var getRevoResult = await memberDetailsService.GetRevoAuthorizationAsync(accessToken, MemberNumber, loginEmail, IsSytato);

                    if (!Validate(getRevoResult))
                    {
                        return;
                    }

                    var revoAuth = getRevoResult.Model;
                    // A non-empty friendly error ends the command with the message shown.
                    // Otherwise any earlier error is hidden before the browser opens.
                    var error = revoAuth.GetUserFriendlyRevoError();

                    if (!string.IsNullOrEmpty(error))
                    {
                        ErrorMessage = error;
                        ShowError = !string.IsNullOrEmpty(error);
                        return;
                    }
                    ShowError = false;
                    // ApiUri is placed directly before "members/BillPay/" with no separator, so it
                    // must end with a slash for the path to join correctly.
                    launcher.Browse(string.Format("{0}members/BillPay/?authorization={1}", config.ApiUri, revoAuth.AuthorizationNumber));
                });
            }
        }
        protected async override Task CustomLoadAsync()
        {
            // On the first load, no member has been selected yet, so the active member from the
            // session is used.
            if (string.IsNullOrEmpty(MemberNumber))
            {
                MemberNumber = activeMemberNumber;
            }
            var premiumTask = memberDetailsService.GetPremium(accessToken, MemberNumber);

            // WhenAll on a single task amounts to awaiting it, so the following Result read does
            // not block.
            await Task.WhenAll(premiumTask);
            var premiumResult = premiumTask.Result;
            if (!Validate(premiumResult))
            {
                return;
            }

            var bds = premiumResult.Model;
            // Sums every premium detail with the type's + operator, starting from an empty detail.
            // An empty list gives null instead, which the lines below turn into a "$0.00" balance,
            // no invoice date, not past due (so ShowDueOn is true) and no credit.
            var bd = bds.Any() ? bds.Aggregate(new PremiumBillingDetail(), (acc, item) => acc + item) : null;
            // The "c" format uses the current culture's currency symbol and decimals.
            CurrentBalance = bd?.CurrentBalance.ToString("c") ?? "$0.00";
            InvoiceDate = bd?.InvoiceDate?.ToString("d");
            ShowPastDue = bd?.PastDueMember ?? false;
            ShowDueOn = !ShowPastDue;
            HasCredit = bd?.HasCredit ?? false;


            // ShowNonPayment is reassigned only when the member is past due; otherwise it keeps
            // its previous value. The member is found in the session's AvailableMobileMembers by a
            // key equal to MemberNumber.
            if (ShowPastDue)
            {
                var member = session.AvailableMobileMembers.FirstOrDefault(m => m.Key == MemberNumber).Value;
                ShowNonPayment = member.HasNonPayment;
            }
        }
    }
}

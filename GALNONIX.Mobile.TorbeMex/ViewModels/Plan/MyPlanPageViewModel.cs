using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using GALNONIX.Api.Members.Contracts;
using GALNONIX.Api.Members.Contracts.Spending;
using GALNONIX.Mobile.TorbeMex.Helpers;
using GALNONIX.Mobile.TorbeMex.Views.Benefits;
using GALNONIX.Mobile.TorbeMex.Views.Billing;
using GALNONIX.Mobile.TorbeMex.Views.Claims;
using GALNONIX.Mobile.TorbeMex.Views.Contact;
using GALNONIX.Mobile.TorbeMex.Views.Spending;
using GALNONIX.Mobile.Shared;
using GALNONIX.Mobile.Shared.Models;

namespace GALNONIX.Mobile.TorbeMex.ViewModels.Plan
{
    // ReSharper disable once UnusedMember.Global
    public class MyPlanPageViewModel : BaseNavBarViewModel
    {
        public MyPlanPageViewModel()
        {
            // Initialize nav bar details
            HeaderText = "My Plan";
            ShowInboxIcon = true;
        }

        protected override async Task CustomLoadAsync()
        {
            var session = DependencyService.Get<Session>();

            var planInfo = session.GetDefaultPlanInfo();
            // planInfo is a nullable tuple. When it is null or the plan is blank, the title fields
            // keep their previous values and HasTitle is not set.
            if (!string.IsNullOrWhiteSpace(planInfo?.plan))
            {
                Title = planInfo.Value.plan;
                // Type "Dental" and name "Family" give "Dental - Family".
                SubTitleLine1 = planInfo.Value.type + " - " + planInfo.Value.name;
                SubTitleLine2 = "ID: " + planInfo.Value.number;

                HasTitle = true;
            }

            // This is false whenever any validation inside HasSpendingAsync fails.
            HasSpending = await HasSpendingAsync();
        }

        #region Public Properties

        public ImageSource PlanLogo
        {
            get { return planLogo; }
            set { SetProperty(ref planLogo, value); }
        }
        private ImageSource planLogo;

        public bool IsPlanLogo
        {
            // Saw strange issue with Xamarin binding when retrieving ImageSource property directly
            // Wrapping ImageSource in a bool fixed it...
            get { return isPlanLogo; }
            set { SetProperty(ref isPlanLogo, value); }
        }
        private bool isPlanLogo;

        public bool HasTitle
        {
            get { return hasTitle; }
            private set { SetProperty(ref hasTitle, value); }
        }
        private bool hasTitle;

        // user doesn't have this information initially so set string once
        // title is used in controls but we can't guarantee it's in the empty state yet.
        public string Title
        {
            get { return title; }
            private set { SetProperty(ref title, value); }
        }
        private string title;

        public string SubTitleLine1
        {
            get { return subTitleLine1; }
            private set { SetProperty(ref subTitleLine1, value); }
        }
        private string subTitleLine1;

        public string SubTitleLine2
        {
            get { return subTitleLine2; }
            private set { SetProperty(ref subTitleLine2, value); }
        }
        private string subTitleLine2;

        public bool HasSpending
        {
            get { return hasSpending; }
            private set { SetProperty(ref hasSpending, value); }
        }
        private bool hasSpending;

        public bool HasBilling
        {
            get { return hasBilling; }
            private set { SetProperty(ref hasBilling, value); }
        }
        private bool hasBilling;

        #endregion

        #region Commands

        public virtual ICommand OnPlanBenefitsClicked => new Command<object>(sender =>
        {
            Navigation.PushAsync(new BenefitsPage());
        });

        public virtual ICommand OnClaimsClicked => new Command<object>(sender =>
        {
            Navigation.PushAsync(new ClaimsSearchPage());
        });

        public virtual ICommand OnSpendingClicked => new Command<object>(sender =>
        {
            Navigation.PushAsync(new SpendingPage());
        });

        public virtual ICommand OnIdCardClicked => new Command<object>(sender =>
        {
            Navigation.PushAsync(new Views.Plan.CardPage());
        });

        public virtual ICommand OnContactUsClicked => new Command<object>(sender =>
        {
            Navigation.PushAsync(new PostLoginContactPage());
        });

        public virtual ICommand OnBillingClicked => new Command<object>(sender =>
        {
            Navigation.PushAsync(new BillingPage());
        });

        #endregion

        private async Task<bool> HasSpendingAsync()
        {
            var memberDetailsService = DependencyService.Get<Services.IMemberDetailsService>();
            var themer = DependencyService.Get<Themer>();
            var session = DependencyService.Get<Session>();

            // Get member details
            var mobileMemberErrorable = await memberDetailsService.GetMobileMemberAsync(session.AccessToken, session.ActiveMemberNumber);
            // An early return here leaves HasBilling, the theme and the logo unchanged from any
            // earlier load.
            if (!Validate(mobileMemberErrorable))
            {
                return false;
            }
            var member = mobileMemberErrorable.Model;
            // HasBilling is set before the theme and logo work, but only after member details
            // validate.
            HasBilling = member.HasOnlineBillPay;
            // Determine which theme to use
            themer.CurrentThemeType = mobileMemberErrorable.Model.GetThemeType();

            // Get Logo Image
            var logoImageSource = themer.GetImageSource("logo.png");
            // When no logo is found, only IsPlanLogo changes. PlanLogo keeps any earlier value.
            if (logoImageSource != null)
            {
                // This property should wrap the actual ImageSource
                PlanLogo = logoImageSource;
                IsPlanLogo = true;
            }
            else
            {
                IsPlanLogo = false;
            }

            // Validating has an important side effect:  It inspects the HTTP status code to verify the access token is valid.
            // If the access token is not valid, the service returns HTTP status 401 which shows the login page.
            // We inspect the result here even though we aren't using its value.  The above pages intentionally don't call
            // validate because they are used as part of the login process.

            var accessToken = session?.AccessToken;
            // One spending request per available member runs concurrently, with no period filter.
            // A single failed response makes the whole result false.
            var spendings = await Task.WhenAll(session.AvailableMobileMembers.Select(mm => memberDetailsService.GetSpendingAsync(accessToken, mm.Value.Number, null)));
            if (!Validate(spendings))
            {
                return false;
            }

            // Return true if the member has spending
            return spendings.SelectMany(s => s.Model.AvailableBenefitPeriods).ToList().Any();
        }
    }
}

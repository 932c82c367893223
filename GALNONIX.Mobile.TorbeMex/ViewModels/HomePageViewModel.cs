/*
 * Drives the home page. On load it fetches, in order, the member for the greeting, the latest
 * claim, the spending tiers and the care gaps, and any result that Validate rejects stops every
 * later step. Results go into bindable properties and into StackLayouts the page supplies, and the
 * page must assign those layouts before loading because their children are cleared and refilled.
 * When CareGapSalesforceId matches a loaded gap, that gap's view is kept so
 * TryScrollToCareGapAsync can scroll to it later. The navigation commands set Session's active
 * bottom tab and then push the matching page.
 */
using GALNONIX.Mobile.TorbeMex.Services;
using System;
using System.Collections.Generic;
using System.Windows.Input;
using GALNONIX.Api.Claims.Contracts;
using GALNONIX.Api.Members.Contracts;
using GALNONIX.Api.Members.Contracts.Spending;
using GALNONIX.Mobile.TorbeMex.Helpers;
using GALNONIX.Mobile.TorbeMex.ViewModels.Spending;
using GALNONIX.Mobile.TorbeMex.Views.Care;
using GALNONIX.Mobile.TorbeMex.Views.Claims;
using GALNONIX.Mobile.TorbeMex.Views.Notifications;
using GALNONIX.Mobile.TorbeMex.Views.Plan;
using GALNONIX.Mobile.TorbeMex.Views.Spending;
using GALNONIX.Mobile.Shared.Services;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using GALNONIX.Mobile.Shared;
using GALNONIX.Mobile.Shared.Helpers;
using GALNONIX.Mobile.Shared.Models;
using Xamarin.Forms;

namespace GALNONIX.Mobile.TorbeMex.ViewModels
{
    public class HomePageViewModel : BaseNavBarViewModel
    {
        /// <summary>
        /// Token and member number are copied once in the constructor, so a later change to the
        /// session is not seen by this instance.
        /// </summary>
        private readonly string accessToken;
        private readonly string activeMemberNumber;
        private readonly IMemberDetailsService memberDetailsService;
        private readonly IClaimService claimService;
        private readonly Themer themer;
        private CareGapView highlightedCareGapView;
        private string salutation;
        private bool showClaims, hasSpending, hasCareGaps;
        private string claimProviderName, claimServiceDate, claimHaPaid, claimYourResponsibility, careGapSalesforceId;
        /// <summary>
        /// Reused across loads: CustomLoadAsync overwrites its member, date and subscriber fields
        /// each time, and only the first returned claim is shown.
        /// </summary>
        private readonly ClaimSearchRequest claimSearchCriteria = new ClaimSearchRequest{SortInformation = new SortInformation<ClaimSearchSort>(1,1, ClaimSearchSort.ServiceDate,false)};

        public HomePageViewModel() : this(new DependencyServiceWrapper()) {}

        /// <summary>
        /// The null-conditional reads leave the token and member number null when no Session is
        /// registered, instead of throwing here.
        /// </summary>
        public HomePageViewModel(IDependencyService dependencyService) : base(dependencyService)
        { 
            accessToken = this.dependencyService.Get<Session>()?.AccessToken;
            activeMemberNumber = this.dependencyService.Get<Session>()?.ActiveMemberNumber;
            memberDetailsService = this.dependencyService.Get<IMemberDetailsService>();
            claimService = this.dependencyService.Get<IClaimService>();
            themer = this.dependencyService.Get<Themer>();

            // The header shows an image, which CustomLoadAsync sets, rather than text, and the
            // inbox icon is visible.
            this.IsHeaderText = false;
            this.IsHeaderImage = true;
            this.ShowInboxIcon = true;
        }

        public string Salutation
        {
            get => salutation;
            set => SetProperty(ref salutation, value);
        }

        public virtual ICommand OnPlanClicked => new Command<object>((sender) =>
        {
            dependencyService.Get<Session>().ActiveBottomNav = BottomNavType.Plan;
            Navigation.PushAsync(new MyPlanPage());
        });

        public virtual ICommand OnGetCareClicked => new Command<object>((sender) =>
        {
            dependencyService.Get<Session>().ActiveBottomNav = BottomNavType.Care;
            Navigation.PushAsync(new GetCarePage());
        });

        public virtual ICommand OnActivityClicked => new Command<object>((sender) =>
        {
            dependencyService.Get<Session>().ActiveBottomNav = BottomNavType.Activity;
            Navigation.PushAsync(new ActivitiesPage());
        });

        /// <summary>
        /// Marks the Activity tab as active, the same as OnActivityClicked, before opening the
        /// inbox.
        /// </summary>
        public virtual ICommand OnInboxClicked => new Command<object>((sender) =>
        {
            dependencyService.Get<Session>().ActiveBottomNav = BottomNavType.Activity;
            Navigation.PushAsync(new InboxPage());
        });

        public virtual ICommand OnViewClaims => new Command<object>((sender) =>
        {
            dependencyService.Get<Session>().ActiveBottomNav = BottomNavType.Plan;
            Navigation.PushAsync(new ClaimsSearchPage());
        });

        public virtual ICommand OnViewSpending => new Command<object>((sender) =>
        {
            dependencyService.Get<Session>().ActiveBottomNav = BottomNavType.Plan;
            Navigation.PushAsync(new SpendingPage());
        });

        public bool ShowClaims
        {
            get => showClaims;
            set => SetProperty(ref showClaims, value);
        }

        public string ClaimProviderName
        {
            get => claimProviderName;
            set => SetProperty(ref claimProviderName, value);
        }

        public string ClaimServiceDate
        {
            get => claimServiceDate;
            set => SetProperty(ref claimServiceDate, value);
        }

        public string ClaimHaPaid
        {
            get => claimHaPaid;
            set => SetProperty(ref claimHaPaid, value);
        }

        public string ClaimYourResponsibility
        {
            get => claimYourResponsibility;
            set => SetProperty(ref claimYourResponsibility, value);
        }

        public bool HasSpending
        {
            get => hasSpending;
            set => SetProperty(ref hasSpending, value);
        }

        public bool HasCareGaps
        {
            get => hasCareGaps;
            set => SetProperty(ref hasCareGaps, value);
        }

        public string CareGapSalesforceId
        {
            get => careGapSalesforceId;
            set => SetProperty(ref careGapSalesforceId, value);
        }

        /// <summary>
        /// Set by the page. CustomLoadAsync uses the two layouts without null checks whenever tiers
        /// or care gaps exist, and TryScrollToCareGapAsync uses ScrollView the same way.
        /// </summary>
        public StackLayout SpendingStackLayout{ get; set; }
        public StackLayout CareGapStackLayout { get; set; }
        public ScrollView ScrollView { get; set; }

        /// <summary>
        /// Returns false when the last load found no highlighted gap. Otherwise it waits one
        /// second, then animates the highlighted view to the top of ScrollView.
        /// </summary>
        public virtual async Task<bool> TryScrollToCareGapAsync()
        {
            if (highlightedCareGapView == null) { return false; }

            await Task.Delay(1000);
            await ScrollView.ScrollToAsync(highlightedCareGapView, ScrollToPosition.Start, true);
            return true;
        }
        
        protected override async Task CustomLoadAsync()
        {
            this.HeaderImage = this.themer.GetImageSource("loginLogo.png");

            Errorable<MobileMember> memberResult = await this.memberDetailsService.GetMobileMemberAsync(this.accessToken,this.activeMemberNumber);

            if(!this.Validate(memberResult)){ return; }

            MobileMember member = memberResult.Model;
            this.Salutation = $"Hi, {member.FirstName}";

            // Searches only the active member's own claims (AllFamilyMembers is false), from three
            // years before the current local time up to now.
            this.claimSearchCriteria.MemberNumber = this.activeMemberNumber;
            this.claimSearchCriteria.UserMemberNumber = this.activeMemberNumber;
            this.claimSearchCriteria.DateFrom = DateTime.Now.AddYears(-3);
            this.claimSearchCriteria.DateTo = DateTime.Now;
            this.claimSearchCriteria.SubscriberNumber = member.SubscriberNumber;
            this.claimSearchCriteria.AllFamilyMembers = false;

            Task<Errorable<ClaimResponse>> claimResponse = this.claimService.Search(this.accessToken, this.claimSearchCriteria);

            await Task.WhenAll(claimResponse);

            Errorable<ClaimResponse> claimsResult = claimResponse.Result;


            if(!this.Validate(claimsResult)){ return; }

            // Claims may be null. ShowClaims is only ever set to true here, so a load that finds
            // no claim keeps whatever value ShowClaims already had.
            ClaimHeader claimResult = claimsResult.Model.Claims?.FirstOrDefault();

            if(claimResult != null)
            {
                this.ShowClaims = true;
                this.ClaimProviderName = claimResult.ServicingProvider?.Name;
                this.ClaimServiceDate = claimResult.ServiceDate.ToString("d");
                // When Totals is null, both amounts become null strings. Amounts use the current
                // culture's currency format, so 12.5 shows as "$12.50" under en-US.
                this.ClaimHaPaid = claimResult.Totals?.Net.ToString("C");
                this.ClaimYourResponsibility = claimResult.Totals?.MemberResponsibility.ToString("C");
            }

            Errorable<GetSpendingResponse> spendingResult = await this.memberDetailsService.GetSpendingAsync(this.accessToken, this.activeMemberNumber, null);
            if(!this.Validate(spendingResult)){ return; }

            // FilterToMember narrows the response to the active member. A null response, or
            // missing or empty Tiers, leaves HasSpending false.
            GetSpendingResponse spending = spendingResult.Model.FilterToMember(this.activeMemberNumber);
            this.HasSpending = spending?.Tiers != null && spending.Tiers.Any();
            
            // Old tier views are cleared first so repeated loads do not duplicate them, and
            // IsTripleTierHmo is evaluated once for each tier added.
            if(this.hasSpending)
            {
                this.SpendingStackLayout.Children.Clear();
                spending.Tiers.ForEach(t => SpendingStackLayout.Children.Add(new TierView(t, spending.IsTripleTierHmo(),true)));
            }

            // When no highlight id is set, GetCareGaps is called with true; when an id is set, it
            // is called with false.
            bool noHighlightedCareGap = string.IsNullOrWhiteSpace(this.CareGapSalesforceId);

            Errorable<List<CareGap>> careGapsResult = await this.memberDetailsService.GetCareGaps(accessToken, activeMemberNumber, noHighlightedCareGap);

            if(!this.Validate(careGapsResult)){ return; }

            // A null list and null entries are dropped, so a missing model becomes an empty list
            // and HasCareGaps is false.
            List<CareGap> careGaps = (careGapsResult.Model?.Where(g=> g!=null)?.ToList() ?? new List<CareGap>());

            this.HasCareGaps = careGaps.Any();
            // Reset before the rebuild so a view from an earlier load is never the scroll target.
            this.highlightedCareGapView = null;

            if (this.hasCareGaps)
            {
                this.CareGapStackLayout.Children.Clear();
                careGaps.ForEach(g =>
                {
                    // Ids are compared exactly. If several gaps match, the last one added becomes
                    // the highlighted view.
                    bool isHighlightedCareGap = g.Id == this.CareGapSalesforceId;
                    CareGapView careGapView = new CareGapView(g, member);


                    if (isHighlightedCareGap)
                    {
                        this.highlightedCareGapView = careGapView;
                    }
                    this.CareGapStackLayout.Children.Add(careGapView);
                });
            }
        }
    }
}

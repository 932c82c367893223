/*
 * Lists claims for the active member's household one page at a time, filtered by member and by
 * calendar-year range. A single ClaimSearchRequest field carries the sort, page number and filters
 * between calls. SearchClaims refreshes that field from the current selections and the session
 * before each query. The first load builds four year ranges (the current year and the three before
 * it), selects the current one and searches. After that, the member filter, date filter and Load
 * More commands adjust the page number and search again. Page one replaces Claims, later pages
 * append to it, and a failed later page rolls the page number back.
 */
using GALNONIX.Api.Claims.Contracts;
using GALNONIX.Api.Members.Contracts;
using GALNONIX.Mobile.TorbeMex.Models;
using GALNONIX.Mobile.TorbeMex.Services;
using GALNONIX.Mobile.TorbeMex.Views.Claims;
using GALNONIX.Mobile.Shared.Helpers;
using GALNONIX.Mobile.Shared.Services;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace GALNONIX.Mobile.TorbeMex.ViewModels.Claims
{
    public class ClaimsSearchPageViewModel : BaseNavBarViewModel
    {
        readonly string accessToken;
        readonly string activeMemberNumber;
        readonly IClaimService claimService;
        readonly Session session;
        readonly Launcher launcher;

        /// <summary>
        /// Page size 20, starting at page 1, sorted by submitted date. This one instance is changed
        /// by every search, so the page number and filters persist between commands.
        /// </summary>
        readonly ClaimSearchRequest criteria = new ClaimSearchRequest()
        {
            SortInformation = new SortInformation<ClaimSearchSort>(20, 1, ClaimSearchSort.SubmittedDate, false)
        };
      
        ObservableCollection<ClaimHeaderModel> claims;
        ClaimMemberModel selectedMember;
        bool showMemberFilterList;

        DateRangeModel selectedDateRange;
        ObservableCollection<DateRangeModel> dateRangeFilterList;
        bool showLoadMoreButton;
        bool showNoResultsMessage;
        bool showViewPriorSytatoClaims;

        public ClaimsSearchPageViewModel() : this(new DependencyServiceWrapper()) { }

        public ClaimsSearchPageViewModel(IDependencyService dependencyService) : base(dependencyService)
        {
            this.accessToken = dependencyService.Get<Session>()?.AccessToken;
            this.activeMemberNumber = dependencyService.Get<Session>()?.ActiveMemberNumber;
            this.claimService = dependencyService.Get<IClaimService>();
            this.session = dependencyService.Get<Session>();
            this.launcher = this.dependencyService.Get<Launcher>();
            // Navigation is resolved here so that every ClaimHeaderModel built from search results
            // receives it.
            Navigation = dependencyService.Get<INavigation>();
            ShowBackIcon = true;
            HeaderText = "Claims";
        }

        public ObservableCollection<ClaimHeaderModel> Claims
        {
            get => claims;
            private set => SetProperty(ref claims, value);
        }

        public ClaimMemberModel SelectedMember
        {
            get => selectedMember;
            set => SetProperty(ref selectedMember, value);
        }

        public bool ShowMemberFilterList
        {
            get => showMemberFilterList;
            set => SetProperty(ref showMemberFilterList, value);
        }

        public DateRangeModel SelectedDateRange
        {
            get => selectedDateRange;
            set => SetProperty(ref selectedDateRange, value);
        }

        public ObservableCollection<DateRangeModel> DateRangeFilterList
        {
            get => dateRangeFilterList;
            set => SetProperty(ref dateRangeFilterList, value);
        }

        public bool ShowLoadMoreButton
        {
            get => showLoadMoreButton;
            set => SetProperty(ref showLoadMoreButton, value);
        }

        public bool ShowNoResultsMessage
        {
            get => showNoResultsMessage;
            set => SetProperty(ref showNoResultsMessage, value);
        }

        public bool ShowViewPriorSytatoClaims
        {
            get => showViewPriorSytatoClaims;
            set => SetProperty(ref showViewPriorSytatoClaims, value);
        }

        public virtual ICommand OnMemberFilterChanged
        {
            get
            {
                return new Command<object>(async sender =>
                {
                    var newSelectedMember = sender as ClaimMemberModel;
                    // Selecting the member who is already selected does nothing. A disabled member
                    // still becomes the selection, but no search runs, so the list keeps its
                    // previous results.
                    if (newSelectedMember.Number != SelectedMember?.Number)
                    {
                        SelectedMember = newSelectedMember;
                        if (SelectedMember.Disabled)
                        {
                            return;
                        }

                        // A filter change restarts at page 1, so SearchClaims replaces the list
                        // rather than appending to it.
                        criteria.SortInformation.PageNumber = 1;
                        await SearchClaims();
                    }
                });
            }
        }

        public virtual ICommand OnDateRangeFilterChanged
        {
            get
            {
                return new Command<object>(async sender =>
                {
                    var newSelectedDateRange = sender as DateRangeModel;
                    // Compares the DateRange values, so reselecting the current range does
                    // nothing.
                    if (newSelectedDateRange?.DateRange != this.SelectedDateRange.DateRange)
                    {
                        SelectedDateRange = newSelectedDateRange;
                        criteria.SortInformation.PageNumber = 1;
                        await SearchClaims();
                    }
                });
            }
        }

        public virtual ICommand OnLoadMoreClicked
        {
            get
            {
                return new Command<object>(async sender =>
                {
                    // Advances the shared page. SearchClaims then appends the results, or steps
                    // the page back if the call fails.
                    criteria.SortInformation.PageNumber = criteria.SortInformation.PageNumber + 1;
                    await SearchClaims();
                });
            }
        }

        /// <summary>
        /// Opens a fixed external address through the launcher; nothing from the view model goes
        /// into it.
        /// </summary>
        public virtual ICommand ViewPriorSytatoClaims
        {
            get
            {
                return new Command(() =>
                {
                    launcher.Browse("https://secure.healthx.com/v3app/publicservice/loginv1/login.aspx?bc=YOUR_BC_ID&serviceid=YOUR_SERVICE_ID");
                });
            }
        }
       
        protected override async Task CustomLoadAsync()
        {
            // A selected range means the first load already ran. Coming back to the page keeps the
            // filters and list instead of rebuilding them.
            if (SelectedDateRange != null)
            {
                return;
            }

            DateRangeFilterList = new ObservableCollection<DateRangeModel>();
            criteria.UserMemberNumber = activeMemberNumber;

            // Offsets 0 to 3 give the current calendar year and the three before it, newest first,
            // so index 0 is the current year.
            Enumerable.Range(0, 4).ForEach(offSet =>
            {
                DateRangeFilterList.Add(new DateRangeModel
                {
                    DateFrom = GetYearStartDate(-1 * offSet),
                    DateTo = GetYearLastDate(-1 * offSet)
                });
            });

            SelectedDateRange = DateRangeFilterList[0];
            await SearchClaims();
        }

        /// <summary>
        /// Shifts now by the offset in years and returns January 1 of that year. For example, an
        /// offset of -1 gives the first day of last year.
        /// </summary>
        private static DateTime GetYearStartDate(int yearOffset)
        {
            var now = DateTime.Now;
            now = now.AddYears(yearOffset);
            return new DateTime(now.Year, 1, 1);
        }

        /// <summary>
        /// Matches GetYearStartDate but returns December 31, so each range spans a whole calendar
        /// year.
        /// </summary>
        private static DateTime GetYearLastDate(int yearOffset)
        {
            var now = DateTime.Now;
            now = now.AddYears(yearOffset);
            return new DateTime(now.Year, 12, 31);
        }

        private async Task SearchClaims()
        {
            // With no member filter chosen, the search runs for the active member.
            criteria.MemberNumber = SelectedMember?.Number ?? activeMemberNumber;
            criteria.DateFrom = SelectedDateRange.DateFrom;
            criteria.DateTo = SelectedDateRange.DateTo;
            // Finds the active member by dictionary key to supply the subscriber number, so the
            // query stays within that subscriber.
            var activeMobileMember = session.AvailableMobileMembers.Where(m => m.Key == activeMemberNumber).FirstOrDefault().Value;
            criteria.SubscriberNumber = activeMobileMember.SubscriberNumber;

            var getClaims = claimService.Search(accessToken, criteria);
            // WhenAll on a single task just awaits it, so Result is already complete when it is
            // read and does not block.
            await Task.WhenAll(getClaims);
            var searchClaimsResponse = getClaims.Result;

            if (!Validate(searchClaimsResponse))
            {
                // A failure past page one only undoes the page number, leaving the loaded claims
                // and Load More button as they were. A failure on page one clears the list and
                // hides the button.
                if (criteria.SortInformation.PageNumber > 1)
                {
                    criteria.SortInformation.PageNumber = criteria.SortInformation.PageNumber - 1;
                    return;
                }

                ShowLoadMoreButton = false;
                this.Claims = null;
                return;
            }

            var sourceClaims = searchClaimsResponse.Model.Claims;
            // Counts the pages after the first, and Load More shows while the current page is at
            // most that count. For 45 records, 45/20 = 2.25 floors to 2: pages 1 and 2 show the
            // button and page 3 does not. For 40 records, 2.0 is exact, so it drops to 1 and page
            // 2 hides the button. For 0 records the count is -1, so the button stays hidden.
            var numberOfPages = (decimal)searchClaimsResponse.Model.NumberOfRecords / criteria.SortInformation.PageSize;
            var totalNumberOfPages = decimal.Floor(numberOfPages);
            if (numberOfPages % 1 == 0)
            {
                totalNumberOfPages = totalNumberOfPages - 1;
            }

            ShowLoadMoreButton = criteria.SortInformation.PageNumber <= totalNumberOfPages;

            // Later pages add to the existing collection. Page one builds a new collection, which
            // also resets the list after a filter change.
            if (criteria.SortInformation.PageNumber > 1)
            {
                (sourceClaims?.Select(c => new ClaimHeaderModel(c, Navigation)))
                    .ForEach(m => this.Claims.Add(m));
            }
            else
            {
                this.Claims = new ObservableCollection<ClaimHeaderModel>(sourceClaims?.Select(c => new ClaimHeaderModel(c, Navigation)));
            }

            ShowNoResultsMessage = !this.Claims.Any();

            // The flag is cleared on each search. For IsSytato, a range starting before 2021 hides
            // the no-results text and offers the prior claims link instead, whatever the search
            // returned.
            ShowViewPriorSytatoClaims = false;
            if (this.IsSytato)
            {
                if (criteria.DateFrom.Year < 2021)
                {
                    ShowNoResultsMessage = false;
                    ShowViewPriorSytatoClaims = true;
                }
            }
        }
    }
}

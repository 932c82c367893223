/*
 * Runs a paged provider search from SearchRequest and fills Options with one SearchResultViewModel
 * per returned provider. CustomLoadAsync loads the first page and builds the filter page once;
 * LoadMoreCommand fetches later pages until a short page or a failure stops it; finishing the
 * filter page rewrites the request, resets paging and searches again. TryGetResultsAsync is the
 * single fetch path: it caches the member and criteria options after their first successful load
 * and fetches languages on every call. The isNavigating flag keeps the new search and filter
 * commands from starting a second navigation while one is in progress.
 */
using GALNONIX.Api.Providers.Contracts;
using GALNONIX.Mobile.Shared.Helpers;
using GALNONIX.Mobile.Shared.Services;
using GALNONIX.Mobile.TorbeMex.Helpers;
using GALNONIX.Mobile.TorbeMex.Models;
using GALNONIX.Mobile.TorbeMex.Services;
using GALNONIX.Mobile.TorbeMex.ViewModels.Care;
using GALNONIX.Mobile.TorbeMex.Views.Care;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace GALNONIX.Mobile.TorbeMex.ViewModels.Care
{
    public class SearchResultsPageViewModel : BaseNavBarViewModel
    {
        /// <summary>
        /// Page index at which the result count text is written and paging restarts after
        /// filtering.
        /// </summary>
        private const int FirstPageNumber = 0;

        /// <summary>
        /// Set while a navigation command awaits, so repeated taps return early instead of pushing
        /// twice.
        /// </summary>
        private bool isNavigating;
        /// <summary>
        /// Starts true so the first load-more request runs; later set by each successful page and
        /// cleared when a fetch fails.
        /// </summary>
        private bool canLoadMore = true;
        /// <summary>
        /// Zero-based index of the next page to fetch; TryGetResultsAsync advances it after adding
        /// results.
        /// </summary>
        private int pageNumber;
        private FilterPage filterPage;
        /// <summary>
        /// Loaded once and reused for every page, so later pages build rows from the same
        /// directory, group, plan and entity.
        /// </summary>
        private Api.Members.Contracts.MobileMember member;
        private CriteriaOptions criteriaOptions;
        private ObservableCollection<SearchResultViewModel> options = new ObservableCollection<SearchResultViewModel>();
        private string resultCountText;
        private ICommand loadMoreCommand;
        private bool isRefreshing;
        private bool hasFilterCommand = false;
        private object filterCommandColumnDefinition;

        public SearchResultsPageViewModel() : this(new DependencyServiceWrapper())
        {
            // Intentionally left blank
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SearchResultsPageViewModel" /> class.
        /// </summary>
        public SearchResultsPageViewModel(IDependencyService dependencyService) : base(dependencyService)
        {
            ShowBackIcon = true;
            HeaderText = "Results";
            // On iOS the refresh indicator is left off during load more, while other platforms
            // show it until the fetch returns.
            var isIos = this.dependencyService.Get<IDeviceInfo>().GetOperatingSystemType() == "iOS";
            LoadMoreCommand = new Command(async () =>
            {
                // Stops further fetches once paging has ended or a fetch failed.
                if (!canLoadMore) return;
                IsRefreshing = !isIos;
                var result = await TryGetResultsAsync();
                // A failed fetch ends paging; an empty page returns success and leaves canLoadMore
                // as it was.
                if (!result.success)
                {
                    canLoadMore = false;
                }
                IsRefreshing = false;
            });
        }

        public SearchRequestV2 SearchRequest { get; set; }

        public PcpChangeModel PcpChange { get; set; }

        public ObservableCollection<SearchResultViewModel> Options
        {
            get => options;
            private set => SetProperty(ref options, value);
        }

        /// <summary>
        /// False when no request is set, so a missing request is treated as a doctor search.
        /// </summary>
        public bool IsFacilitySearch => (SearchRequest?.IsFacility).GetValueOrDefault();

        public string ResultCountText
        {
            get => resultCountText;
            set => SetProperty(ref resultCountText, value);
        }

        public ICommand LoadMoreCommand
        {
            get => loadMoreCommand;
            private set => SetProperty(ref loadMoreCommand, value);
        }

        public bool IsRefreshing
        {
            get => isRefreshing;
            set => SetProperty(ref isRefreshing, value);
        }

        public ICommand NewSearchCommand => new Command(async () =>
        {
            if (isNavigating) return;
            isNavigating = true;

             /* If the page was loaded directly from clicking the search details link, remove previous page */
             /* else we just pop the current page off.                                                      */
            var pagesInStack = Navigation.NavigationStack.Count;
            // Needs more than two pages because the page below the current one is checked; only
            // DoctorsPage or HospitalsPage count.
            var isDirectFromDetails = pagesInStack > 2 && 
                                      new List<Type>() { typeof(DoctorsPage), typeof(HospitalsPage) }
                                      .Contains(Navigation.NavigationStack[pagesInStack - 2].GetType());
            Page page;
            if (!IsFacilitySearch)
            {
                page = new DoctorsPage(null);
            }
            else
            {
                page = new HospitalsPage();
            }

            // Passes 2 when the search page sits directly below, otherwise 1, then pushes a fresh
            // search page of the matching kind.
            await Navigation.PopAndPushAsync(
                isDirectFromDetails ? 2 : 1,
                page);

            isNavigating = false;
        });

        public bool HasFilterCommand
        {
            get => hasFilterCommand;
            set => SetProperty(ref hasFilterCommand, value);
        }

        public object FilterCommandColumnDefinition
        {
            get => filterCommandColumnDefinition;
            set => SetProperty(ref filterCommandColumnDefinition, value);
        }

        public ICommand FilterCommand => new Command(async () =>
        {
            if (isNavigating) return;
            isNavigating = true;
            // Shows the filter page built in CustomLoadAsync; before that first load it is still
            // null.
            await Navigation.PushModalAsync(filterPage);
            isNavigating = false;
        });

        protected override async System.Threading.Tasks.Task CustomLoadAsync()
        {
            var (success, connected, showTierOneOption, languages) = await TryGetResultsAsync();

            // Doctor searches always get the filter button; facility searches get it only when the
            // search returned coordinates or the criteria enable the tier-one option.
            HasFilterCommand = !IsFacilitySearch || connected || showTierOneOption;
            // Collapses the button's grid column to zero width when there is nothing to filter.
            FilterCommandColumnDefinition = HasFilterCommand ? "*".GetGridLength() : "0".GetGridLength();

            // Built only on the first load, so its options reflect the first results, and the
            // Finished handler is attached once.
            if (filterPage == null)
            {
                filterPage = new FilterPage(IsFacilitySearch, connected, showTierOneOption, languages);
                filterPage.Finished += async (s, f) => await FilterPageFinishedAsync(s, f);
            }
        }

        private async System.Threading.Tasks.Task FilterPageFinishedAsync(object sender, FilterPageViewModel filter)
        {
            // A null filter result, such as a dismissed page, leaves the current results
            // untouched.
            if (filter == null || SearchRequest == null) return;

            IsLoading = true;

            if (IsFacilitySearch)
            {
                // Facility searches clear every doctor-only criterion so values left from an
                // earlier filter are not sent.
                SearchRequest.IsAcceptingNewPatients = null;
                SearchRequest.Gender = null;
                SearchRequest.Language = null;
                SearchRequest.HospitalAffiliation = null;
                SearchRequest.MedicalGroupAffiliation = null;
            }
            else
            {
                // An unchecked box becomes null, meaning no restriction, rather than asking only
                // for providers not accepting patients.
                SearchRequest.IsAcceptingNewPatients = !filter.IsAcceptingNewPatients ? (bool?)null : true;
                SearchRequest.Gender = filter.Gender.ToGender();
                SearchRequest.Language = filter.Language.ToLanguage();
                SearchRequest.HospitalAffiliation = filter.HospitalAffiliation;
                SearchRequest.MedicalGroupAffiliation = filter.MedicalGroupAffiliation;
            }

            SearchRequest.ParticipationType = filter.IsTierOneOnly ? ParticipationType.Tier1Physician : ParticipationType.All;
            SearchRequest.MaxDistance = filter.Distance.ToDistance();
            // Restarting at page zero and clearing the list makes the next fetch write a fresh
            // count and replace, not append, the rows.
            pageNumber = FirstPageNumber;
            ResultCountText = string.Empty;
            Options.Clear();

            await TryGetResultsAsync();

            IsLoading = false;
        }

        /// <summary>
        /// Returns success false only when there is no request or the search itself fails; later
        /// failures return true with no rows added. connected is true when the search returned
        /// coordinates, which the filter page uses to decide its options.
        /// </summary>
        private async System.Threading.Tasks.Task<(bool success, bool connected, bool showTierOneOption, List<string> languages)> TryGetResultsAsync()
        {
            if (SearchRequest == null)
            {
                Validate(new Mobile.Shared.Models.Errorable<SearchRequest>(null)
                { UserFriendlyError = "No search criteria was found; please try again." });
                return (false, false, false, new List<string>());
            }

            var firstPage = pageNumber == FirstPageNumber;
            // Skip is the number of earlier records; with pageNumber 2 it becomes 2 × Take.
            SearchRequest.Skip = pageNumber * SearchRequestV2.Take;

            var session = dependencyService.Get<Session>();
            var searchService = dependencyService.Get<IProviderSearchService>();
            var searchResult = await searchService.SearchV2Async(session.AccessToken, SearchRequest);
            if (!Validate(searchResult))
            {
                return (false, false, false, new List<string>());
            }

            if (firstPage)
            {
                var resultCount = searchResult.Model?.Providers?.TotalRecords ?? 0;
                // Written only for the first page: 1 gives "1 Result", 0 or 5 give "0 Results" or
                // "5 Results".
                ResultCountText = resultCount == 1
                    ? string.Format("{0} Result", resultCount)
                    : string.Format("{0} Results", resultCount);
            }

            var hasSearchCoords = searchResult.Model?.SearchCoordinates != null;
            var providerCount = searchResult.Model?.Providers?.Records?.Count() ?? 0;
            var hasProviders = providerCount > 0;

            // An empty page returns before pageNumber advances, so a later load more asks for the
            // same page again.
            if (!hasProviders)
            {
                return (true, hasSearchCoords, false, new List<string>());
            }

            if (member == null)
            {
                var memberResult = await dependencyService.Get<IMemberDetailsService>().GetMobileMemberAsync(
                    session.AccessToken,
                    session.ActiveMemberNumber);
                if (!Validate(memberResult))
                {
                    return (true, hasSearchCoords, false, new List<string>());
                }

                member = memberResult.Model;
            }

            // Criteria options depend only on the cached member, so one successful load serves
            // every later page.
            if (criteriaOptions == null)
            {
                var criteriaParameters = new GetCriteriaParameters(
                       member.Directory.Id,
                       member.Group.Id,
                       member.Subgroup,
                       member.Plan.Id,
                       member.Plan.Type,
                       member.Entity,
                       member.IsOutOfArea);
                var criteriaResult = await searchService.GetCriteriaOptionsAsync(session.AccessToken, criteriaParameters);
                if (!Validate(criteriaResult))
                {
                    return (true, hasSearchCoords, false, new List<string>());
                }

                criteriaOptions = criteriaResult.Model;
            }

            var languageResult = await searchService.GetLanguages(session.AccessToken);
            if (!Validate(languageResult))
            {
                // If the language list fails, the method returns before adding any rows from this
                // page.
                return (true, hasSearchCoords, criteriaOptions.ShowTierOneOption, new List<string>());
            }

            var languages = new List<string>()
            {
                "Any",
            };
            // Union keeps "Any" first and drops duplicates, so a service value "Any" appears once,
            // followed by the sorted names.
            languages = languages.Union(languageResult.Model.OrderBy(l => l)).ToList();

            foreach (var p in searchResult.Model.Providers)
            {
                var address = GetAddressString(p.Office);
                var phone = GetPhoneString(p.Office);
                var distance = p.Office?.Address?.DistanceFromSearchCoords.ToMilesString();
                // A provider with a Gender is treated as a doctor; a null Gender marks a facility,
                // which gets no specialty text.
                var specialties = p.Gender != null ?
                    string.Join(", ", p.Office?.Specialties ?? new List<string>()) : null;
                var providerResult = new SearchResultViewModel()
                {
                    ProviderAddressDirectoryId = p.ProviderAddressDirectoryId,
                    IsFacility = p.Gender == null,
                    Navigation = Navigation,
                    ProviderNumber = p.ProviderNumber,
                    Directory = member.Directory?.Id,
                    Group = member.Group?.Id,
                    PlanType = member.Plan?.Type,
                    Entity = member.Entity,
                    ProviderName = p.Name,
                    Specialties = specialties,
                    HasSpecialties = p.Gender != null && !string.IsNullOrEmpty(specialties),
                    Address = address,
                    Phone = p.Office?.Phone?.Trim(),
                    Distance = distance,
                    HasDistance = !string.IsNullOrWhiteSpace(distance),
                    HasMultipleLocations = p.HasMultipleOffices,
                    IsTierOne = p.IsTierOne,
                    IsAcceptingNewPatients = p.IsAcceptingNewPatients,
                    HasMapCommand = !string.IsNullOrWhiteSpace(address),
                    HasCallCommand = !string.IsNullOrWhiteSpace(phone),
                    SearchCoordinates = searchResult.Model.SearchCoordinates,
                    PcpChange = PcpChange
                };

                Options.Add(providerResult);
            }

            pageNumber++;
            // The first page always allows more; after that a page shorter than Take ends paging.
            canLoadMore = firstPage || providerCount >= SearchRequestV2.Take;

            return (true, hasSearchCoords, criteriaOptions.ShowTierOneOption, languages);
        }

        /// <summary>
        /// Joins the office address into one line; a blank Line2 adds nothing, giving "Line1, City,
        /// ST Zip". When every part is empty the text is only commas and spaces, so after commas
        /// are removed it is blank and null is returned.
        /// </summary>
        private static string GetAddressString(Office office)
        {
            if (office?.Address == null) return null;

            var o = office.Address;
            var line2 = string.IsNullOrWhiteSpace(o.Line2) ? null : $"{o.Line2}, ";
            var text = $"{o.Line1}, {line2}{o.City}, {o.State} {o.Zip}";
            var isBlank = string.IsNullOrWhiteSpace(text.Replace(",", string.Empty));
            return isBlank ? null : text;
        }

        /// <summary>
        /// Returns the trimmed phone, or null when the office is missing or its phone is empty or
        /// whitespace.
        /// </summary>
        private static string GetPhoneString(Office office)
        {
            if (office == null) return null;

            var phone = office?.Phone?.Trim();
            return string.IsNullOrWhiteSpace(phone) ? null : phone;
        }
    }
}

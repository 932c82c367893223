/*
 * Shared base for find-care pages. It loads the active member, builds one location picker modal,
 * and keeps the chosen location as either a device position or a zip/city/state. ViewResults turns
 * a selection into a SearchRequestV2 and pushes a results page. The isPushingPage flag stops a
 * second navigation from starting while one runs. CustomLoadAsync must succeed before ViewResults,
 * because the member supplies the required directory.
 */
using GALNONIX.Api.Members.Contracts;
using GALNONIX.Api.Providers.Contracts;
using GALNONIX.Mobile.TorbeMex.Models;
using GALNONIX.Mobile.TorbeMex.Services;
using GALNONIX.Mobile.TorbeMex.Views.Care;
using GALNONIX.Mobile.Shared;
using GALNONIX.Mobile.Shared.Helpers;
using GALNONIX.Mobile.Shared.Models;
using GALNONIX.Mobile.Shared.Services;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace GALNONIX.Mobile.TorbeMex.ViewModels.Care
{
    public abstract class ProvidersPageViewModel : BaseNavBarViewModel
    {
        /// <summary>
        /// Set by CustomLoadAsync; it stays null if the member fetch fails.
        /// </summary>
        protected MobileMember member;
        protected LocationSearchPage locationSearchPage;
        /// <summary>
        /// The picker handler sets at most one of selectedPosition and selectedZipCityState, and
        /// clears both at the start of each selection.
        /// </summary>
        protected Position selectedPosition;
        protected ZipCityState selectedZipCityState;
        private string locationText = "Anywhere";
        private PcpChangeModel pcpChange;
        private bool isPushingPage;

        public ProvidersPageViewModel() : this(new DependencyServiceWrapper())
        {
        }

        public ProvidersPageViewModel(IDependencyService dependencyService) : base(dependencyService)
        {
            this.ShowBackIcon = true;
            this.ShowHeaderBottomDividerBar = false;
            this.HeaderText = "Find Care";
        }

        public string LocationText
        {
            get => this.locationText;
            set => this.SetProperty(ref this.locationText, value);
        }

        public ICommand LocationSearchCommand => new Command(async () =>
        {
            await this.Navigation.PushModalAsync(this.locationSearchPage);
        });

        public PcpChangeModel PcpChange
        {
            get => this.pcpChange;
            set => this.SetProperty(ref this.pcpChange, value);
        }

        /// <summary>
        /// The name and type/specialty arguments are optional; a null one leaves FullName, or
        /// ProviderType and Specialty, unset in the request.
        /// </summary>
        public async Task ViewResults(bool isFacility,
                SearchByNameResult selectedSearchByNameResult,
                (ProviderTypeOption Type, Specialty Specialty)? selectedProviderTypeOptionAndSpecialty)
        {
            // A call made while a push is in progress is ignored without notice.
            if (this.isPushingPage)
                return;
            this.isPushingPage = true;

            var session = this.dependencyService.Get<Session>();
            var deviceInfo = this.dependencyService.Get<IDeviceInfo>();

            // Device position doubles are converted to decimals; with no position, Coordinates is
            // null.
            var coordinates = this.selectedPosition != null
                ? new Coordinates { Latitude = Convert.ToDecimal(this.selectedPosition.Latitude), Longitude = Convert.ToDecimal(this.selectedPosition.Longitude) }
                : null;

            var directory = this.member?.Directory?.Id?.Trim();
            // A missing or blank directory throws after resetting the flag, so a later attempt
            // isn't blocked.
            if (string.IsNullOrWhiteSpace(directory))
            {
                this.isPushingPage = false;
                throw new Exception($"{nameof(directory)} is null or whitespace.");
            }

            // All text fields are trimmed. ProviderType falls back to its default when no type is
            // selected, and ParticipationType is always PlanToEmployed.
            var request = new SearchRequestV2
            {
                IsFacility = isFacility,
                Directory = directory,
                Entity = this.member?.Entity?.Trim(),
                Group = this.member?.Group?.Id?.Trim(),
                PlanType = this.member?.Plan?.Type?.Trim(),
                Zip = this.selectedZipCityState?.Zip?.Trim(),
                City = this.selectedZipCityState?.City?.Trim(),
                State = this.selectedZipCityState?.State?.Trim(),
                ProviderType = selectedProviderTypeOptionAndSpecialty?.Type?.Type ?? default,
                Specialty = selectedProviderTypeOptionAndSpecialty?.Specialty?.Name?.Trim(),
                FullName = selectedSearchByNameResult?.Name?.Trim(),
                UserId = session?.ActiveUserId?.ToString(),
                Coordinates = coordinates,
                DeviceId = deviceInfo?.GetUniqueIdentifier(),
                ParticipationType = ParticipationType.PlanToEmployed,
            };

            try
            {
                await this.Navigation.PushAsync(new SearchResultsPage(request, this.PcpChange));
            }
            finally
            {
                // Runs even when navigation throws, so the guard is always released.
                this.isPushingPage = false;
            }
        }

        /// <summary>
        /// The location picker is created only after the member loads; if Validate fails,
        /// locationSearchPage stays null.
        /// </summary>
        protected override async Task CustomLoadAsync()
        {
            var session = this.dependencyService.Get<Session>();
            var memberResult = await this.dependencyService.Get<IMemberDetailsService>().GetMobileMemberAsync(session.AccessToken, session.ActiveMemberNumber);
            if (!this.Validate(memberResult))
                return;

            this.member = memberResult.Model;
            this.InitializeLocationSearchPage();
        }

        protected void InitializeLocationSearchPage()
        {
            // Repeated loads reuse the same page, and Finished is subscribed only once.
            if (this.locationSearchPage != null)
                return;

            this.locationSearchPage = new LocationSearchPage();
            this.locationSearchPage.Finished += async (sender, selectedText, selectedZipCityState) =>
            {
                // A null selection leaves the previous location and label untouched.
                if (selectedText == null)
                    return;

                this.LocationText = selectedText;
                // Both location values are reset so that only the branch below decides which one
                // the request uses.
                this.selectedPosition = null;
                this.selectedZipCityState = null;

                switch (selectedText)
                {
                    case "Anywhere":
                        this.LocationText = selectedText;
                        // "Anywhere" still keeps whatever zip/city/state the picker passed, which
                        // may be null.
                        this.selectedZipCityState = selectedZipCityState;                        
                        break;
                    case "Near Me":
                        // If no position comes back, the label reverts to "Anywhere", a short
                        // toast appears and the picker's selection is cleared. The exception
                        // message, when there is one, is tracked as a non-fatal analytics event.
                        var (Position, Exception) = await this.dependencyService.Get<DevicePositionHelper>().TryGetCurrentPositionAsync();

                        if (Position == null)
                        {
                            this.LocationText = "Anywhere";
                            this.dependencyService.Get<Launcher>().Toast("Your location could not be determined.", Launcher.ToastDuration.Short);
                            this.locationSearchPage.ClearSelection();

                            if (Exception != null)
                                this.dependencyService.Get<UserAnalytics>().Track(AnalyticsEvent.NonFatalError, (nameof(DevicePositionHelper.TryGetCurrentPositionAsync), Exception.Message));

                            break;
                        }

                        this.selectedPosition = Position;
                        break;
                    default:
                        // Any other text counts as a picked place; its zip, city and state become
                        // the search location.
                        this.selectedZipCityState = selectedZipCityState;
                        break;
                }
            };
        }

        protected async Task PushModalAsync(Page page)
        {
            // Unlike ViewResults, a push attempted while busy is reported with a toast rather than
            // ignored silently.
            if (this.isPushingPage)
            {
                this.dependencyService.Get<Launcher>().Toast("Page is loading; please wait.");
                return;
            }

            this.isPushingPage = true;
            try
            {
                await this.Navigation.PushModalAsync(page);
            }
            finally
            {
                this.isPushingPage = false;
            }
        }
    }
}

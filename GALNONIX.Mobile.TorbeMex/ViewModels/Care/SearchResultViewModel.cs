/*
 * Holds one provider row shown in the search results list and turns taps on that row into calls,
 * map lookups or navigation. The page view model fills every property when it builds the row, and
 * each command reads those properties only at the moment it runs. The Has* flags are stored values
 * set by that creator, not computed from the text they describe. Tapping the row picks a detail
 * request from whether search coordinates are present and a detail page from whether the row is a
 * facility.
 */
using GALNONIX.Api.Providers.Contracts;
using GALNONIX.Mobile.Shared.Helpers;
using GALNONIX.Mobile.Shared.Services;
using GALNONIX.Mobile.TorbeMex.Helpers;
using GALNONIX.Mobile.TorbeMex.Models;
using GALNONIX.Mobile.TorbeMex.Views.Care;
using System.Windows.Input;
using Xamarin.Forms;

namespace GALNONIX.Mobile.TorbeMex.ViewModels.Care
{
    public class SearchResultViewModel : ObservableObject
    {
        /// <summary>
        /// Resolves the Launcher used by the call and map commands; it is fixed when the row is
        /// built.
        /// </summary>
        protected readonly IDependencyService dependencyService;

        /// <summary>
        /// Plain backing fields; every public property raises change notification through
        /// SetProperty, so the bound row updates whenever one is reassigned.
        /// </summary>
        private bool isFacility;
        private int providerAddressDirectoryId;
        private string providerNumber;
        private string directory;
        private string group;
        private string planType;
        private string entity;
        private string providerName;
        private string specialties;
        private bool hasSpecialties;
        private string address;
        private string phone;
        private string distance;
        private bool hasDistance;
        private Coordinates searchCoordinates;
        private bool hasMultipleLocations;
        private bool isTierOne;
        private bool isAcceptingNewPatients;
        private bool hasCallCommand;
        private bool hasMapCommand;
        /// <summary>
        /// Starts as an empty model so a row that is never given one still passes a non-null model
        /// to the doctor detail and change pages.
        /// </summary>
        private PcpChangeModel pcpChange = new PcpChangeModel();

        /// <summary>
        /// Parameterless path used by the page view model's object initializer; it wraps the
        /// platform dependency service.
        /// </summary>
        public SearchResultViewModel() : this(new DependencyServiceWrapper())
        {
            // Intentionally left blank
        }

        /// <summary>
        /// Lets the service lookup be supplied, so the commands resolve Launcher through whatever
        /// implementation is passed in.
        /// </summary>
        public SearchResultViewModel(IDependencyService dependencyService)
        {
            this.dependencyService = dependencyService;
        }

        public bool IsFacility
        {
            get => isFacility;
            set => SetProperty(ref isFacility, value);
        }

        public int ProviderAddressDirectoryId
        {
            get => providerAddressDirectoryId;
            set => SetProperty(ref providerAddressDirectoryId, value);
        }

        public string ProviderNumber
        {
            get => providerNumber;
            set => SetProperty(ref providerNumber, value);
        }

        public string Directory
        {
            get => directory;
            set => SetProperty(ref directory, value);
        }

        public string Group
        {
            get => group;
            set => SetProperty(ref group, value);
        }

        public string PlanType
        {
            get => planType;
            set => SetProperty(ref planType, value);
        }

        public string Entity
        {
            get => entity;
            set => SetProperty(ref entity, value);
        }

        public string ProviderName
        {
            get => providerName;
            set => SetProperty(ref providerName, value);
        }

        public string Specialties
        {
            get => specialties;
            set => SetProperty(ref specialties, value);
        }

        /// <summary>
        /// Set by the creator only for doctors with a non-empty specialty text, so a facility row
        /// hides this section even if Specialties has a value.
        /// </summary>
        public bool HasSpecialties
        {
            get => hasSpecialties;
            set => SetProperty(ref hasSpecialties, value);
        }

        public string Address
        {
            get => address;
            set => SetProperty(ref address, value);
        }

        public string Phone
        {
            get => phone;
            set => SetProperty(ref phone, value);
        }

        public string Distance
        {
            get => distance;
            set => SetProperty(ref distance, value);
        }

        /// <summary>
        /// True only when the formatted distance is not blank, which lets the view hide the
        /// distance label when the office has none.
        /// </summary>
        public bool HasDistance
        {
            get => hasDistance;
            set => SetProperty(ref hasDistance, value);
        }

        /// <summary>
        /// Doubles as a switch: when non-null, TappedCommand asks for details by address directory
        /// id and these coordinates; when null, it asks by provider number and directory.
        /// </summary>
        public Coordinates SearchCoordinates
        {
            get => searchCoordinates;
            set => SetProperty(ref searchCoordinates, value);
        }

        public bool HasMultipleLocations
        {
            get => hasMultipleLocations;
            set => SetProperty(ref hasMultipleLocations, value);
        }

        public bool IsTierOne
        {
            get => isTierOne;
            set => SetProperty(ref isTierOne, value);
        }

        public bool IsAcceptingNewPatients
        {
            get => isAcceptingNewPatients;
            set => SetProperty(ref isAcceptingNewPatients, value);
        }

        /// <summary>
        /// Expression-bodied, so each read of the property creates a new Command; it reads Phone
        /// when run, not when created.
        /// </summary>
        public ICommand CallCommand => new Command(() =>
        {
            dependencyService.Get<Launcher>().Call(Phone);
        });

        public bool HasCallCommand
        {
            get => hasCallCommand;
            set => SetProperty(ref hasCallCommand, value);
        }

        /// <summary>
        /// Passes the already formatted one-line address, so a null Address reaches Launcher.Map
        /// unchanged.
        /// </summary>
        public ICommand MapCommand => new Command(() =>
        {
            dependencyService.Get<Launcher>().Map(Address);
        });

        public bool HasMapCommand
        {
            get => hasMapCommand;
            set => SetProperty(ref hasMapCommand, value);
        }

        public PcpChangeModel PcpChange
        {
            get => pcpChange;
            set => SetProperty(ref pcpChange, value);
        }

        /// <summary>
        /// Both branches pick the page the same way: a doctor gets DoctorDetailPage with the shared
        /// PcpChange model, a facility gets HospitalDetailPage with the request only. Only the
        /// request type differs, chosen by whether coordinates came back with the search.
        /// </summary>
        public ICommand TappedCommand => new Command(async () =>
        {
            Page page = null;
            if (SearchCoordinates != null)
            {
                var request = new GetProviderByAddressRequest(
                    ProviderAddressDirectoryId,
                    Group,
                    PlanType,
                    Entity,
                    SearchCoordinates);
                page = !IsFacility
                    ? new DoctorDetailPage(request, PcpChange)
                    : (Page)new HospitalDetailPage(request);
            }
            else
            {
                var request = new GetProviderByNumberAndDirectoryRequest(
                    ProviderNumber,
                    Directory,
                    Group,
                    PlanType,
                    Entity);
                page = !IsFacility
                    ? new DoctorDetailPage(request, PcpChange)
                    : (Page)new HospitalDetailPage(request);
            }

            // Navigation is the object handed in by the results page view model when this row was
            // built.
            await Navigation.PushAsync(page);
        });

        /// <summary>
        /// Opens the primary care change page for the member in PcpChange and this provider, using
        /// the number and name shown on the row.
        /// </summary>
        public ICommand OnAddPcpClicked => new Command(async () =>
        {
            await Navigation.PushAsync(new ChangePcpPage(PcpChange.MemberNumber, ProviderNumber, ProviderName));
        });
    }
}

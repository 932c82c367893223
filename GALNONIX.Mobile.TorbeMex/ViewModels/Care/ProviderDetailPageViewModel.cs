/*
 * Loads one provider's details for display. CustomLoadAsync fetches the provider either by address
 * or by number and directory, then flattens its offices into display strings and lists. After that
 * it fetches the provider's participating networks and, when a member number is attached, any
 * pending PCP change. Each bound property's setter goes through SetProperty, so the view refreshes
 * as values are assigned. The caller sets AddressRequest or DirectoryRequest, and optionally
 * IsFacility and PcpChange, before loading. The commands then navigate onward, toggle a tooltip or
 * open a browser page.
 */
using Xamarin.Forms;
using GALNONIX.Mobile.TorbeMex.Controls;
using GALNONIX.Mobile.TorbeMex.Models;
using GALNONIX.Mobile.TorbeMex.Services;
using GALNONIX.Mobile.TorbeMex.Views.Care;
using GALNONIX.Mobile.Shared.Helpers;
using GALNONIX.Mobile.Shared.Models;
using GALNONIX.Mobile.Shared.Services;
using System.Collections.Generic;
using System;
using GALNONIX.Api.Providers.Contracts;
using GALNONIX.Api.Members.Contracts;
using System.Linq;

namespace GALNONIX.Mobile.TorbeMex.ViewModels.Care
{
    public class ProviderDetailPageViewModel : BaseNavBarFormViewModel
    {
        private readonly IProviderSearchService providerSearchService;
        private readonly IMemberDetailsService memberDetailsService;
        private readonly Launcher appLauncher;
        /// <summary>
        /// The token and member number are read from the session once, at construction, so later
        /// session changes aren't seen by this instance; a missing session leaves both null.
        /// </summary>
        private readonly string accessToken;
        private readonly string activeMemberNumber;

        private string doctorName;
        private string specialties;
        private bool isAcceptingNewPatients;
        private bool isTierOne;
        private List<ProviderOfficeModel> locations;
        private string gender;
        private string languageList;
        private string providerNumber;
        private string npi;
        private string ePrescribe;
        private bool showTermDateText;
        private string termDate;
        private List<string> midlevels;
        private bool showMidlevels;
        private double midlevelHeightRequest;
        private List<StateDirectoryModel> participatingNetworks;
        private bool showTierDescription;
        private string tierDescription;
        private PcpChangeModel pcpChange;
        private bool showPcpChangeStatus;
        private string pcpChangeStatus;
        private string pcpChangeStatusDescription;
        private string telehealthServices;
        private bool showTelehealthServices;
        private bool showTelehealthServicesTooltip;

        /// <summary>
        /// Resolves dependencies through a DependencyServiceWrapper; the other constructor accepts
        /// any IDependencyService.
        /// </summary>
        public ProviderDetailPageViewModel() :
            this(new DependencyServiceWrapper())
        { }

        public ProviderDetailPageViewModel(IDependencyService dependencyService) :
            base(dependencyService)
        {
            this.providerSearchService = dependencyService.Get<IProviderSearchService>();
            this.memberDetailsService = dependencyService.Get<IMemberDetailsService>();
            this.appLauncher = dependencyService.Get<Launcher>();
            this.accessToken = dependencyService.Get<Session>()?.AccessToken;
            this.activeMemberNumber = dependencyService.Get<Session>()?.ActiveMemberNumber;
            this.ShowBackIcon = true;
            this.HeaderText = "Results";
        }

        /// <summary>
        /// AddressRequest decides how the provider is fetched whenever it is non-null;
        /// DirectoryRequest is used only when AddressRequest is null.
        /// </summary>
        public GetProviderByAddressRequest AddressRequest { get; set; }
        public GetProviderByNumberAndDirectoryRequest DirectoryRequest { get; set; }
        /// <summary>
        /// When true, loading leaves ShowTierDescription and TierDescription untouched.
        /// </summary>
        public bool IsFacility { get; set; }

        public string DoctorName
        {
            get => this.doctorName;
            private set { this.SetProperty(ref this.doctorName, value); }
        }

        public string Specialties
        {
            get => this.specialties;
            private set { this.SetProperty(ref this.specialties, value); }
        }

        public bool IsAcceptingNewPatients
        {
            get => this.isAcceptingNewPatients;
            private set { this.SetProperty(ref this.isAcceptingNewPatients, value); }
        }

        public bool IsTierOne
        {
            get => this.isTierOne;
            private set { this.SetProperty(ref this.isTierOne, value); }
        }

        public List<ProviderOfficeModel> Locations
        {
            get => this.locations;
            private set { this.SetProperty(ref this.locations, value); }
        }

        public string Gender
        {
            get => this.gender;
            private set { this.SetProperty(ref this.gender, value); }
        }

        public string LanguageList
        {
            get => this.languageList;
            private set { this.SetProperty(ref this.languageList, value); }
        }

        public string ProviderNumber
        {
            get => this.providerNumber;
            private set { this.SetProperty(ref this.providerNumber, value); }
        }

        public string Npi
        {
            get => this.npi;
            private set { this.SetProperty(ref this.npi, value); }
        }

        public string EPrescribe
        {
            get => this.ePrescribe;
            private set { this.SetProperty(ref this.ePrescribe, value); }
        }

        public bool ShowTermDateText
        {
            get => this.showTermDateText;
            private set { this.SetProperty(ref this.showTermDateText, value); }
        }

        public string TermDate
        {
            get => this.termDate;
            private set { this.SetProperty(ref this.termDate, value); }
        }

        public List<string> Midlevels
        {
            get => this.midlevels;
            private set { this.SetProperty(ref this.midlevels, value); }
        }

        public bool ShowMidlevels
        {
            get => this.showMidlevels;
            private set { this.SetProperty(ref this.showMidlevels, value); }
        }

        public double MidlevelHeightRequest
        {
            get => this.midlevelHeightRequest;
            private set { this.SetProperty(ref this.midlevelHeightRequest, value); }
        }

        public List<StateDirectoryModel> ParticipatingNetworks
        {
            get => this.participatingNetworks;
            private set { this.SetProperty(ref this.participatingNetworks, value); }
        }

        public bool ShowTierDescription
        {
            get => this.showTierDescription;
            private set { this.SetProperty(ref this.showTierDescription, value); }
        }

        public string TierDescription
        {
            get => this.tierDescription;
            private set { this.SetProperty(ref this.tierDescription, value); }
        }

        /// <summary>
        /// PcpChange has a public setter, unlike the loaded fields. Loading changes its ShowAddPcp
        /// and ShowChangePcp flags in place, which is why PropertyChanged is raised for it
        /// explicitly.
        /// </summary>
        public PcpChangeModel PcpChange
        {
            get => this.pcpChange;
            set { this.SetProperty(ref this.pcpChange, value); }
        }

        public bool ShowPcpChangeStatus
        {
            get => this.showPcpChangeStatus;
            set { this.SetProperty(ref this.showPcpChangeStatus, value); }
        }

        public string PcpChangeStatus
        {
            get => this.pcpChangeStatus;
            set { this.SetProperty(ref this.pcpChangeStatus, value); }
        }

        public string PcpChangeStatusDescription
        {
            get => this.pcpChangeStatusDescription;
            set { this.SetProperty(ref this.pcpChangeStatusDescription, value); }
        }

        public string TelehealthServices
        {
            get => this.telehealthServices;
            private set { this.SetProperty(ref this.telehealthServices, value); }
        }

        public bool ShowTelehealthServices
        {
            get => this.showTelehealthServices;
            private set { this.SetProperty(ref this.showTelehealthServices, value); }
        }

        public bool ShowTelehealthServicesTooltip
        {
            get => this.showTelehealthServicesTooltip;
            private set { this.SetProperty(ref this.showTelehealthServicesTooltip, value); }
        }

        /// <summary>
        /// A new Command is built on each read of this property. If DoSearch is set, the flag is
        /// cleared before DoctorsPage gets the same PcpChange object, so a later tap on this page
        /// goes to ChangePcpPage with this provider's number and name.
        /// </summary>
        public System.Windows.Input.ICommand OnAddPcpClicked => new Command(async () =>
        {
            if (this.PcpChange.DoSearch)
            {
                this.PcpChange.DoSearch = false;
                await this.Navigation.PushAsync(new DoctorsPage(this.PcpChange));
            }
            else
                await this.Navigation.PushAsync(new ChangePcpPage(this.PcpChange.MemberNumber, this.ProviderNumber, this.DoctorName));
        });

        public System.Windows.Input.ICommand OnTelehealthServicesClicked => new Command(() =>
        {
            // Each tap flips the tooltip's visibility; nothing else in this class resets it.
            this.ShowTelehealthServicesTooltip = !this.ShowTelehealthServicesTooltip;
        });

        public System.Windows.Input.ICommand OnMedicareLinkClicked => new Command(() =>
        {
            // Opens a fixed external page through the launcher.
            this.appLauncher.Browse("https://www.medicare.gov/hospitalcompare/search.html");
        });

        protected override async System.Threading.Tasks.Task CustomLoadAsync()
        {
            var showDistances = false;
            Errorable<Provider> result;
            if (this.AddressRequest != null)
            {
                result = await this.providerSearchService.GetByAddress(this.accessToken, this.AddressRequest);
                // Distances are shown only for address searches whose coordinates exist and aren't
                // zero. A null Coords makes the left side null, and null == false is false, so
                // distances stay hidden.
                showDistances = this.AddressRequest.Coords?.IsZero == false;
            }
            else
            {
                result = await this.providerSearchService.GetByNumberAndDirectory(this.accessToken, this.DirectoryRequest);
                showDistances = false;
            }

            // When Validate returns false, loading stops here and every displayed field keeps its
            // previous value.
            if (!this.Validate(result))
                return;

            var provider = result.Model;
            // Specialties from all offices are merged without duplicates in first-seen order:
            // offices with [A, B] and [B, C] give "A, B, C". Null Offices gives an empty list and
            // an empty joined string.
            var specialties = provider.Offices?.SelectMany(o => o.Specialties).Distinct().ToList() ?? new List<string>();

            // Every office becomes a ProviderOfficeModel carrying the same showDistances flag.
            this.Locations = provider.Offices?.Select(o => new ProviderOfficeModel(o, showDistances)).ToList() ?? new List<ProviderOfficeModel>();
            this.Specialties = string.Join(", ", specialties);
            this.DoctorName = provider.Name;
            this.IsAcceptingNewPatients = provider.IsAcceptingNewPatients;
            this.IsTierOne = provider.IsTierOne;
            this.ProviderNumber = provider.ProviderNumber;
            this.Npi = provider.Npi;
            // A missing language list shows as "None"; EPrescribe and TelehealthServices are
            // turned into "Yes"/"No" strings.
            this.LanguageList = provider.LanguageList ?? "None";
            this.Gender = provider.EntityType;
            this.EPrescribe = provider.Eprescribe ? "Yes" : "No";
            // Midlevel names are gathered from every office without removing duplicates.
            this.Midlevels = provider.Offices?.SelectMany(o => o.Midlevels)?.ToList() ?? new List<string>();
            // The section shows only if at least one name is non-empty, but the height below
            // counts every entry: three names give 3 * 50 + 100 = 250.
            this.ShowMidlevels = this.Midlevels.Where(m => !string.IsNullOrEmpty(m)).Any();
            this.MidlevelHeightRequest = this.Midlevels.Count * 50 + 100;

            // Set terminationDate.
            if (provider.TermDate != DateTime.MinValue && provider.TermDate <= DateTime.Today.AddDays(90))
                this.ShowTermDateText = true;
            else
                this.ShowTermDateText = false;

            // Must subtract a day from termination date.
            this.TermDate = provider.TermDate == DateTime.MinValue ? null :
                "Participating through " + provider.TermDate.AddDays(-1).ToString("d");

            this.TelehealthServices = provider.HasTelehealth ? "Yes" : "No";
            // The telehealth row shows only when some office's address state equals "IL". Offices
            // with no address are skipped by the null-conditional, and null Offices counts as
            // false.
            this.ShowTelehealthServices = provider.Offices?.Any(o => o.Address?.State == "IL") ?? false;

            // Get PARTICIPATING NETWORKS
            var participatingNetworksRequest = new GetParticipatingNetworksRequest(this.ProviderNumber);
            // The request uses the ProviderNumber assigned above, so this call must come after the
            // provider fetch. A failure here stops loading before tier and PCP status are set.
            var participatingNetworksResult = await this.providerSearchService.GetParticipatingNetworks(this.accessToken, participatingNetworksRequest);
            if (!this.Validate(participatingNetworksResult))
                return;
            
            var stateDirectories = participatingNetworksResult.Model.StateDirectories;
            // Projecting to an anonymous type lets Distinct compare the five fields by value. Rows
            // repeating the same state, name, tier, date and flag collapse to one before
            // StateDirectoryModel instances are built.
            this.ParticipatingNetworks = stateDirectories.Select(s => new
            {
                s.State,
                s.Name,
                s.IsTierOne,
                s.TermDate,
                s.ShowTermDateText
            }).Distinct().Select(s => new StateDirectoryModel(s.State, s.Name, s.IsTierOne, s.TermDate, s.ShowTermDateText)).ToList() ?? new List<StateDirectoryModel>();

            // Set tier information.
            if (!this.IsFacility)
            {
                // The tier row appears when the provider or any participating network is tier one.
                // The label reflects only the provider, so a tier-two provider in a tier-one
                // network shows "Tier 2".
                this.ShowTierDescription = provider.IsTierOne ||
                    this.ParticipatingNetworks.Any(n => n.IsTierOne);
                this.TierDescription = provider.IsTierOne ? "Tier 1" : "Tier 2";
            }

            // Set PCP change status.
            if (!string.IsNullOrEmpty(this.PcpChange?.MemberNumber))
            {
                // Status is looked up for PcpChange's member number, not the session's active
                // member. The result isn't passed through Validate; a null result or model just
                // leaves the status hidden.
                var pcpStatusResult = await this.memberDetailsService.GetPcpChangeStatusAsync(this.accessToken, this.PcpChange.MemberNumber, false);
                var pcpStatus = pcpStatusResult?.Model;
                if (pcpStatus != null)
                {
                    // A pending change hides both the add and change PCP actions. These are set on
                    // the existing object, which doesn't trigger SetProperty, so PropertyChanged
                    // is raised by hand.
                    this.PcpChange.ShowAddPcp = false;
                    this.PcpChange.ShowChangePcp = false;
                    this.OnPropertyChanged(nameof(this.PcpChange));

                    this.ShowPcpChangeStatus = true;
                    // Both dates use the current culture's short date format "d".
                    this.PcpChangeStatus = $"{pcpStatus.Submitter} requested a Primary Care Physician (PCP) change on {pcpStatus.SubmitDate.ToString("d")}";
                    this.PcpChangeStatusDescription =
                        $"Starting {pcpStatus.EffectiveDate.ToString("d")}, {pcpStatus.ProviderName} will be your new PCP.";
                }
            }
        }
    }
}

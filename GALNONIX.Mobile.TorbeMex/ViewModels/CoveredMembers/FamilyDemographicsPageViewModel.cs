/*
 * Shows details for one family member chosen by MemberNumber, which must be set before loading.
 * CustomLoadAsync finds, in the session's AvailableFamilies, the family that contains that number.
 * It then picks out both the selected member and the active member from that family, and stops
 * early if either is missing. Otherwise it fills the bindable display properties, rebuilds the
 * additional network area and asks the service for a pending PCP change. A pending change shows a
 * status message; with none, PcpChangeHelper decides whether the change or add PCP option appears.
 * The commands push the doctors, card and contact pages.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using GALNONIX.Api.Members.Contracts;
using GALNONIX.Mobile.TorbeMex.Helpers;
using GALNONIX.Mobile.TorbeMex.Services;
using GALNONIX.Mobile.Shared;
using GALNONIX.Mobile.Shared.Controls;
using Xamarin.Forms;

namespace GALNONIX.Mobile.TorbeMex.ViewModels.CoveredMembers
{
    public class FamilyDemographicsPageViewModel : BaseNavBarViewModel
    {
        /// <summary>
        /// The session, token and active member number are all captured once, when the view model
        /// is constructed.
        /// </summary>
        private readonly Session session = DependencyService.Get<Session>();
        private readonly string activeMemberNumber = DependencyService.Get<Session>()?.ActiveMemberNumber;
        private readonly string accessToken = DependencyService.Get<Session>()?.AccessToken;
        private readonly IMemberDetailsService memberDetailsService = DependencyService.Get<IMemberDetailsService>();
        /// <summary>
        /// demographicsData is the member being shown and activeMemberDemographicsData is the
        /// active member from the same family; PcpChangeHelper needs both.
        /// </summary>
        private MobileMemberDemographics demographicsData;
        private MobileMemberDemographics activeMemberDemographicsData;
        private string memberName;
        private string memberNumber;
        private AddressView address;
        private string dateOfBirth;
        private string gender;
        private string maritalStatus;
        private string pcpName;
        private bool showChangePcp;
        private bool showAddPcp;
        private string relationshipToSubscriber;
        private string phone;
        private bool showPcpChangeStatus;
        private string pcpChangeStatus;
        private string pcpChangeStatusDescription;

        public FamilyDemographicsPageViewModel()
        {
            ShowBackIcon = true;
            HeaderText = "Member Details";
        }

        /// <summary>
        /// Opens the doctors page with a null model, that is, without the PCP change context that
        /// OnChangePcpClicked passes. BindAdditionalNetworks attaches it to the tappable network
        /// label.
        /// </summary>
        public ICommand OnExtendedCollegeNetworkClicked
        {
            get
            {
                return new Command(() =>
                {
                    Navigation.PushAsync(new Views.Care.DoctorsPage(null));
                });
            }
        }

        public ICommand OnViewCardClicked
        {
            get
            {
                return new Command(async sender =>
                {
                    // The command parameter must be this view model, or familyDemographics is null
                    // and reading MemberNumber fails.
                    var familyDemographics = sender as FamilyDemographicsPageViewModel;
                    await Navigation.PushAsync(new Views.Plan.CardPage(familyDemographics.MemberNumber));
                });
            }
        }

        public ICommand OnContactUsClicked
        {
            get
            {
                return new Command(async () =>
                {
                    await Navigation.PushAsync(new Views.Contact.PostLoginContactPage());
                });
            }
        }

        public ICommand OnChangePcpClicked
        {
            get
            {
                return new Command(async () =>
                {
                    // Passes the flags as they stand when tapped; they are only computed during
                    // load when no PCP change is pending.
                    await Navigation.PushAsync(new Views.Care.DoctorsPage(new GALNONIX.Mobile.TorbeMex.Models.PcpChangeModel(this.MemberNumber, this.ShowChangePcp, this.ShowAddPcp, false)));
                });
            }
        }

        public string MemberName
        {
            get { return this.memberName; }
            set { this.SetProperty(ref this.memberName, value); }
        }

        public string MemberNumber
        {
            get { return this.memberNumber; }
            set { this.SetProperty(ref this.memberNumber, value); }
        }

        public AddressView Address
        {
            get { return this.address; }
            set { this.SetProperty(ref this.address, value); }
        }

        /// <summary>
        /// The page must assign this before loading, because PopulateDemographicData clears it and
        /// adds to it without a null check.
        /// </summary>
        public StackLayout AdditionalNetworkStackLayout { get; set; }

        public string DateOfBirth
        {
            get { return this.dateOfBirth; }
            set { this.SetProperty(ref this.dateOfBirth, value); }
        }

        public string Gender
        {
            get { return this.gender; }
            set { this.SetProperty(ref this.gender, value); }
        }

        public string MaritalStatus
        {
            get { return this.maritalStatus; }
            set { this.SetProperty(ref this.maritalStatus, value); }
        }

        public string PcpName
        {
            get { return this.pcpName; }
            set { this.SetProperty(ref this.pcpName, value); }
        }

        public bool ShowChangePcp
        {
            get { return this.showChangePcp; }
            set { this.SetProperty(ref this.showChangePcp, value); }
        }

        public bool ShowAddPcp
        {
            get { return this.showAddPcp; }
            set { this.SetProperty(ref this.showAddPcp, value); }
        }

        public string RelationshipToSubscriber
        {
            get { return this.relationshipToSubscriber; }
            set { this.SetProperty(ref this.relationshipToSubscriber, value); }
        }

        public string Phone
        {
            get { return this.phone; }
            set { this.SetProperty(ref this.phone, value); }
        }

        public bool ShowPcpChangeStatus
        {
            get { return this.showPcpChangeStatus; }
            set { this.SetProperty(ref this.showPcpChangeStatus, value); }
        }

        public string PcpChangeStatus
        {
            get { return this.pcpChangeStatus; }
            set { this.SetProperty(ref this.pcpChangeStatus, value); }
        }

        public string PcpChangeStatusDescription
        {
            get { return this.pcpChangeStatusDescription; }
            set { this.SetProperty(ref this.pcpChangeStatusDescription, value); }
        }

        protected override async Task CustomLoadAsync()
        {
            // A member number that no family contains leaves members without a list, and the
            // null-conditional lookups below then lead to the early return.
            var members = this.session.AvailableFamilies.FirstOrDefault(f => f.Value.Any(l => l.Number == MemberNumber)).Value;

            this.demographicsData = members?.FirstOrDefault(f => f.Number == MemberNumber);
            // The active member must belong to the same family as the selected one. If the active
            // number is absent from that list, the method returns and every display field stays
            // unset.
            this.activeMemberDemographicsData = members?.FirstOrDefault(f => f.Number == this.activeMemberNumber);

            if (this.demographicsData == null || this.activeMemberDemographicsData == null)
            {
                return;
            }

            // Replaces the default "Member Details" header with the member's first and last name.
            HeaderText = $"{demographicsData?.FirstName} {demographicsData?.LastName}";

            // Display fields are filled synchronously, before the status request is awaited, so
            // they show even while that call is in flight.
            PopulateDemographicData();
            
            var pcpChangeStatusResult = await this.memberDetailsService.GetPcpChangeStatusAsync(this.accessToken, this.MemberNumber, false);
            var pcpChangeStatusResponse = pcpChangeStatusResult?.Model;

            // ShowChangePcp and ShowAddPcp are not set in this branch, so on a first load a
            // pending change shows the status message and neither PCP option.
            if (pcpChangeStatusResponse != null)
            {
                ShowPcpChangeStatus = true;
                // Format "d" gives the short date pattern of the current culture.
                PcpChangeStatus = $"{pcpChangeStatusResponse.Submitter} requested a Primary Care Physician (PCP) change on {pcpChangeStatusResponse.SubmitDate.ToString("d")}";
                PcpChangeStatusDescription = $"Starting {pcpChangeStatusResponse.EffectiveDate.ToString("d")}, {pcpChangeStatusResponse.ProviderName} will be your new PCP.";
            }
            else
            {
                var canChangePcp = PcpChangeHelper.CanChangePcp(demographicsData, activeMemberDemographicsData);

                // The two flags are exclusive. If the member can change PCP and has PcpName "Dr
                // A", only the change option shows; with an empty name, only the add option shows;
                // if CanChangePcp is false, neither shows.
                ShowChangePcp = canChangePcp && !string.IsNullOrEmpty(demographicsData.PcpName);
                ShowAddPcp = canChangePcp && string.IsNullOrEmpty(demographicsData.PcpName);
            }
        }

        private void PopulateDemographicData()
        {
            this.MemberName = $"{demographicsData.FirstName} {demographicsData.LastName}";
            // Street, city, state and county are uppercased and the zip is left as is. A county
            // "king" becomes "KING COUNTY", while a null or empty county stays null.
            this.Address = new AddressView
            {
                StreetOne = demographicsData.AddressLine1?.ToUpper(),
                StreetTwo = demographicsData.AddressLine2?.ToUpper(),
                City = demographicsData.City?.ToUpper(),
                State = demographicsData.State?.ToUpper(),
                Zip = demographicsData.Zip,
                County = string.IsNullOrEmpty(demographicsData.County) ? null : demographicsData.County.ToUpper() + " COUNTY",
                HorizontalAlignment = LayoutAlignment.Start
            };
            // A missing birth date shows as an empty string rather than null.
            this.DateOfBirth = demographicsData.DateOfBirth.HasValue ? demographicsData.DateOfBirth.Value.ToString("d") : string.Empty;
            this.Gender = demographicsData.Gender;
            this.MaritalStatus = demographicsData.MaritalStatus;
            this.RelationshipToSubscriber = demographicsData.RelationshipToSubscriber;
            this.PcpName = demographicsData.PcpName;
            // Only the first phone is shown, and it is null when Phones is null or empty.
            this.Phone = demographicsData.Phones?.FirstOrDefault();

            // Clearing first keeps repeated loads from stacking duplicate network blocks in the
            // shared layout.
            this.AdditionalNetworkStackLayout.Children.Clear();            
            BindAdditionalNetworks(demographicsData.IsOutOfArea, this.AdditionalNetworkStackLayout, OnExtendedCollegeNetworkClicked);

        }

        /// <summary>
        /// Treats a null list as empty and adds nothing for an empty one. Otherwise it appends a
        /// padded vertical block with a bold black title followed by one plain label per entry.
        /// </summary>
        private static void BindBasicList(List<string> list, string title, StackLayout stackLayout)
        {
            list = list ?? new List<string>();
            if (!list.Any())        
            {
                return;
            }

            var layout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Padding = new Thickness(16, 3, 16, 3),
                Spacing = 0
            };

            layout.Children.Add(new Label
            {
                Text = title,
                VerticalOptions = LayoutOptions.Start,
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.Black,
            });

            foreach (var addr in list)
            {
                layout.Children.Add(new Label
                {
                    Text = addr,
                    VerticalOptions = LayoutOptions.Start
                });
            }

            stackLayout.Children.Add(layout);
        }

        /// <summary>
        /// Adds nothing unless the flag is true; the caller passes the member's IsOutOfArea value.
        /// </summary>
        private static void BindAdditionalNetworks(bool hasAdditionalNetworks, StackLayout stackLayout, ICommand command)
        {
            if (!hasAdditionalNetworks)
            {
                return;
            }

            var layout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Padding = new Thickness(16, 3, 16, 3),
                Spacing = 0
            };
            // Themer is resolved on each call, and its primary colour marks the network label as
            // tappable.
            var themer = DependencyService.Get<Themer>();
            var ecn = new Label
            {
                Text = "Extended College Network",
                VerticalOptions = LayoutOptions.Start,
                FontAttributes = FontAttributes.Bold,
                TextColor = themer.PrimaryColor
            };
            ecn.GestureRecognizers.Add(new TapGestureRecognizer { Command = command });
            layout.Children.Add(new Label
            {
                Text = "Additional Network(s)",
                VerticalOptions = LayoutOptions.Start,
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.Black,
            });

            // The heading is added before the tappable label even though the label was built
            // first, so "Additional Network(s)" appears above it.
            layout.Children.Add(ecn);
            stackLayout.Children.Add(layout);
        }
    }
}

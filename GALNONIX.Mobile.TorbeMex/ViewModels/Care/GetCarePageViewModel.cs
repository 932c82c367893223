/*
 * Builds the state of the "Get Care" page. CustomLoadAsync fetches customer service information,
 * the member and the benefits in parallel, then the member's criteria options, and turns the
 * results into bindable visibility flags and text. The commands read the fields that this load
 * fills (member, benefits, customerServiceInformation, externalNetworkUrl, PcpChangeModel), so
 * they depend on a completed load. A failed validation at any step ends the load early and leaves
 * every later field and flag at its previous value.
 */
using GALNONIX.Api.Members.Contracts;
using GALNONIX.Api.Providers.Contracts;
using GALNONIX.Mobile.TorbeMex.Helpers;
using GALNONIX.Mobile.TorbeMex.Models;
using GALNONIX.Mobile.TorbeMex.Services;
using GALNONIX.Mobile.TorbeMex.Views.Care;
using GALNONIX.Mobile.TorbeMex.Views.MDLive;
using GALNONIX.Mobile.Shared;
using GALNONIX.Mobile.Shared.Helpers;
using GALNONIX.Mobile.Shared.Models;
using GALNONIX.Mobile.Shared.Services;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace GALNONIX.Mobile.TorbeMex.ViewModels.Care
{
    public class GetCarePageViewModel : BaseNavBarViewModel
    {
      /// <summary>
      /// The spelling must match the server's specialty name exactly. It is compared by equality
      /// when deciding ShowUrgentCare and is also sent as the Specialty of the urgent-care facility
      /// search, so one value serves both uses.
      /// </summary>
      private const string UrgentSpecialization = "Urgent Convenient Express Prompt Care/Retail Clnic";

      private readonly Launcher launcher;
      private readonly UserAnalytics userAnalytics;
      private readonly Session session;
      private readonly IDeviceInfo deviceInfo;

      private readonly IMemberDetailsService memberDetailsService;
      private readonly IProviderSearchService providerSearchService;

      /// <summary>
      /// Set only when the criteria options contain an external directory;
      /// OnSearchExternalNetworkClicked opens it.
      /// </summary>
      private string externalNetworkUrl;
      /// <summary>
      /// The next three fields are assigned by CustomLoadAsync in this order, and each stays null
      /// if an earlier result fails validation.
      /// </summary>
      private MobileMember member;
      private CustomerServiceInformation customerServiceInformation;
      private Api.Members.Contracts.Benefits benefits;

      private bool showExternalNetwork;
      private bool showBookAVirtualVisit;
      private bool showUrgentCare;
      private bool showMyPcp;
      private PcpChangeModel pcpChangeModel;
      private bool showCallNurse;
      private string callNurseText;

      /// <summary>
      /// The parameterless constructor supplies the default wrapper, while the other constructor
      /// lets a different IDependencyService provide every service resolved below.
      /// </summary>
      public GetCarePageViewModel()
        : this(new DependencyServiceWrapper())
      {
      }

      public GetCarePageViewModel(IDependencyService dependencyService)
        : base(dependencyService)
      {
        this.launcher = dependencyService.Get<Launcher>();
        this.userAnalytics = dependencyService.Get<UserAnalytics>();
        this.session = dependencyService.Get<Session>();
        this.deviceInfo = dependencyService.Get<IDeviceInfo>();
        this.memberDetailsService = dependencyService.Get<IMemberDetailsService>();
        this.providerSearchService = dependencyService.Get<IProviderSearchService>();

        // Shows the inbox icon in the base navigation bar and sets the page header.
        this.ShowInboxIcon = true;

        this.HeaderText = "Get Care";
      }

      /// <summary>
      /// Because the property is expression-bodied, each read creates a new Command. The command
      /// opens the dental page when the loaded benefits report dental and the doctors page
      /// otherwise.
      /// </summary>
      public virtual ICommand OnFindCareClicked => new Command<object>(
          async sender =>
          {
            if (this.benefits.IsDental())
              await this.Navigation.PushAsync(new DentalPage());
            else
              await this.Navigation.PushAsync(new DoctorsPage());
          }
      );

      public bool ShowExternalNetwork
      {
        get => this.showExternalNetwork;
        set => SetProperty(ref this.showExternalNetwork, value);
      }

      /// <summary>
      /// Browses whatever URL the load captured, which stays null unless criteria options had an
      /// external directory.
      /// </summary>
      public virtual ICommand OnSearchExternalNetworkClicked => new Command(() =>
      {
        this.dependencyService.Get<Launcher>().Browse(this.externalNetworkUrl);
      });

      public bool ShowBookAVirtualVisit
      {
        get => this.showBookAVirtualVisit;
        set => SetProperty(ref this.showBookAVirtualVisit, value);
      }

      public bool ShowUrgentCare
      {
        get => this.showUrgentCare;
        set => SetProperty(ref this.showUrgentCare, value);
      }

      public bool ShowMyPcp
      {
        get => this.showMyPcp;
        set => SetProperty(ref this.showMyPcp, value);
      }

      public PcpChangeModel PcpChangeModel
      {
        get => this.pcpChangeModel;
        set => SetProperty(ref this.pcpChangeModel, value);
      }

      /// <summary>
      /// The checks run in order, so a match on the entity codes wins over IsSytato. The
      /// null-conditional reads let a missing member fall through to the IsSytato check and then to
      /// the in-app MDLive page. The push is not awaited.
      /// </summary>
      public virtual ICommand OnBookAVirtualVisitClicked => new Command<object>(
          sender =>
          {
            if (this.member?.Entity == "M2S" || this.member?.Entity == "MOH" || this.member?.Entity == "MOS")
            {
              this.launcher.Browse("https://www.osfhealthcare.org/member");
            }
            else if (this.member?.Entity == "MFA")
            {
              this.launcher.Browse("https://member.teladoc.com/signin");
            }
            else if (this.IsSytato)
            {
              this.launcher.Browse("https://www.firsthealthonthego.org/");
            }
            else
            {
              this.Navigation.PushAsync(new MDLivePage());
            }
          }
      );

      public virtual ICommand OnLiveWellClicked => new Command<object>(
        sender =>
        {
          this.Navigation.PushAsync(new LiveWellPage());
        }
      );

      public bool ShowCallNurse
      {
        get => this.showCallNurse;
        set => SetProperty(ref this.showCallNurse, value);
      }

      public string CallNurseText
      {
        get => this.callNurseText;
        set => SetProperty(ref this.callNurseText, value);
      }

      /// <summary>
      /// Records the analytics event before dialing. The button is bound to ShowCallNurse, which
      /// the load sets only when NursePhone is not blank.
      /// </summary>
      public virtual ICommand OnCallNurse => new Command<object>(
        sender =>
        {
          this.userAnalytics.Track(AnalyticsEvent.CallAnyTimeNurse_Clicked);
          this.launcher.Call(this.customerServiceInformation.NursePhone);
        }
      );

      /// <summary>
      /// Opens the detail page for the member's PCP and passes the PcpChangeModel. That model stays
      /// null if the load stopped early or the active member was not found in any family.
      /// </summary>
      public virtual ICommand OnPcpClicked => new Command<object>(
          sender =>
          {
            var pcpDoctorRequest = this.member.GetPcpRequest();
            var doctorDetailPage = new DoctorDetailPage(pcpDoctorRequest, this.PcpChangeModel);
            this.Navigation.PushAsync(doctorDetailPage);
          }
      );

      public virtual ICommand OnUrgentCareClicked => new Command<object>(
          async sender =>
          {
            // Builds a facility search for urgent care. The member's entity, group and plan type
            // are trimmed, and each null-conditional leaves its field null instead of throwing
            // when the member or session data is missing.
            var request = new SearchRequestV2
            {
              IsFacility = true,
              Directory = this.member?.Directory?.Id,
              Entity = this.member?.Entity?.Trim(),
              Group = this.member?.Group?.Id?.Trim(),
              PlanType = this.member?.Plan?.Type?.Trim(),
              ProviderType = ProviderType.Facility,
              Specialty = UrgentSpecialization,
              UserId = this.session?.ActiveUserId?.ToString(),
              DeviceId = this.deviceInfo?.GetUniqueIdentifier(),
              ParticipationType = ParticipationType.Unset,
            };

            await this.Navigation.PushAsync(new SearchResultsPage(request));
          }
      );

      protected override async Task CustomLoadAsync()
      {
        // All three requests start before any await, so they run concurrently with the same token
        // and member number.
        var getCustomerServiceInformationTask = this.memberDetailsService
          .GetCustomerServiceInformationAsync(this.session.AccessToken, this.session.ActiveMemberNumber);
        var getMobileMemberTask = this.memberDetailsService
          .GetMobileMemberAsync(this.session.AccessToken, this.session.ActiveMemberNumber);
        var getMemberBenefitsTask = this.memberDetailsService.GetMemberBenefits(this.session.AccessToken, this.session.ActiveMemberNumber);

        // After WhenAll, the awaits below only read results that are already complete.
        await Task.WhenAll(getCustomerServiceInformationTask, getMobileMemberTask, getMemberBenefitsTask);

        // Results are validated one by one. If, for example, the customer service call fails, the
        // method returns before member or benefits are assigned, even when those calls succeeded.
        var getCustomerServiceInformationResult = await getCustomerServiceInformationTask;
        if (!this.Validate(getCustomerServiceInformationResult))
          return;

        this.customerServiceInformation = getCustomerServiceInformationResult.Model;
        this.ShowCallNurse = !string.IsNullOrWhiteSpace(this.customerServiceInformation.NursePhone);
        // A null NursePhoneDescription gives "Call Anytime Nurse". A description "Nurse Line"
        // gives "Call Nurse Line".
        this.CallNurseText = "Call " + (this.customerServiceInformation.NursePhoneDescription ?? "Anytime Nurse");

        var getMobileMemberResult = await getMobileMemberTask;
        if (!this.Validate(getMobileMemberResult))
          return;

        this.member = getMobileMemberResult.Model;

        var getMemberBenefitsResult = await getMemberBenefitsTask;
        if (!this.Validate(getMemberBenefitsResult))
          return;

        this.benefits = getMemberBenefitsResult.Model;

        // The virtual visit button shows when the member has MDLive or when IsSytato is true,
        // which matches the non-MDLive branches of OnBookAVirtualVisitClicked.
        this.ShowBookAVirtualVisit = this.member.HasMdLive || this.IsSytato;
        this.ShowMyPcp = this.member.HasPcp();
        this.OnPropertyChanged(nameof(this.ShowBookAVirtualVisit));

        // member.Directory, Group and Plan are read without null checks, so the member returned by
        // the service must have them set.
        var criteriaParameters = new GetCriteriaParameters(
          this.member.Directory.Id,
          this.member.Group.Id,
          this.member.Subgroup,
          this.member.Plan.Id,
          this.member.Plan.Type,
          this.member.Entity,
          this.member.IsOutOfArea);

        var criteriaOptionTask = this.providerSearchService
          .GetCriteriaOptionsAsync(this.session.AccessToken, criteriaParameters);
        await Task.WhenAll(new List<Task<Errorable<CriteriaOptions>>> { criteriaOptionTask });

        if (!this.Validate(criteriaOptionTask.Result))
          return;

        var criteria = criteriaOptionTask.Result.Model;

        // The flag is true only when some specialty under any provider type has exactly the
        // urgent-care name and has both ShowDefault and ShowInDirectory set. Null specialties are
        // skipped.
        this.ShowUrgentCare = criteria.ProviderTypes
          .SelectMany(p => p.Specialties)
          .Where(s => s != null && s.Name == UrgentSpecialization && s.ShowDefault && s.ShowInDirectory)
          .Any();

        // Without an external directory the flag keeps its prior value, which starts out false.
        if (criteria.ExternalDirectory != null)
        {
          this.ShowExternalNetwork = true;
          this.externalNetworkUrl = criteria.ExternalDirectory.Url;
          this.OnPropertyChanged(nameof(this.ShowExternalNetwork));
        }

        // The PCP change model is built only for members who have a PCP.
        if (this.ShowMyPcp)
        {
          // Finds the family whose member list contains the active member number, then finds that
          // member within it. If no member matches, the method returns without setting
          // PcpChangeModel.
          var family = this.session.AvailableFamilies.FirstOrDefault(f => f.Value.Any(l => l.Number == this.session.ActiveMemberNumber)).Value;
          var activeMember = family?.FirstOrDefault(f => f.Number == this.session.ActiveMemberNumber);
          if (activeMember == null)
            return;

          // Editing is allowed only when CanChangePcp passes and the member already has a
          // non-empty PcpName.
          var isPcpEditingAllowed = activeMember.CanChangePcp(activeMember) && !string.IsNullOrEmpty(activeMember.PcpName);
          this.PcpChangeModel = new PcpChangeModel(this.session.ActiveMemberNumber, isPcpEditingAllowed, false, true);
        }
      }
    }
}

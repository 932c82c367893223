/*
 * Loads a member's plan benefits and turns them into bindable properties and card views for the
 * benefits page. LoadAsync fetches benefits, member and family together, then fetches the
 * formulary link, which needs the member's plan and group ids. PopulateMemberInfo fills in the
 * name, the ids and the link commands. PopulatePlanInfo runs only when benefits came back; it sets
 * the visibility flags and rebuilds the two stack layouts. The static helpers expand each benefit
 * into a heading row and tier rows, and Bind wraps one list of rows in a CardView. Loading starts
 * from the session's active member and reruns when another account is selected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using GALNONIX.Api.Members.Contracts;
using GALNONIX.Mobile.TorbeMex.Helpers;
using GALNONIX.Mobile.TorbeMex.Services;
using GALNONIX.Mobile.TorbeMex.Views;
using GALNONIX.Mobile.TorbeMex.Views.Benefits;
using GALNONIX.Mobile.Shared;
using GALNONIX.Mobile.Shared.Controls;
using GALNONIX.Mobile.Shared.Helpers;
using GALNONIX.Mobile.Shared.Models;
using GALNONIX.Mobile.Shared.Services;
using Xamarin.Forms;

namespace GALNONIX.Mobile.TorbeMex.ViewModels.Benefits
{
	public class BenefitsPageViewModel : BaseNavBarViewModel
	{
		/// <summary>
		/// Results of the last successful LoadAsync. The commands built in PopulateMemberInfo read
		/// these fields when tapped, so they see whatever a later load stored.
		/// </summary>
		MobileMember mobileMember;
		Api.Members.Contracts.Benefits benefits;
		FormularyLink formularyLink;
		Launcher launcher;
		IAppConfig appConfig;

		/// <summary>
		/// Read once in the constructor from the session, then reused for every service call,
		/// including reloads after an account change.
		/// </summary>
		string accessToken;
		IMemberDetailsService memberDetailsService;

		/// <summary>
		/// Delegates to the injectable constructor with a DependencyServiceWrapper, so the service
		/// lookups run the same way.
		/// </summary>
		public BenefitsPageViewModel() :this(new DependencyServiceWrapper())
		{
		}




		#region properties 
		string memberName;
		public string MemberName
		{
			get { return memberName; }
			set { SetProperty(ref memberName, value); }
		}

		string memberNumber;
		public string MemberNumber
		{
			get { return memberNumber; }
			set { SetProperty(ref memberNumber, value); }
		}

		string group;
		public string Group
		{
			get { return group; }
			set { SetProperty(ref group, value); }
		}

		string planName;
		public string PlanName
		{
			get { return planName; }
			set { SetProperty(ref planName, value); }
		}

		/// <summary>
		/// Set from outside. PopulatePlanInfo rebuilds a layout only if it has been set by the time
		/// plan data arrives.
		/// </summary>
		public StackLayout GenericBenefitsStackLayout { get; set; }
		public StackLayout IndividualAndFamilyBenefitsStackLayout { get; set; }

		string planCoverageText;
		public string PlanCoverageText
		{
			get { return planCoverageText; }
			set { SetProperty(ref planCoverageText, value); }
		}

		bool showLegend = true;
		public bool ShowLegend
		{
			get { return showLegend; }
			set { SetProperty(ref showLegend, value); }
		}

		List<MobileMemberDemographics> family;
		public List<MobileMemberDemographics> Family
		{
			get { return family; }
			private set { SetProperty(ref family, value); }
		}

		public ICommand OnLearnToSave => new Command(() => launcher.Browse("https://www.member-portal.example/getting-care"));

		bool hasSummaryOfBenefitsAndCoverage;
		public bool HasSummaryOfBenefitsAndCoverage
		{
			get { return hasSummaryOfBenefitsAndCoverage; }
			set { SetProperty(ref hasSummaryOfBenefitsAndCoverage, value); }
		}

		/// <summary>
		/// Starts as the string "*". Once plan data loads it is replaced by a GridLength, star or
		/// zero, so the summary column collapses when no summary is available.
		/// </summary>
		object summaryOfBenefitsAndCoverageWidth = "*";
		public object SummaryOfBenefitsAndCoverageWidth
		{
			get { return summaryOfBenefitsAndCoverageWidth; }
			set { SetProperty(ref summaryOfBenefitsAndCoverageWidth, value); }
		}

		ICommand onSummaryOfBenefitsAndCoverageClicked;
		public ICommand OnSummaryOfBenefitsAndCoverageClicked
		{
			get { return onSummaryOfBenefitsAndCoverageClicked; }
			set { SetProperty(ref onSummaryOfBenefitsAndCoverageClicked, value); }
		}

		bool hasFormulary;
		public bool HasFormulary
		{
			get { return hasFormulary; }
			set { SetProperty(ref hasFormulary, value); }
		}

		ICommand onFormularyClicked;
		public ICommand OnFormularyClicked
		{
			get { return onFormularyClicked; }
			set { SetProperty(ref onFormularyClicked, value); }
		}

		bool hasWellness;
		public bool HasWellness
		{
			get { return hasWellness; }
			set { SetProperty(ref hasWellness, value); }
		}

		ICommand onWellnessClicked;
		public ICommand OnWellnessClicked
		{
			get { return onWellnessClicked; }
			set { SetProperty(ref onWellnessClicked, value); }
		}

		bool hasDentalBenefit;
		public bool HasDentalBenefit
		{
			get { return hasDentalBenefit; }
			set { SetProperty(ref hasDentalBenefit, value); }
		}

		ICommand onDentalClicked;
		public ICommand OnDentalClicked
		{
			get { return onDentalClicked; }
			set { SetProperty(ref onDentalClicked, value); }
		}

		bool hasVisionBenefit;
		public bool HasVisionBenefit
		{
			get { return hasVisionBenefit; }
			set { SetProperty(ref hasVisionBenefit, value); }
		}

		bool isDentalPlan;
		public bool IsDentalPlan
		{
			get { return isDentalPlan; }
			set { SetProperty(ref isDentalPlan, value); }
		}

		/// <summary>
		/// Expects the argument to be a MobileMember. It stores that member's number and reloads
		/// everything for it, keeping IsLoading raised for the duration of the load.
		/// </summary>
		public virtual ICommand SelectedAccountChanged => new Command<object>(async (arg) =>
		{
			IsLoading = true;
			var member = arg as MobileMember;
			currentMemberNumber = member.Number;
			await LoadAsync(currentMemberNumber, true);
			IsLoading = false;
		});

		bool isMedicalPlan;
		public bool IsMedicalPlan
		{
			get { return isMedicalPlan; }
			set { SetProperty(ref isMedicalPlan, value); }
		}

		/// <summary>
		/// Number of the account last picked through SelectedAccountChanged. The initial load uses
		/// the session's member instead.
		/// </summary>
		string currentMemberNumber;

		bool hasDeductibles;
		public bool HasDeductibles
		{
			get { return hasDeductibles; }
			set { SetProperty(ref hasDeductibles, value); }
		}

		string genericBenefitsTitle;
		public string GenericBenefitsTitle
		{
			get { return genericBenefitsTitle; }
			set { SetProperty(ref genericBenefitsTitle, value); }
		}

		/// <summary>
		/// Initial load path: uses the session's active member number, or null when no Session is
		/// returned.
		/// </summary>
		protected override async Task CustomLoadAsync()
		{
			await LoadAsync(dependencyService.Get<Session>()?.ActiveMemberNumber, true);
		}

		bool hasBenefits;
		public bool HasBenefits
		{
			get { return hasBenefits; }
			set { SetProperty(ref hasBenefits, value); }
		}

		bool isInactivePlan;
		public bool IsInactivePlan
		{
			get { return isInactivePlan; }
			set { SetProperty(ref isInactivePlan, value); }
		}
		#endregion

		/// <summary>
		/// Services and the access token are resolved once here. The header text and back icon
		/// configure the base nav bar.
		/// </summary>
		public BenefitsPageViewModel(IDependencyService dependencyService) : base(dependencyService)
		{
			launcher = dependencyService.Get<Launcher>();
			appConfig = dependencyService.Get<IAppConfig>();
			accessToken = dependencyService.Get<Session>()?.AccessToken;
			memberDetailsService = dependencyService.Get<IMemberDetailsService>();

			HeaderText = "Plan Benefits";
			ShowBackIcon = true;
		}

		/// <summary>
		/// Replaces all loaded state for memberNumber. If the member or family fetch fails, it
		/// clears member and family and leaves every other property as it was. If benefits are
		/// missing, it still shows member info but marks the plan inactive.
		/// </summary>
		public virtual async Task LoadAsync(string memberNumber, bool isMemberNumberChange)
		{
			var getMemberBenefits = memberDetailsService.GetMemberBenefits(accessToken, memberNumber);
			var getMobileMemberAsync = memberDetailsService.GetMobileMemberAsync(accessToken, memberNumber);
			var getFamily = memberDetailsService.GetFamily(accessToken, memberNumber);
			// The three fetches are independent, so they run concurrently. Reading Result
			// afterwards cannot block, because WhenAll has completed all three.
			await Task.WhenAll(new Task[] { getMemberBenefits, getMobileMemberAsync, getFamily });

			var errorableMemberBenefits = getMemberBenefits.Result;
			var errorableMobileMember = getMobileMemberAsync.Result;
			var errorableFamily = getFamily.Result;
			// Benefits are not part of this check; a benefits failure is handled after member info
			// is shown.
			if (!Validate(errorableMobileMember, errorableFamily))
			{
				mobileMember = null;
				Family = null;
				return;
			}

			benefits = errorableMemberBenefits.Model;
			mobileMember = errorableMobileMember.Model;
			// Keeps family members with no term date or a term date after today, so one whose
			// coverage ends today is dropped.
			Family = errorableFamily.Model.Where(m => m.TermDate == null || m.TermDate > DateTime.Today)?.ToList();

			// Runs after the batch because it needs the member's plan and group ids. When the plan
			// or group is missing, null ids are passed.
			var getFormularyLink = await memberDetailsService.GetFormularyLink(accessToken, memberNumber, mobileMember.Plan?.Id, mobileMember.Group?.Id);
			formularyLink = getFormularyLink.Model;

			// Called before the benefits check, so the name, member ID, group and link commands
			// appear even for an inactive plan.
			PopulateMemberInfo();

			if (Error.IsError(errorableMemberBenefits) || benefits == null)
			{
				IsInactivePlan = true;
				// Clears the flags for the benefit sections. HasSummaryOfBenefitsAndCoverage,
				// HasVisionBenefit, HasDentalBenefit and the stack layouts keep their previous
				// values.
				HasBenefits = HasDeductibles = HasFormulary = HasWellness = IsDentalPlan = false;
				return;
			}

			IsInactivePlan = false;
			PopulatePlanInfo();
		}

		/// <summary>
		/// Builds the display strings. Each name part is lowered and then passed through
		/// ToTitleCase. A missing group yields "Group: " with nothing after it.
		/// </summary>
		void PopulateMemberInfo()
		{
			MemberName = $"{mobileMember.FirstName?.ToLower().ToTitleCase()} {mobileMember.LastName?.ToLower().ToTitleCase()}";
			MemberNumber = $"Member ID: {mobileMember.Number}";
			Group = $"Group: {mobileMember.Group?.Id}";
			PlanName = mobileMember.Plan?.Description;

			// The lambdas read formularyLink, mobileMember and accessToken when tapped, not when
			// built, so they use the state of the latest load. The PDF commands hand PdfPage a
			// function that starts the download, not a running task.
			OnFormularyClicked = new Command(() => launcher.Browse($"https://www.member-portal.example/{formularyLink.Url}"));
			OnWellnessClicked = new Command(async () => await NavigateToFile("Wellness", () => memberDetailsService.GetWellnessPdf(accessToken, mobileMember.Number, mobileMember.Plan?.Id, mobileMember.Group?.Id)));
			OnDentalClicked = new Command(() => launcher.Browse("http://deltadentalil.com/provider-search/dental/"));
			OnSummaryOfBenefitsAndCoverageClicked = new Command(async () => await NavigateToFile("Benefits and Coverage", () => memberDetailsService.GetSbcPdf(accessToken, mobileMember.Number)));
		}

		/// <summary>
		/// Runs only with non-null benefits. The dental check decides between medical and dental
		/// wording, whether the legend shows, and where the plan name comes from.
		/// </summary>
		void PopulatePlanInfo()
		{
			var starGridLength = "*".GetGridLength();
			var noStarGridLength = "0".GetGridLength();

			// True when at least one of the three tiers exists, even if all of its values are
			// blank.
			HasBenefits = benefits.TierOne != null || benefits.Preferred != null || benefits.NonPreferred != null;
			IsDentalPlan = benefits.IsDental();
			IsMedicalPlan = !IsDentalPlan;

			// For medical plans only, overrides the plan description set in PopulateMemberInfo
			// with the benefits name.
			PlanName = IsMedicalPlan ? benefits.Name : mobileMember.Plan?.Description;
			// Dates are formatted M/d/yyyy. With no CoveredUntil, the text ends in "- " with no
			// end date.
			PlanCoverageText = $"Covered {benefits.StartDate:M/d/yyyy} - {(benefits.CoveredUntil != null ? ((DateTime)benefits.CoveredUntil).ToString("M/d/yyyy") : "")}";
			HasSummaryOfBenefitsAndCoverage = benefits.IsSbcAvailable;
			SummaryOfBenefitsAndCoverageWidth = HasSummaryOfBenefitsAndCoverage ? starGridLength : noStarGridLength;

			HasFormulary = formularyLink?.IncludesPrescriptionBenefits ?? false;
			HasWellness = benefits.AreWellnessBenefitsAvailable;
			HasDentalBenefit = benefits.HasDentalBenefit;
			// PlanType is tested as a bit flag, so any plan type that includes the Vision bit
			// counts even when HasVisionBenefit is false.
			HasVisionBenefit = benefits.HasVisionBenefit || ((int)benefits.PlanType & (int)ComputedPlanType.Vision) > 0;

			ShowLegend = IsMedicalPlan;

			GenericBenefitsTitle = IsMedicalPlan ? "Doctor Visits" : "Dental Benefits";

			// True when any tier has a non-blank individual deductible or out-of-pocket max; a
			// missing tier counts as blank. Family amounts are not checked.
			HasDeductibles = !(string.IsNullOrWhiteSpace(benefits.TierOne?.IndividualDeductible) &&
							   string.IsNullOrWhiteSpace(benefits.TierOne?.IndividualOutOfPocketMax) &&
							   string.IsNullOrWhiteSpace(benefits.Preferred?.IndividualDeductible) &&
							   string.IsNullOrWhiteSpace(benefits.Preferred?.IndividualOutOfPocketMax) &&
							   string.IsNullOrWhiteSpace(benefits.NonPreferred?.IndividualDeductible) &&
							   string.IsNullOrWhiteSpace(benefits.NonPreferred?.IndividualOutOfPocketMax));

			var tier1 = benefits.TierOne;
			var preferred = benefits.Preferred;
			var nonPreferred = benefits.NonPreferred;

			// Clearing first keeps a reload after an account change from stacking old cards under
			// new ones.
			if (GenericBenefitsStackLayout != null)
			{
				GenericBenefitsStackLayout.Children.Clear();
				Bind(GetGenericBenefits(tier1, preferred, nonPreferred), GenericBenefitsStackLayout);
			}
			if (IndividualAndFamilyBenefitsStackLayout != null)
			{
				IndividualAndFamilyBenefitsStackLayout.Children.Clear();
				// Individual and family cards share one layout, with the individual card first.
				Bind(GetIndividualBenefits(tier1, preferred, nonPreferred), IndividualAndFamilyBenefitsStackLayout);
				Bind(GetFamilyBenefits(tier1, preferred, nonPreferred), IndividualAndFamilyBenefitsStackLayout);
			}
		}



		/// <summary>
		/// Adds one CardView holding a BenefitView per row; a null or empty list adds nothing.
		/// Lists from GetBenefitListItems always keep their heading rows, so these callers always
		/// add a card.
		/// </summary>
		static void Bind(List<Benefit> benefits, StackLayout stackLayout)
		{
			benefits = benefits ?? new List<Benefit>();

			if (!benefits.Any())
				return;

			var stackLayoutInner = new StackLayout { Orientation = StackOrientation.Vertical, Padding = new Thickness(16, 0, 16, 0), Spacing = 0 };

			foreach (var b in benefits)
			{
				// Rows with a title are headings and get no separator; value rows keep one.
				var benefitViewModel = new BenefitViewModel(b.Name, b.Description, b.Value, b.Tier2Value, string.IsNullOrWhiteSpace(b.Title), b.Title);
				stackLayoutInner.Children.Add(new BenefitView(benefitViewModel));
			}

			var cardView = new CardView { ChildView = stackLayoutInner };

			stackLayout.Children.Add(cardView);
		}

		/// <summary>
		/// The download function is passed along, not invoked, so nothing is fetched here.
		/// </summary>
		Task NavigateToFile(string pageTitle, Func<Task<Errorable<DownloadFileResult>>> GetDownloadTask)
		{
			return Navigation.PushAsync(new PdfPage(pageTitle, GetDownloadTask));
		}

		static List<Benefit> GetGenericBenefits(BenefitTier tier1, BenefitTier preferred, BenefitTier nonPreferred)
		{
			var benefits = new List<Benefit>();

			benefits.AddRange(GetBenefitListItems("Primary Care Visit", tier1?.PrimaryCareVisit, preferred?.PrimaryCareVisit, nonPreferred?.PrimaryCareVisit));
			benefits.AddRange(GetBenefitListItems("Specialist Visit", tier1?.SpecialtyVisit, preferred?.SpecialtyVisit, nonPreferred?.SpecialtyVisit));
			benefits.AddRange(GetBenefitListItems("Urgent/Convenient Care", tier1?.UrgentCare, preferred?.UrgentCare, nonPreferred?.UrgentCare));
			// Emergency care is the only benefit here that passes tier-2 values.
			benefits.AddRange(GetBenefitListItems("Emergency Care", tier1?.EmergencyCare, preferred?.EmergencyCare, nonPreferred?.EmergencyCare, tier1?.EmergencyCareTier2, preferred?.EmergencyCareTier2, nonPreferred?.EmergencyCareTier2));

			return benefits;
		}

		static List<Benefit> GetIndividualBenefits(BenefitTier tier1, BenefitTier preferred, BenefitTier nonPreferred)
		{
			var benefits = new List<Benefit>();
			benefits.AddRange(GetBenefitListItems("Individual Deductible", tier1?.IndividualDeductible, preferred?.IndividualDeductible, nonPreferred?.IndividualDeductible));
			benefits.AddRange(GetBenefitListItems("Individual Out-of-Pocket Max", tier1?.IndividualOutOfPocketMax, preferred?.IndividualOutOfPocketMax, nonPreferred?.IndividualOutOfPocketMax));

			return benefits;
		}

		static List<Benefit> GetFamilyBenefits(BenefitTier tier1, BenefitTier preferred, BenefitTier nonPreferred)
		{
			var benefits = new List<Benefit>();
			benefits.AddRange(GetBenefitListItems("Family Deductible", tier1?.FamilyDeductible, preferred?.FamilyDeductible, nonPreferred?.FamilyDeductible));
			benefits.AddRange(GetBenefitListItems("Family Out-of-Pocket Max", tier1?.FamilyOutOfPocketMax, preferred?.FamilyOutOfPocketMax, nonPreferred?.FamilyOutOfPocketMax));

			return benefits;
		}

		/// <summary>
		/// Builds a heading row plus Tier 1, In-Network and Out-of-Network rows, then keeps the
		/// heading and only those tier rows whose Value is non-blank. For example, tier1Value null,
		/// preferredValue "$20" and nonPreferredValue "" yield the heading and the In-Network row.
		/// A tier-2 value on its own does not keep a row.
		/// </summary>
		static List<Benefit> GetBenefitListItems(string title, string tier1Value, string preferredValue, string nonPreferredValue, string tier1Tier2Value = null, string preferredTier2Value = null, string nonPreferredTier2Value = null, string tier1Description = null, string preferredDescription = null, string nonPreferredDescription = null)
		{
			return new List<Benefit>
			{
				new Benefit(null, null, null, null, title),
				new Benefit("Tier 1", tier1Description, tier1Value, tier1Tier2Value),
				new Benefit("In-Network", preferredDescription, preferredValue, preferredTier2Value ),
				new Benefit("Out-of-Network", nonPreferredDescription, nonPreferredValue, nonPreferredTier2Value)
			}.Where(b => b.IsValid).ToList();
		}

		class Benefit
		{
			public Benefit(string name, string description, string value, string tier2Value, string title = null)
			{
				Name = name;
				Description = description;
				Value = value;
				Tier2Value = tier2Value;
				Title = title;
			}

			public string Name { get; set; }
			public string Description { get; set; }
			public string Value { get; set; }
			public string Tier2Value { get; set; }
			public string Title { get; set; }

			/// <summary>
			/// A row survives filtering if it has a value or is a heading. Tier2Value and
			/// Description are not considered.
			/// </summary>
			public bool IsValid => !string.IsNullOrWhiteSpace(Value) || !string.IsNullOrWhiteSpace(Title);
		}
	}
}

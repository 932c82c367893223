/*
 * Loads the details of one drug by name and formulary id and, at the same time, the active
 * member's benefits, then lists the returned drug entries with one of them selected. It also
 * builds a command that opens a pharmacy-finder web page, whose base URI depends on whether the
 * member's plan type is Medicare. DrugName and DrugFormularyId must be set before CustomLoadAsync
 * runs, because the request is built from them. The session token and member number are read only
 * once, in the constructor.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using GALNONIX.Api.Drugs.Contracts;
using GALNONIX.Mobile.TorbeMex.Helpers;
using GALNONIX.Mobile.TorbeMex.Models;
using GALNONIX.Mobile.TorbeMex.Services;
using GALNONIX.Mobile.Shared;
using GALNONIX.Mobile.Shared.Helpers;
using GALNONIX.Mobile.Shared.Models;
using GALNONIX.Mobile.Shared.Services;
using Xamarin.Forms;

namespace GALNONIX.Mobile.TorbeMex.ViewModels.Care
{
	public class DrugInfoPageViewModel : BaseNavBarViewModel
	{
		readonly string accessToken;
		readonly string activeMemberNumber;
		readonly IMemberDetailsService memberDetailsService;
		readonly IDrugService drugService;
		readonly Launcher appLauncher;
		readonly IAppConfig appConfig;

		#region Constructors

		public DrugInfoPageViewModel()
			: this(new DependencyServiceWrapper())
		{
		}

		public DrugInfoPageViewModel(IDependencyService dependencyService)
			: base(dependencyService)
		{
			// Both session values are captured once here; if no Session is registered, null is
			// stored and later passed to the service calls as is.
			accessToken = dependencyService.Get<Session>()?.AccessToken;
			activeMemberNumber = dependencyService.Get<Session>()?.ActiveMemberNumber;
			memberDetailsService = dependencyService.Get<IMemberDetailsService>();
			drugService = dependencyService.Get<IDrugService>();
			appLauncher = dependencyService.Get<Launcher>();
			appConfig = dependencyService.Get<IAppConfig>();

			ShowBackIcon = true;
			HeaderText = "Drug Info";
		}

		#endregion Constructors

		string drugName;
		public string DrugName
		{
			get => drugName;
			set => SetProperty(ref drugName, value);
		}

		int drugFormularyId;
		public int DrugFormularyId
		{
			get => drugFormularyId;
			set => SetProperty(ref drugFormularyId, value);
		}

		List<DrugModel> drugs;
		public List<DrugModel> Drugs {
			get => drugs;
			private set => SetProperty(ref drugs, value);
		}

		DrugModel selectedDrug;
		public DrugModel SelectedDrug {
			get => selectedDrug;
			set => SetProperty(ref selectedDrug, value);
		}

		public virtual ICommand OnDrugFilterChanged {
			get {
				return new Command<object>((sender) => {
					DrugModel drugModel = sender is DrugModel ? (DrugModel)sender : null;
					// The incoming drug replaces the selection only when its DosageName differs
					// from the current one. A non-DrugModel argument becomes null, which replaces
					// the selection whenever the current DosageName is not null.
					SelectedDrug = drugModel?.DosageName != SelectedDrug.DosageName ? drugModel : SelectedDrug;
				});
			}
		}

		ICommand onFindAPharmacyClicked;
		/// <summary>
		/// Stays unset until CustomLoadAsync gets past validation, so the command exists only after
		/// a successful load.
		/// </summary>
		public ICommand OnFindAPharmacyClicked { get => onFindAPharmacyClicked; set => SetProperty(ref onFindAPharmacyClicked, value); }

		protected override async Task CustomLoadAsync()
		{
			// The year comes from the device clock, so the lookup always targets the current
			// calendar year.
			var request = new DrugDetailSearchRequest {
				DrugName = DrugName,
				FormularyId = DrugFormularyId,
				Year = System.DateTime.Now.Year
			};

			// Both calls are started before anything is awaited, so they run concurrently; WhenAll
			// then waits for both, and reading Result afterwards does not block.
			var getDrugDetail = drugService.GetDetail(accessToken, request);
			var getMemberBenefits = memberDetailsService.GetMemberBenefits(accessToken, activeMemberNumber);
			await Task.WhenAll(getDrugDetail, getMemberBenefits);

			var drugDetailResult = getDrugDetail.Result;
			var memberBenefitsResult = getMemberBenefits.Result;
			// If validation fails, Drugs, SelectedDrug and the pharmacy command keep their
			// previous values.
			if (!Validate(drugDetailResult, memberBenefitsResult))
				return;

			var drugDetailSearchResponse = drugDetailResult.Model;
			var memberBenefits = memberBenefitsResult.Model;

			// A null drug list becomes an empty list, so Drugs is never null here and SelectedDrug
			// becomes null when there are no results.
			Drugs = drugDetailSearchResponse.Drugs?.Select(d => new DrugModel(d)).ToList() ?? new List<DrugModel>();
			SelectedDrug = Drugs?.FirstOrDefault();

			const string findAPharmacy = "find-a-pharmacy";
			bool isMedicare = memberBenefits.PlanType.IsMedicare();
			// The path segment is appended directly to the configured URI with no separator, so
			// any needed slash must already be part of that URI.
			var target = isMedicare ? $"{appConfig.MedicareUri}{findAPharmacy}" : $"{appConfig.HaOrgUri}{findAPharmacy}";

			// The lambda captures target, so the destination is fixed per load and changes only
			// when CustomLoadAsync runs again.
			OnFindAPharmacyClicked = new Command(() => appLauncher.Browse(target));
		}
	}
}

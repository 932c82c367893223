/*
 * Looks up the active member's drug formulary id when the page loads. Its search command opens a
 * modal drug search scoped to that id. When a name is picked, the selected text is shown and a
 * drug info page is pushed for that name and formulary. drugFormularyId stays 0 until the load
 * succeeds, and also if the response carries no id.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using GALNONIX.Api.Drugs.Contracts;
using GALNONIX.Api.Members.Contracts;
using GALNONIX.Mobile.TorbeMex.Services;
using GALNONIX.Mobile.TorbeMex.Views.Care;
using GALNONIX.Mobile.Shared.Services;
using Xamarin.Forms;

namespace GALNONIX.Mobile.TorbeMex.ViewModels.Care
{
	public class DrugsPageViewModel : BaseNavBarViewModel
	{
		readonly IMemberDetailsService memberDetailsService;

		readonly Dictionary<string, MobileMember> availableMobileMembers;
		readonly string accessToken;
		readonly string activeMemberNumber;
		int drugFormularyId;

		public DrugsPageViewModel()
			: this(new DependencyServiceWrapper())
		{
		}

		public DrugsPageViewModel(IDependencyService dependencyService)
			: base(dependencyService)
		{
			memberDetailsService = dependencyService.Get<IMemberDetailsService>();
			availableMobileMembers = dependencyService.Get<Session>()?.AvailableMobileMembers;
			accessToken = dependencyService.Get<Session>()?.AccessToken;
			activeMemberNumber = dependencyService.Get<Session>()?.ActiveMemberNumber;

			ShowBackIcon = true;
			ShowHeaderBottomDividerBar = false;
			HeaderText = "Find Care";
		}

		string drugNameText = "Drug Name";
		public string DrugNameText {
			get => drugNameText;
			set => SetProperty(ref drugNameText, value);
		}

		protected override async Task CustomLoadAsync()
		{
			// The member is found by scanning the session's pairs for the key equal to the active
			// member number. The plan and group ids are then read null-safe, so either one may be
			// null in the request.
			var currentMobileMember = availableMobileMembers.FirstOrDefault(amm => amm.Key == activeMemberNumber).Value;
			var selectedMemberPlanId = currentMobileMember.Plan?.Id;
			var selectedMemberGroupId = currentMobileMember.Group?.Id;
			var result = await memberDetailsService.GetFormularyLink(accessToken, activeMemberNumber, selectedMemberPlanId, selectedMemberGroupId);
			if (!Validate(result))
				return;
			
			// A missing model or a missing id both fall back to 0.
			drugFormularyId = result.Model?.DrugFormularyId ?? 0;
		}

		public ICommand DrugSearchCommand {
			get {
				// The getter builds a new Command on every access.
				return new Command(async () => {
					var drugSearchPg = new DrugSearchPage(drugFormularyId);
					// The handler is attached before the modal page is pushed, so it is in place
					// when the search finishes. It reads drugFormularyId when it runs, not when
					// the page was created.
					drugSearchPg.Finished += async (object sender, string selectedText, Name drugName) => {
						// DrugNameText is overwritten even when the selection is empty or null; in
						// that case only the navigation to the info page is skipped.
						DrugNameText = selectedText;

						if (!string.IsNullOrEmpty(selectedText))
						{
							var drugInfoPg = new DrugInfoPage(selectedText, drugFormularyId);
							await Navigation.PushAsync(drugInfoPg);
						}
					};

					await Navigation.PushModalAsync(drugSearchPg);
				});
			}
		}
	}
}

/*
 * Backs the provider filter page with two copies of every filter value: editable properties bound
 * to the page, and private applied fields that hold the last committed choice. CustomLoadAsync
 * copies the applied values into the editable ones, so edits left without Apply are discarded the
 * next time the page loads. ApplyCommand copies the editable values back, closes the modal and
 * raises Finished with this model. The Cancel action closes the modal and raises Finished with
 * null. ResetCommand changes only the editable values, so a reset takes effect only after Apply.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using GALNONIX.Mobile.TorbeMex.Services;
using Xamarin.Forms;

namespace GALNONIX.Mobile.TorbeMex.ViewModels.Care
{
	public class FilterPageViewModel : BaseNavBarViewModel
	{
		const string Any = "Any";
		const string All = "All";

		/// <summary>
		/// Handlers receive this model after Apply and null after Cancel, which lets them tell the
		/// two apart.
		/// </summary>
		public event FilterFinishedEventHandler Finished;
		public delegate void FilterFinishedEventHandler(object sender, FilterPageViewModel model);

		public FilterPageViewModel()
		{
			HeaderText = "Filter";
			ActionButtonText = "Cancel";

			// The modal is closed before Finished is raised, so handlers run after the page has
			// been popped.
			NavBarActionCommand = new Command(async () => {
				await Navigation.PopModalAsync();
				Finished?.Invoke(this, null);
			});
		}

		/// <summary>
		/// IsFacilitySearch, IsDistanceSearch and ShowTierOneOption are not saved, restored or
		/// reset by the commands here; only the caller sets them.
		/// </summary>
		bool isFacilitySearch;
		public bool IsFacilitySearch {
			get => isFacilitySearch;
			set => SetProperty(ref isFacilitySearch, value);
		}

		bool isDistanceSearch;
		public bool IsDistanceSearch {
			get => isDistanceSearch;
			set => SetProperty(ref isDistanceSearch, value);
		}

		/// <summary>
		/// The applied fields keep their values between loads of the same instance. Their initial
		/// values are false, Any distance, All gender, Any language and null affiliations.
		/// </summary>
		bool appliedIsAcceptingNewPatients;

		bool isAcceptingNewPatients;
		public bool IsAcceptingNewPatients {
			get => isAcceptingNewPatients;
			set => SetProperty(ref isAcceptingNewPatients, value);
		}

		bool showTierOneOption;
		public bool ShowTierOneOption {
			get => showTierOneOption;
			set => SetProperty(ref showTierOneOption, value);
		}

		bool appliedIsTierOneOnly;

		bool isTierOneOnly;
		public bool IsTierOneOnly {
			get => isTierOneOnly;
			set => SetProperty(ref isTierOneOnly, value);
		}

		string appliedDistance = Any;

		string distance;
		public string Distance {
			get => distance;
			set => SetProperty(ref distance, value);
		}

		string appliedGender = All;

		string gender;
		public string Gender {
			get => gender;
			set => SetProperty(ref gender, value);
		}

		string appliedLanguage = Any;

		string language;
		public string Language {
			get => language;
			set => SetProperty(ref language, value);
		}

		/// <summary>
		/// Each access returns a new command; it stores the picked string as Language without
		/// checking it against Languages.
		/// </summary>
		public virtual ICommand LanguageSelectedIndexChanged {
			get {
				return new Command<string>(arg => {
					Language = arg;
				});
			}
		}

		/// <summary>
		/// The list of language choices is separate from the selected Language and is not touched
		/// by Reset, Apply or load.
		/// </summary>
		ObservableCollection<string> languages = new ObservableCollection<string>();
		public ObservableCollection<string> Languages {
			get => languages;
			set => SetProperty(ref languages, value);
		}

		string appliedHospitalAffiliation;

		string hospitalAffiliation;
		public string HospitalAffiliation {
			get => hospitalAffiliation;
			set => SetProperty(ref hospitalAffiliation, value);
		}

		string appliedMedicalGroupAffiliation;

		string medicalGroupAffiliation;
		public string MedicalGroupAffiliation {
			get => medicalGroupAffiliation;
			set => SetProperty(ref medicalGroupAffiliation, value);
		}

		public ICommand ResetCommand {
			get {
				// The values set here match the initial applied defaults, so Reset followed by
				// Apply restores the starting filter.
				return new Command(() => {
					IsAcceptingNewPatients = false;
					IsTierOneOnly = false;
					Distance = Any;
					Gender = All;
					Language = Any;
					HospitalAffiliation = null;
					MedicalGroupAffiliation = null;
				});
			}
		}

		public ICommand ApplyCommand {
			get {
				return new Command(async () => {
					// All seven values are committed before the modal closes and Finished is
					// raised, so handlers reading this model see the new state.
					appliedIsAcceptingNewPatients = IsAcceptingNewPatients;
					appliedIsTierOneOnly = IsTierOneOnly;
					appliedDistance = Distance;
					appliedGender = Gender;
					appliedLanguage = Language;
					appliedHospitalAffiliation = HospitalAffiliation;
					appliedMedicalGroupAffiliation = MedicalGroupAffiliation;
					await Navigation.PopModalAsync();
					Finished?.Invoke(this, this);
				});
			}
		}

		/// <summary>
		/// The editable values are restored synchronously from the applied fields, so the method
		/// returns an already completed task.
		/// </summary>
		protected override Task CustomLoadAsync()
		{
			IsAcceptingNewPatients = appliedIsAcceptingNewPatients;
			IsTierOneOnly = appliedIsTierOneOnly;
			Distance = appliedDistance;
			Gender = appliedGender;
			Language = appliedLanguage;
			HospitalAffiliation = appliedHospitalAffiliation;
			MedicalGroupAffiliation = appliedMedicalGroupAffiliation;
			return Task.CompletedTask;
		}
	}
}

/*
 * Drives the doctor search form. A specialty picker and a name search page are each shown modally,
 * and their choices come back through Finished events into fields that ViewResultsCommand passes
 * to the inherited ViewResults. CustomLoadAsync creates both pages once. It then asks the provider
 * search service for criteria options built from the member's plan data and shows an external
 * directory link when one comes back. PCP-change mode for both pages is fixed by whether PcpChange
 * has a member number at the first load.
 */
using GALNONIX.Api.Members.Contracts;
using GALNONIX.Api.Providers.Contracts;
using GALNONIX.Mobile.TorbeMex.Services;
using GALNONIX.Mobile.TorbeMex.Views.Care;
using GALNONIX.Mobile.Shared.Helpers;
using GALNONIX.Mobile.Shared.Models;
using GALNONIX.Mobile.Shared.Services;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace GALNONIX.Mobile.TorbeMex.ViewModels.Care
{
    public class DoctorsPageViewModel : ProvidersPageViewModel
    {
        DoctorSpecialityPickerPage doctorSpecialityPickerPage;
        DoctorSearchPage doctorSearchPage;
       

        public const string AllSpecialties = "All Specialties";
        /// <summary>
        /// DoctorSearchPageViewModel uses this text for its starting entry, and the Finished
        /// handler compares against it to clear DoctorText.
        /// </summary>
        public const string AllDoctors = "All Doctors";

        (ProviderTypeOption type, Specialty specialty)? selectedProviderTypeOptionAndSpecialty = null;
        /// <summary>
        /// Together with the specialty tuple above, this holds the latest picks from the two modal
        /// pages. A null value means nothing has been chosen, and it is passed to ViewResults as it
        /// stands.
        /// </summary>
        SearchByNameResult selectedSearchByNameResult = null;

        private string specialtyText = AllSpecialties;
        public string SpecialtyText
        {
            get => specialtyText;
            set => SetProperty(ref specialtyText, value);
        }
        /// <summary>
        /// Pushes the picker page that CustomLoadAsync creates, so this relies on the load having
        /// run first.
        /// </summary>
        public ICommand PickSpecialtyCommand
        {
            get
            {
                return new Command(async () =>
                {
                    await PushModalAsync(doctorSpecialityPickerPage);
                });
            }
        }

        string doctorText;
        public string DoctorText
        {
            get => doctorText;
            set => SetProperty(ref doctorText, value);
        }
        public ICommand DoctorSearchCommand
        {
            get
            {
                return new Command(async () =>
                {
                    await PushModalAsync(doctorSearchPage);
                });
            }
        }
        public ICommand ViewResultsCommand
        {
            get
            {
                return new Command(async () =>
                {                 
                    // The selections go through unchanged, including nulls for filters that were
                    // never picked.
                    await ViewResults(
                        false,
                        selectedSearchByNameResult,
                        selectedProviderTypeOptionAndSpecialty);
                });
            }
        }

        /// <summary>
        /// Set only after a successful criteria lookup. The launch command browses to whatever this
        /// holds.
        /// </summary>
        string externalNetworkUrl;
        bool showExternalNetwork;
        public bool ShowExternalNetwork
        {
            get => showExternalNetwork;
            set => SetProperty(ref showExternalNetwork, value);
        }

        public virtual ICommand OnSearchExternalNetworkClicked
        {
            get
            {
                return new Command(() =>
                {
                    dependencyService.Get<Launcher>().Browse(externalNetworkUrl);
                });
            }
        }

        bool showTabs = true;
        public bool ShowTabs
        {
            get => showTabs;
            set => SetProperty(ref showTabs, value);
        }

        protected override async Task CustomLoadAsync()
        {
            await base.CustomLoadAsync();

            // True when PcpChange carries a non-empty member number. It is only used while
            // creating the pages, so later loads do not change the mode.
            var isPcpChange = !string.IsNullOrEmpty(PcpChange?.MemberNumber);
            
            // The null checks make later loads reuse the same pages, each with a single Finished
            // handler, so earlier picks stay in place.
            if (doctorSpecialityPickerPage == null)
            {
                doctorSpecialityPickerPage = new DoctorSpecialityPickerPage(isPcpChange);
                doctorSpecialityPickerPage.Finished += (sender, selectedText, selectedValue) =>
                      {
                          // A null text means the picker closed without a choice, so the previous
                          // specialty and its value are kept.
                          if (selectedText == null)
                              return;

                          SpecialtyText = selectedText;
                          selectedProviderTypeOptionAndSpecialty = selectedValue;

                      };
            }

            if (doctorSearchPage == null)
            {
                doctorSearchPage = new DoctorSearchPage(PcpChange);
                doctorSearchPage.Finished += (sender, selectedText, selected) =>
                      {
                          if (selectedText == null)
                              return;

                          // Choosing the All Doctors entry leaves DoctorText null, so the field
                          // shows empty instead of that label.
                          DoctorText = selectedText == AllDoctors ? null : selectedText;
                          selectedSearchByNameResult = selected;

                      };
            }
            // When the lookup fails, Validate returns false and the external network fields keep
            // their previous values.
            var errorableExternalNetworkUrl = await GetErrorableExternalNetworkUrlAsync();
            if (!Validate(errorableExternalNetworkUrl))
                return;

            ShowExternalNetwork = !string.IsNullOrWhiteSpace(errorableExternalNetworkUrl.Model);
            externalNetworkUrl = errorableExternalNetworkUrl.Model;
        }

        /// <summary>
        /// Wraps the criteria lookup. On failure the error is copied into a new
        /// Errorable&lt;string&gt; whose model stays null. On success the model is the external
        /// directory URL, or null when any link in that chain is missing.
        /// </summary>
        private async Task<Errorable<string>> GetErrorableExternalNetworkUrlAsync()
        {
            var session = dependencyService.Get<Session>();
            var providerSearchService = dependencyService.Get<IProviderSearchService>();
            var errorableString = new Errorable<string>(null);

            // Directory, group and plan are read with ?., so a missing part passes null instead of
            // throwing; member itself must be set.
            var criteriaParameters = new GetCriteriaParameters(
               member.Directory?.Id,
               member.Group?.Id,
               member.Subgroup,
               member.Plan?.Id,
               member.Plan?.Type,
               member.Entity,
               member.IsOutOfArea);

            var criteriaOptions = await providerSearchService.GetCriteriaOptionsAsync(session.AccessToken, criteriaParameters);
            if (!Validate(criteriaOptions))
            {
                ServiceHelpers.InjectErrorFrom(errorableString, criteriaOptions);
                return errorableString;
            }

            errorableString.Model = criteriaOptions.Model?.ExternalDirectory?.Url;
            return errorableString;
        }
    }
}

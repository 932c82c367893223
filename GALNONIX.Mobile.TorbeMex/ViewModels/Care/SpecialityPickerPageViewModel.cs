/*
 * Builds a picker list of provider types and specialties from the provider-search criteria options
 * for the active member. CustomLoadAsync loads the member, turns its directory, group, plan and
 * area data into criteria, and fetches the options. It then adds rows in a fixed order: an
 * optional "all specialties" row, a "Popular" heading with the eligible provider types, and a
 * "Specialties" heading with each visible specialty under those types. Each row carries a nullable
 * tuple identifying what was picked.
 */
using GALNONIX.Api.Providers.Contracts;
using GALNONIX.Mobile.TorbeMex.Services;
using GALNONIX.Mobile.Shared.Helpers;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace GALNONIX.Mobile.TorbeMex.ViewModels.Care
{
    /// <summary>
    /// Row values: null for the all-specialties row and for headings, (type, null) for a provider
    /// type, and (type, specialty) for a specialty.
    /// </summary>
    public class SpecialityPickerPageViewModel : PickerPageViewModel<(ProviderTypeOption ProviderType, Specialty Specialty)?>
    {
        private readonly string allSpecialtiesLabel;
        private readonly List<ProviderType> includedProviderTypes;
        private bool isPcpChange;

        public SpecialityPickerPageViewModel(string allSpecialtiesLabel, bool isPcpChange, List<ProviderType> includedProviderTypes)
        {
            this.allSpecialtiesLabel = allSpecialtiesLabel;
            this.isPcpChange = isPcpChange;
            // A null list becomes empty. Only provider types in this list are shown, so an empty
            // list leaves just the optional all-specialties row.
            this.includedProviderTypes = includedProviderTypes ?? new List<ProviderType>();
        }

        protected override async Task CustomLoadAsync()
        {
            var session = dependencyService.Get<Session>();
            var memberDetailsService = dependencyService.Get<IMemberDetailsService>();
            var providerSearchService = dependencyService.Get<IProviderSearchService>();

            var memberResult = await memberDetailsService.GetMobileMemberAsync(session.AccessToken, session.ActiveMemberNumber);

            if (!Validate(memberResult))
            {
                return;
            }

            var member = memberResult.Model;
            var criteriaParameters = new GetCriteriaParameters(
                                                             member.Directory.Id,
                                                             member.Group.Id,
                                                             member.Subgroup,
                                                             member.Plan.Id,
                                                             member.Plan.Type,
                                                             member.Entity,
                                                             member.IsOutOfArea);

            // For a primary-care change, the criteria are narrowed to primary care physicians
            // before the options are fetched.
            if (isPcpChange)
            {
                criteriaParameters.ProviderType = ProviderType.PrimaryCarePhysician;
            }

            var optionsResult = await providerSearchService.GetCriteriaOptionsAsync(session.AccessToken, criteriaParameters);

            if (!Validate(optionsResult))
            {
                return;
            }

            // The all-specialties row is added before the provider types are checked, so it
            // appears even when the service returns none.
            if (!string.IsNullOrWhiteSpace(allSpecialtiesLabel))
            {
                AddOption(new PickerViewModel<(ProviderTypeOption ProviderType, Specialty Specialty)?>(null)
                {
                    TextColor = dependencyService.Get<Mobile.Shared.Themer>().PrimaryColor,
                    Text = allSpecialtiesLabel,
                    IsSelectable = true
                });
            }

            if (optionsResult.Model.ProviderTypes == null || !optionsResult.Model.ProviderTypes.Any())
            {
                return;
            }

            // Keeps types that are in the included list and have at least one non-null specialty
            // flagged ShowInDirectory, sorted by name. Example: A has a visible x and a hidden y,
            // B has only a hidden w, and C is not included, so only A remains.
            var topProviderTypeOptions = optionsResult.Model.ProviderTypes
                .Where(pto => includedProviderTypes.Contains(pto.Type))
                .Where(pto => pto.Specialties != null)
                .Where(pto => pto.Specialties.Any(s => s != null && s.ShowInDirectory))
                .OrderBy(pto => pto.Name)
                .ToList();

            if (!topProviderTypeOptions.Any())
            {
                return;
            }
            

            AddHeading("Popular");

            topProviderTypeOptions.ForEach(pt =>
            {
                AddProviderTypeOption(pt);
            });

            // Flattens the kept types into (type, specialty) pairs, keeping only visible
            // specialties. A specialty offered under two types appears twice, once with each type.
            var specialties = new List<(ProviderTypeOption ProviderOption, Specialty Specialty)>();

            topProviderTypeOptions.ForEach(pto =>
            {
                pto.Specialties
                .Where(s => s != null)
                .Where(s => s.ShowInDirectory)
                .ToList()
                .ForEach(s => {
                    specialties.Add((pto, s));
                });
            });

            if (!specialties.Any())
            {
                return;
            }
            AddHeading("Specialties");

            // Sorted by specialty name across all types. For example, A with Surgery and B with
            // Allergy list Allergy (B) before Surgery (A).
            specialties
                .OrderBy(ptos => ptos.Specialty.Name)
                .ToList()
                .ForEach(ptos =>
                {
                    AddSpecialty(ptos.ProviderOption, ptos.Specialty);
            });


        }

        /// <summary>
        /// Headings carry a null value and are bold, large and not selectable, so they only label
        /// the groups below them.
        /// </summary>
        private void AddHeading(string text)
        {
            AddOption(new PickerViewModel<(ProviderTypeOption ProviderType, Specialty Specialty)?>(null)
            {
                FontAttributes = FontAttributes.Bold,
                FontSize = "Large".ToFontSize(),
                Text = text,
                IsSelectable = false
            });
        }

        private void AddProviderTypeOption(ProviderTypeOption pto)
        {
            // A provider-type row carries the type with a null specialty, meaning every specialty
            // under that type.
            AddOption(new PickerViewModel<(ProviderTypeOption ProviderType, Specialty Specialty)?>((pto, null))
            {
                Text = pto.Name,
                IsSelectable = true
            });
        }

        private void AddSpecialty(ProviderTypeOption pto, Specialty s)
        {
            AddOption(new PickerViewModel<(ProviderTypeOption ProviderType, Specialty Specialty)?>((pto, s))
            {
                Text = s.Name,
                IsSelectable = true
            });
        }
    }
}

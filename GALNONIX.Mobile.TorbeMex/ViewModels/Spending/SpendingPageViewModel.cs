/*
 * Builds the spending page by filling StackLayout with views made from the member's spending
 * response. LoadAsync is the single path: CustomLoadAsync, the account picker and the period
 * picker all call it with a member number, an optional period key, and a flag telling it whether
 * to rebuild the period list. currentMemberNumber holds the account chosen in the picker, so later
 * period changes load for that member instead of the session's active member.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using GALNONIX.Api.Members.Contracts;
using GALNONIX.Api.Members.Contracts.Spending;
using GALNONIX.Mobile.TorbeMex.Services;
using GALNONIX.Mobile.TorbeMex.Views.Spending;
using GALNONIX.Mobile.Shared.Models;
using GALNONIX.Mobile.Shared.ViewModels;
using Xamarin.Forms;

namespace GALNONIX.Mobile.TorbeMex.ViewModels.Spending
{
    public class SpendingPageViewModel : BaseNavBarViewModel
    {
        string periodPickerTitle;
        List<PeriodViewModel> benefitPeriods;

        string currentMemberNumber;

        public SpendingPageViewModel()
        {
            ShowBackIcon = true;
            HeaderText = "Spending";
        }

        /// <summary>
        /// Clears the layout, fetches spending for the given member and period, then adds a label
        /// with the end date of the period and one TierView per tier. StackLayout must be set
        /// before this is called.
        /// </summary>
        public virtual async Task LoadAsync(string selectedBenefitPeriodKey, string memberNumber, bool isMemberNumberChange)
        {
            StackLayout.Children.Clear();

            var errorableSpending = await DependencyService.Get<IMemberDetailsService>().GetSpendingAsync(DependencyService.Get<Session>()?.AccessToken, memberNumber, selectedBenefitPeriodKey);

            // When validation fails, the period list is cleared and the layout stays empty.
            if (!Validate(errorableSpending))
            {
                BenefitPeriods?.Clear();
                return;
            }

            var spending = errorableSpending.Model;

            var allPeriods = spending.AvailableBenefitPeriodDetails.Select(p => new PeriodViewModel(p)).ToList();
            // The picker title comes from the period that the response reports as current, not
            // from the requested key. A null key therefore shows whichever period the service
            // chose.
            var selectedPeriod = allPeriods.FirstOrDefault(p => p.Key == spending.BenefitPeriodKey);
            PeriodPickerTitle = selectedPeriod?.Value;

            // The list is rebuilt only when the member changes. Selecting a period keeps the
            // existing list and shows only a new title.
            if (isMemberNumberChange)
            {
                BenefitPeriods = allPeriods.ToList();
            }

            Period period = null;
            // The requested period is used when the response contains it. Otherwise the first
            // entry in the dictionary is used, and if there are none, no end-date label is added.
            if (selectedBenefitPeriodKey != null && spending.AvailableBenefitPeriodDetails.ContainsKey(selectedBenefitPeriodKey))
            {
                period = spending.AvailableBenefitPeriodDetails[selectedBenefitPeriodKey];
            }
            else if (spending.AvailableBenefitPeriodDetails.Any())
            {
                period = spending.AvailableBenefitPeriodDetails.First().Value;
            }

            if (period != null)
            {
                var expiration = period.TermDate;

                AppendView(new Label()
                {
                    Text = $"This plan year ends and values reset on {expiration.ToString("d")}."
                });
            }

            if (spending.Tiers?.Any() == true)
            {
                spending.Tiers.ForEach(t => 
                {
                    // Every tier receives the same triple-tier HMO flag, computed from the whole
                    // response.
                    AppendView(
                        new TierView(t, spending.IsTripleTierHmo(), false));
                });
            }
            else
            {
                AppendView(new Label()
                {
                    Text = "No information was found for this plan's benefit period."
                });
            }
        }

        protected override async Task CustomLoadAsync()
        {
            // The first load uses no period key and counts as a member change, so the period list
            // is filled for the session's active member.
            await LoadAsync(null, DependencyService.Get<Session>()?.ActiveMemberNumber, true);
        }

        public StackLayout StackLayout { get; set; }

        public string PeriodPickerTitle
        {
            get
            {
                return periodPickerTitle;
            }

            private set
            {
                SetProperty(ref periodPickerTitle, value);
            }
        }

        public List<PeriodViewModel> BenefitPeriods
        {
            get
            {
                return benefitPeriods;
            }

            private set
            {
                SetProperty(ref benefitPeriods, value);
            }
        }

        /// <summary>
        /// Stores the chosen member's number and reloads from that member's default period with a
        /// fresh period list, showing the loading state while it runs.
        /// </summary>
        public virtual ICommand SelectedAccountChanged => new Command<object>(async (arg) =>
        {
            IsLoading = true;

            var member = arg as MobileMember;
            currentMemberNumber = member.Number;
            await LoadAsync(null, currentMemberNumber, true);

            IsLoading = false;
        });

        public virtual ICommand SelectedIndexChanged => new Command<object>(async (arg) =>
        {
            IsLoading = true;

            var period = arg as PeriodViewModel;
            // The member picked in the account picker takes precedence. Before any pick, the
            // session's active member number is used.
            var memberNumber = currentMemberNumber ?? (DependencyService.Get<Session>()?.ActiveMemberNumber);

            await LoadAsync(period?.Key, memberNumber, false);

            IsLoading = false;
        });
        
        void AppendView(View view)
        {
            StackLayout.Children.Add(view);
        }
    }
}

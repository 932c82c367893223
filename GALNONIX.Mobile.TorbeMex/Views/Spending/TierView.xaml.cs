/*
 * Builds the display for one spending tier: family and individual deductible progress views, then
 * out-of-pocket ones, with a divider between the two groups when both exist. Each Get helper turns
 * one part of the tier into a view, or returns null when there is nothing to show. TryAddView
 * appends only the non-null views to stackLayout, in call order. The tier's mobile messages become
 * labels at the top outside the home view, and on the home view they are added only when no
 * progress view was.
 */
using System;
using System.Linq;
using GALNONIX.Api.Members.Contracts.Spending;
using GALNONIX.Mobile.TorbeMex.Controls;
using GALNONIX.Mobile.Shared;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GALNONIX.Mobile.TorbeMex.Views.Spending
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TierView : ContentView
    {
        public TierView(Tier tier, bool isTripleTierHmo, bool isHomeView)
        {
            InitializeComponent();

            // A null tier leaves the view with only what InitializeComponent created.
            if (tier == null)
                return;

            // Added before every other view, so outside the home view the messages sit at the top
            // of the stack.
            if (!isHomeView)
                ReportProblems(tier);

            // A null TierType leaves the label text null.
            tierLabel.Text = tier.TierType?.GetName(isTripleTierHmo);

            var deductibleFamilyMemberMaxView = GetFamilyView(tier.DeductibleFamilyMemberMax);
            var deductibleMemberMeetFamilyView = GetDeductibleMemberMeetFamilyView(tier.DeductibleFamilyMemberMeet);
            var deductibleIndividualsView = GetDeductibleIndividualsView(tier.Members);

            // Computed from the built views before anything is added, so the divider depends only
            // on which views exist in each group.
            var hasDeductibleContent = deductibleFamilyMemberMaxView != null
                                       || deductibleMemberMeetFamilyView != null
                                       || deductibleIndividualsView != null;

            var outOfPocketFamilyMemberMaxView = GetFamilyView(tier.OutOfPocketFamilyMemberMax);
            var outOfPocketMemberMeetFamilyView = GetOutOfPocketMemberMeetFamilyView(tier.OutOfPocketFamilyMemberMeet);
            var outOfPocketIndividualsView = GetOutOfPocketIndividualsView(tier.Members);

            var hasOutOfPocketContent = outOfPocketFamilyMemberMaxView != null
                                        || outOfPocketMemberMeetFamilyView != null
                                        || outOfPocketIndividualsView != null;

            // Counts only the six progress views; the divider and message labels never set it.
            var hasContent = false;
            hasContent |= TryAddView(deductibleFamilyMemberMaxView);
            hasContent |= TryAddView(deductibleMemberMeetFamilyView);
            hasContent |= TryAddView(deductibleIndividualsView);
            // Both groups need at least one view for the divider to appear between them.
            if (hasDeductibleContent && hasOutOfPocketContent)
                TryAddView(new DividerBar());
            hasContent |= TryAddView(outOfPocketFamilyMemberMaxView);
            hasContent |= TryAddView(outOfPocketMemberMeetFamilyView);
            hasContent |= TryAddView(outOfPocketIndividualsView);
            if (isHomeView && !hasContent)
                ReportProblems(tier);
        }

        private static FamilyView GetFamilyView(DeductibleFamilyMemberMax m)
        {
            if (m == null)
                return null;
            // Maximum 2000 and Remaining 500 give achieved 1500 and a fraction of 0.75. The
            // divisor is at least 1, so a zero Maximum gives a fraction of 0 instead of dividing
            // by zero. Remaining at or below 0 shows MET.
            var achieved = m.Maximum - m.Remaining;
            return new FamilyView("Family Deductible",
                                   m.Maximum.ToDollarString(),
                                   achieved / Math.Max(m.Maximum, 1.0m),
                                   achieved.ToDollarString() + " Spent",
                                   m.Remaining <= 0 ? "MET" : m.Remaining.ToDollarString() + " Remaining");
        }

        private static FamilyView GetDeductibleMemberMeetFamilyView(FamilyMemberMeet m)
        {
            if (m == null)
                return null;
            // With 3 members and 1 met, the texts are "1 Met" and "2 Remaining" and the fraction
            // is about 0.333, because the 1.0m floor makes the division decimal and keeps a zero
            // member count from dividing by zero. The null second argument means no maximum text.
            var remain = m.NumberOfMembers - m.NumberOfMembersMet;
            return new FamilyView("Family Deductible Meet",
                                   null,
                                   m.NumberOfMembersMet / Math.Max(m.NumberOfMembers, 1.0m),
                                   $"{m.NumberOfMembersMet} Met",
                                   $"{remain} Remaining");
        }

        private static IndividualsView GetDeductibleIndividualsView(System.Collections.Generic.List<Member> members)
        {
            if (members == null) return null;

            if (!members.Any()) return null;

            // The selectors read each member's deductible fields; the last one, which gets
            // IsOutOfPocketUnlimited in the out-of-pocket version, is always false here.
            var v = new IndividualsView("Individual Deductibles",
                                        members,
                                        m => m.DeductibleMaximum,
                                        m => m.DeductibleRemaining,
                                        m => m.IsDeductibleMet,
                                        m => false);
            return v.HasContent ? v : null; // Don't show view unless there are limits to show
        }

        /// <summary>
        /// Same calculation as the deductible overload; the overload is chosen by the argument's
        /// type.
        /// </summary>
        private static FamilyView GetFamilyView(OutOfPocketFamilyMemberMax m)
        {
            if (m == null)
                return null;
            var achieved = m.Maximum - m.Remaining;
            return new FamilyView("Family Out-Of-Pocket",
                                   m.Maximum.ToDollarString(),
                                   achieved / Math.Max(m.Maximum, 1.0m),
                                   achieved.ToDollarString() + " Spent",
                                   m.Remaining <= 0 ? "MET" : m.Remaining.ToDollarString() + " Remaining");
        }

        private static FamilyView GetOutOfPocketMemberMeetFamilyView(FamilyMemberMeet m)
        {
            if (m == null)
                return null;
            var remain = m.NumberOfMembers - m.NumberOfMembersMet;
            return new FamilyView("Family Out-Of-Pocket Meet",
                                   null,
                                   m.NumberOfMembersMet / Math.Max(m.NumberOfMembers, 1.0m),
                                   $"{m.NumberOfMembersMet} Met",
                                   $"{remain} Remaining");
        }

        private static IndividualsView GetOutOfPocketIndividualsView(System.Collections.Generic.List<Member> members)
        {
            if (members == null) return null;

            if (!members.Any()) return null;

            // Same as the deductible version, but the last selector marks members whose
            // out-of-pocket is unlimited.
            var v = new IndividualsView("Individual Out-Of-Pocket",
                                        members,
                                        m => m.OutOfPocketMaximum,
                                        m => m.OutOfPocketRemaining,
                                        m => m.IsOutOfPocketMet,
                                        m => m.IsOutOfPocketUnlimited);
            return v.HasContent ? v : null; // Don't show view unless there are limits to show
        }

        /// <summary>
        /// Returns whether a view was added, which feeds hasContent in the constructor.
        /// </summary>
        private bool TryAddView(View view)
        {
            if (view == null)
                return false;
            stackLayout.Children.Add(view);
            return true;
        }

        private void ReportProblems(Tier tier)
        {
            // Each mobile message becomes a plain Label appended to the stack; a null Messages
            // adds nothing.
            tier.Messages?.MobileMessages.ForEach(m => TryAddView(new Label { Text = m }));
        }
    }
}

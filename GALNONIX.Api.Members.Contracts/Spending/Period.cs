/*
 * One benefit period with its dates and plan.
 */
using System;

namespace GALNONIX.Api.Members.Contracts.Spending
{
    public class Period
    {
        public DateTime EffectiveDate { get; set; }
        public DateTime TermDate { get; set; }
        public string PlanId { get; set; }
        public string PlanName { get; set; }

        /// <summary>
        /// Built on each read; for example, PlanName "Gold" and PlanId "G1" end the text with "-
        /// Gold (G1)", and the "/" separator follows the current culture.
        /// </summary>
        public string Description =>
            EffectiveDate.ToString("MM/dd/yyyy") + " - " + TermDate.ToString("MM/dd/yyyy") +
            " - " + PlanName + " (" + PlanId + ")";
    }
}

using System.Collections.Generic;

namespace GALNONIX.Api.Members.Contracts.Spending
{
    public class GetSpendingResponse
    {
        /// <summary>
        /// Plain string key; lookups into AvailableBenefitPeriodDetails must match it exactly,
        /// including case.
        /// </summary>
        public string BenefitPeriodKey { get; set; }

        public System.DateTime BenefitPeriodEffectiveDate { get; set; }

        public System.DateTime BenefitPeriodTermDate { get; set; }
        
        public string PlanId { get; set; }

        /// <summary>
        /// true if the plan requires a PCP when utilizing medical benefits.
        /// </summary>
        public bool IsHmo { get; set; }

        public string GroupId { get; set; }

        /// <summary>
        /// note that the spending values are in dollars.
        /// </summary>
        public List<Tier> Tiers { get; set; } = new List<Tier>();

        /// <summary>
        /// Both dictionaries start empty and use case-sensitive ordinal keys.
        /// </summary>
        public Dictionary<string, string> AvailableBenefitPeriods { get; set; } = new Dictionary<string, string>();

        /// <summary>
        /// benefit period key => period values
        /// </summary>
        public Dictionary<string, Period> AvailableBenefitPeriodDetails { get; set; } = new Dictionary<string, Period>();
        
        public List<string> Exclusions { get; set; } = new List<string>();
        public string Error { get; set; }
    }
}

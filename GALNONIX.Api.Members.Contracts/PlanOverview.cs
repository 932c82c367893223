/*
 * Shapes plan search results: a group's result holds contact info and a list of plan codes, and
 * each code pairs a current and a future PlanOverview. Either plan in a pair may be null.
 */
using System;

namespace GALNONIX.Api.Members.Contracts
{
    public class PlanOverviewSearchResult
    {
        public string GroupId { get; set; }
        public string GroupName { get; set; }
        public CustomerServiceInformation CustomerServiceInformation { get; set; }
        /// <summary>
        /// Plans is a public field rather than a property, initialized to an empty list.
        /// </summary>
        public System.Collections.Generic.List<PlanCodeOverview> Plans = new System.Collections.Generic.List<PlanCodeOverview>();
    }

    public class PlanCodeOverview 
    {
        public PlanOverview CurrentPlan { get; set; }
        public PlanOverview FuturePlan { get; set; }
    }

    public class PlanOverview
    {
        public string Name { get; set; }
        public BenefitTier TierOne { get; set; }
        public BenefitTier Preferred { get; set; }
        public BenefitTier NonPreferred { get; set; }
        public string PlanCode { get; set; }
        public ComputedPlanType ComputedPlanType { get; set; }
        /// <summary>
        /// Recomputed on each read from ComputedPlanType's ToString.
        /// </summary>
        public string ComputedPlanTypeText => ComputedPlanType.ToString();
        public DateTime? Start { get; set; }
        public DateTime? End { get; set; }
        /// <summary>
        /// Nullable, so unknown stays distinct from true and false.
        /// </summary>
        public bool? IsPublicExchange { get; set; }
        public string DirectoryCode { get; set; }
        public string DirectoryName { get; set; }
        public string GroupId { get; set; }
        public string SbcUrl { get; set; }
        public string PrescriptionDrugUrl { get; set; }
        public string WellnessUrl { get; set; }
        public string DocUrl { get; set; }
        public string ProviderSearchUrl { get; set; }
    }
}

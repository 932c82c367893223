/*
 * Describes a member's plan benefits: name and plan type, coverage dates, three BenefitTier slots
 * and flags for which extra benefit sections exist. Any tier may be null, and a null CoveredUntil
 * means no end date is set.
 */
using System;

namespace GALNONIX.Api.Members.Contracts
{
    public class Benefits
    {
        public string Name { get; set; }
        public ComputedPlanType PlanType { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime? CoveredUntil { get; set; }
        public BenefitTier TierOne { get; set; }
        public BenefitTier Preferred { get; set; }
        public BenefitTier NonPreferred { get; set; }
        public bool IsSbcAvailable { get; set; }
        public bool ArePrescriptionDrugBenefitsAvailable { get; set; }
        public bool AreWellnessBenefitsAvailable { get; set; }
        public bool HasDentalBenefit { get; set; }
        public bool HasVisionBenefit { get; set; }
    }
}

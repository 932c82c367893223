/*
 * Groups the cost-sharing values for one benefit tier as strings, so this type does no parsing or
 * arithmetic; Benefits and PlanOverview each hold three of these.
 */
namespace GALNONIX.Api.Members.Contracts
{
    public class BenefitTier
    {
        public string PrimaryCareVisit { get; set; }
        public string SpecialtyVisit { get; set; }
        public string EmergencyCare { get; set; }
        public string EmergencyCareTier2 { get; set; }
        public string UrgentCare { get; set; }
        public string IndividualDeductible { get; set; }
        public string IndividualOutOfPocketMax { get; set; }
        public string FamilyDeductible { get; set; }
        public string FamilyOutOfPocketMax { get; set; }
    }
}

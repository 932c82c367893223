/*
 * Groups a plan's benefit tiers, including in-network and out-of-network, with a prescription-drug
 * flag and links to three PDF documents.
 */
namespace GALNONIX.Mobile.TorbeMex.Models
{
    public class BenefitsModel
    {
        public TierModel Tier1 { get; set; }
        public TierModel InNetwork { get; set; }
        public TierModel OutOfNetwork { get; set; }
        public bool HasPrescriptionDrugBenefit { get; set; }
        public string PrescriptionDrugPdfUrl { get; set; }
        public string WellnessPdfUrl { get; set; }
        public string SummaryOfBenefitsAndCoveragePdfUrl { get; set; }
    }
}

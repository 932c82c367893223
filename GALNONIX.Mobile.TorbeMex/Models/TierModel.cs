/*
 * Describes one benefit tier as three lists of name, description and value entries: primary,
 * individual and family. The lists are public fields that start out empty, so callers can add to
 * them without null checks.
 */
using System.Collections.Generic;

namespace GALNONIX.Mobile.TorbeMex.Models
{
    public class TierModel
    {
        public string Description { get; set; }
        public List<BenefitModel> PrimaryBenefits = new List<BenefitModel>();
        public List<BenefitModel> IndividualBenefits = new List<BenefitModel>();
        public List<BenefitModel> FamilyBenefits = new List<BenefitModel>();
    }

    public class BenefitModel
    {
        public BenefitModel(string name, string description, string value)
        {
            this.Name = name;
            this.Description = description;
            this.Value = value;
        }

        public string Name { get; set; }
        public string Description { get; set; }
        public string Value { get; set; }
    }
}

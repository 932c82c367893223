/*
 * Extends a drug contract with display labels. The copy constructor copies eleven fields from the
 * given drug, so any other Drug member keeps its default value.
 */
using GALNONIX.Api.Drugs.Contracts;

namespace GALNONIX.Mobile.TorbeMex.Models
{
    public class DrugModel : Drug
    {
        public DrugModel() { }
        public DrugModel(Drug drug)
        {
            this.RxCUI = drug.RxCUI;
            this.DosageName = drug.DosageName;
            this.FormularyTier = drug.FormularyTier;
            this.FormularyStatus = drug.FormularyStatus;
            this.IsPreauthRequired = drug.IsPreauthRequired;
            this.HasQuantityLimits = drug.HasQuantityLimits;
            this.QuantityLimitsDescription = drug.QuantityLimitsDescription;
            this.IsStepTherapyRequired = drug.IsStepTherapyRequired;
            this.MinimumAgeDescription = drug.MinimumAgeDescription;
            this.MaximumAgeDescription = drug.MaximumAgeDescription;
            this.IsCoveredUnderMedicalPolicy = drug.IsCoveredUnderMedicalPolicy;
        }

        /// <summary>
        /// E.g. a formulary tier of 2 reads "Tier 2".
        /// </summary>
        public string Tier => "Tier " + this.FormularyTier;
        /// <summary>
        /// The description is put in parentheses after the label, e.g. "Quantity Limit (30)".
        /// </summary>
        public string QuantityLimit => "Quantity Limit (" + this.QuantityLimitsDescription + ")";

        public override string ToString()
        {
            return this.DosageName;
        }
    }
}

/*
 * Carries one drug's formulary coverage: its tier and status, and flags for preauthorization,
 * quantity limits, step therapy and medical-policy coverage. Quantity and age limits are given as
 * text descriptions, not numbers.
 */
namespace GALNONIX.Api.Drugs.Contracts
{
    public class Drug
    {
        public int RxCUI { get; set; }
        public string DosageName { get; set; }
        public string FormularyTier { get; set; }
        public string FormularyStatus { get; set; }
        public bool IsPreauthRequired { get; set; }
        public bool HasQuantityLimits { get; set; }
        public string QuantityLimitsDescription { get; set; }
        public bool IsStepTherapyRequired { get; set; }
        public string MinimumAgeDescription { get; set; }
        public string MaximumAgeDescription { get; set; }
        public bool IsCoveredUnderMedicalPolicy { get; set; }
    }
}

/*
 * Describes a formulary link with text and URL; FormularyId is a string, while DrugFormularyId is
 * an int defaulting to 0.
 */
namespace GALNONIX.Api.Members.Contracts
{
    public class FormularyLink
    {
        public string FormularyId { get; set; }
        public int DrugFormularyId { get; set; }
        public string Text { get; set; }
        public string Url { get; set; }
        public bool IncludesPrescriptionBenefits { get; set; }
    }
}

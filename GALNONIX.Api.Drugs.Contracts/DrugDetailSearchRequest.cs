/*
 * Holds the formulary, year and drug name for a drug-detail search.
 */
namespace GALNONIX.Api.Drugs.Contracts
{
    public class DrugDetailSearchRequest
    {
        public int FormularyId { get; set; }
        public int Year { get; set; }
        public string DrugName { get; set; }
    }
}

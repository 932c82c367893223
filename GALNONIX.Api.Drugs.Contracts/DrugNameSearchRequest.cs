/*
 * Holds the parameters for a paged drug-name search within one formulary and year; RxCUI is
 * nullable, so it can be left unset.
 */
namespace GALNONIX.Api.Drugs.Contracts
{
    public class DrugNameSearchRequest
    {
        public int FormularyId { get; set; }
        public int Year { get; set; }
        public int PageSize { get; set; }
        public int PageNumber { get; set; }
        public string DrugName { get; set; }
        public string FormularyTier { get; set; }
        public int? RxCUI { get; set; }
    }
}

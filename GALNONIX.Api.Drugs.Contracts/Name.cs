/*
 * Wraps a single drug name as one name-search result item.
 */
namespace GALNONIX.Api.Drugs.Contracts
{
    public class Name
    {
        public string DrugName { get; set; }
    }
}

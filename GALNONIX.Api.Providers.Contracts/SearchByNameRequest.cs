/*
 * Name-search input with directory, entity, plan type and group codes, a result cap and a PCP-only
 * flag. No attributes bound or require these values.
 */
namespace GALNONIX.Api.Providers.Contracts
{
    public class SearchByNameRequest
    {
        public string Name { get; set; }
       
        public string Directory { get; set; }

        public string Entity { get; set; }

        public string PlanType { get; set; }

        public string Group { get; set; }
        
        public int MaxResult { get; set; }

        public bool SearchForPcpOnly { get; set; }
    }
}

/*
 * A matched name with the provider ids and numbers behind it. ToString returns only Name, and the
 * two lists are not initialized, so they may be null.
 */
using System.Collections.Generic;

namespace GALNONIX.Api.Providers.Contracts
{
    public class SearchByNameResult
    {
        public string Name { get; set; }
        public List<int> Ids { get; set; }
        public List<string> ProviderNumbers { get; set; }
        public override string ToString()
        {
            return Name;
        }
    }
}

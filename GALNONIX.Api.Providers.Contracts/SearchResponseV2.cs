/*
 * V2 response: one page of V2 results plus the search coordinates.
 */
using GALNONIX.Api.Contracts;

namespace GALNONIX.Api.Providers.Contracts
{
    public class SearchResponseV2
    {
        public Coordinates SearchCoordinates { get; set; }

        public Paged<ProviderSearchResultV2> Providers { get; set; }
    }
}

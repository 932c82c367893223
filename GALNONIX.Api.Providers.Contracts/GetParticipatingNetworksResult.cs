/*
 * Result listing state directories; the list is not initialized here and may be null.
 */
using System.Collections.Generic;

namespace GALNONIX.Api.Providers.Contracts
{
    public class GetParticipatingNetworksResult
    {
        public List<StateDirectory> StateDirectories { get; set; }
    }
}

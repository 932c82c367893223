/*
 * Claim headers together with a separately set record count.
 */
using System.Collections.Generic;

namespace GALNONIX.Api.Claims.Contracts
{
    public class ClaimResponse
    {
        /// <summary>
        /// Both this constructor and the property initializer set Claims, so a new response starts
        /// with an empty list.
        /// </summary>
        public ClaimResponse() => Claims = new List<ClaimHeader>();

        public List<ClaimHeader> Claims { get; set; } = new List<ClaimHeader>();
        public int NumberOfRecords { get; set; }
    }
}

/*
 * Number and name pair; MobileMember starts with an empty one.
 */
using GALNONIX.Api.Providers.Contracts;

namespace GALNONIX.Api.Members.Contracts
{
    public class Pcp
    {
        public string PcpNumber { get; set; }
        public string PcpName { get; set; }
    }
}

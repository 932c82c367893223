/*
 * Returns a from and to date pair; neither is nullable, so an unset value is DateTime.MinValue.
 */
using System;

namespace GALNONIX.Api.Members.Contracts
{
    public class GetDefaultDateRangeResponse
    {
        public DateTime DateFrom { get; set; }
        public DateTime DateTo { get; set; }
    }
}

/*
 * Lists entity and plan strings in two lists that start empty.
 */
using System.Collections.Generic;

namespace GALNONIX.Api.Members.Contracts.Spending
{
    public class GetSpendingRestrictionsResponse
    {
        public List<string> Entities { get; set; } = new List<string>();
        public List<string> Plans { get; set; } = new List<string>();
    }
}

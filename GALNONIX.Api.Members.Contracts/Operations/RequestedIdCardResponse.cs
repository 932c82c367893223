/*
 * Carries the member numbers of requested ID cards.
 */
using System.Collections.Generic;
using System.Linq;

namespace GALNONIX.Api.Members.Contracts.Operations
{
    public class RequestedIdCardResponse
    {
        public RequestedIdCardResponse(IEnumerable<string> memberNumbers)
        {
            // A null sequence becomes an empty list, and ToList copies the input, so later changes
            // to the caller's collection do not show here.
            MemberNumbers = (memberNumbers ?? new List<string>()).ToList();
        }

        public RequestedIdCardResponse()
        {
            MemberNumbers = new List<string>();
        }

        public List<string> MemberNumbers { get; set; }

    }
}

/*
 * Wraps a list of byte arrays for card images; the list starts empty, so it is never null after
 * construction.
 */
using System.Collections.Generic;

namespace GALNONIX.Api.Members.Contracts
{
    public class Assets
    {
        public List<byte[]> BenefitsIdCardImagesList { get; set; } = new List<byte[]>();

        public Assets()
        {
        }

        public Assets(IEnumerable<byte[]> benefitsIdCardImagesList)
        {
            // A null sequence leaves the list empty; otherwise each element is appended in order.
            if (benefitsIdCardImagesList != null)
            {
                BenefitsIdCardImagesList.AddRange(benefitsIdCardImagesList);
            }
        }
    }
}

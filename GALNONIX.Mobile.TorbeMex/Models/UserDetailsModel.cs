/*
 * User details extended with one member number and a collection of member numbers.
 */
using System.Collections.Generic;
using GALNONIX.Mobile.Shared.Models;

namespace GALNONIX.Mobile.TorbeMex.Models
{
    public class UserDetailsModel : UserDetails
    {
        public string MemberNumber { get; set; }

        public IEnumerable<string> MemberNumbers { get; set; }
    }
}

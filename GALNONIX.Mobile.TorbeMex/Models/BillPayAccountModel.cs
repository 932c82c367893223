/*
 * Wraps a member for bill pay and labels it "First Last - plan short type" from the member's own
 * fields; a null member or plan leaves those parts empty.
 */
using GALNONIX.Api.Members.Contracts;

namespace GALNONIX.Mobile.TorbeMex.Models
{
    public class BillPayAccountModel
    {
        public BillPayAccountModel(MobileMember mobileMember)
        {
            this.MobileMember = mobileMember;
        }

        public MobileMember MobileMember { get; private set; }

        public override string ToString()
        {
            return $"{this.MobileMember?.FirstName} {this.MobileMember?.LastName} - {this.MobileMember?.Plan?.TypeShortDescription}";
        }
    }
}

/*
 * Wraps a member and labels it by plan: the plan's short type and its description, whichever are
 * not blank, joined with " - ".
 */
using System.Linq;
using GALNONIX.Mobile.Shared.Helpers;
using GALNONIX.Api.Members.Contracts;

namespace GALNONIX.Mobile.TorbeMex.Models
{
    public class AccountModel
    {
        public AccountModel(MobileMember mobileMember)
        {
            this.MobileMember = mobileMember;
        }

        public MobileMember MobileMember { get; private set; }

        public override string ToString()
        {
            var plan = new[]
            {
                this.MobileMember?.Plan?.TypeShortDescription,
                this.MobileMember?.Plan?.Description,
            }.Where(s => !string.IsNullOrWhiteSpace(s)).ToList();

            // A null member or plan, or two blank texts, falls back to the word "Plan".
            if (!plan.Any()) return "Plan";
            return string.Join(" - ", plan);
        }
    }
}

/*
 * Groups one tier's spending: family deductible and out-of-pocket progress, messages and
 * per-member figures. Only Members starts non-null; TierType and the other objects may be null.
 */
using System.Collections.Generic;

namespace GALNONIX.Api.Members.Contracts.Spending
{
    public class Tier
    {
        public TierType? TierType { get; set; }
        public bool DeductibleAppliesToOutOfPocket { get; set; }

        public DeductibleFamilyMemberMax DeductibleFamilyMemberMax { get; set; }
        public FamilyMemberMeet DeductibleFamilyMemberMeet { get; set; }

        public OutOfPocketFamilyMemberMax OutOfPocketFamilyMemberMax { get; set; }
        public FamilyMemberMeet OutOfPocketFamilyMemberMeet { get; set; }

        public Messages Messages { get; set; }

        public List<Member> Members { get; set; } = new List<Member>();
    }
}

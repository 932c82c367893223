/*
 * Text for one spending tier: web and mobile message lists that start empty, plus named message
 * strings that stay null until set. Nothing is computed here.
 */
using System.Collections.Generic;

namespace GALNONIX.Api.Members.Contracts.Spending
{
    public class Messages
    {
        public List<string> WebMessages { get; set; } = new List<string>();
        public List<string> MobileMessages { get; set; } = new List<string>();

        public string ValuesAreDollarAmounts { get; set; }
        public string FamilyDeductibleMemberMeet { get; set; }
        public string FamilyDeductibleMemberMax { get; set; }
        public string FamilyOutOfPocketMemberMeet { get; set; }
        public string FamilyOutOfPocketMemberMax { get; set; }
        public string DeductibleToOutOfPocket { get; set; }
        public string NoDeductible { get; set; }
        public string NoOutOfPocket { get; set; }
        public string UnlimitedOutOfPocket { get; set; }
    }
}

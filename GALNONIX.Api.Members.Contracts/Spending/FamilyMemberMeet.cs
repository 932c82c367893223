/*
 * Met once the met count reaches the total: 2 of 3 is not met, and 0 of 0 is.
 */
namespace GALNONIX.Api.Members.Contracts.Spending
{
    public class FamilyMemberMeet
    {
        public byte NumberOfMembers { get; set; }
        public byte NumberOfMembersMet { get; set; }

        public bool IsMet => NumberOfMembersMet >= NumberOfMembers;
    }
}

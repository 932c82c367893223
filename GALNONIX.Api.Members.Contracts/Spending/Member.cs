/*
 * Spending figures for one family member; nullable amounts keep "no value" apart from zero, and
 * the met and unlimited flags are stored rather than computed from them.
 */
namespace GALNONIX.Api.Members.Contracts.Spending
{
    public class Member
    {
        public string MemberNumber { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string FullName { get; set; }
        public bool IsDeductibleMet { get; set; }
        public decimal? DeductibleRemaining { get; set; }
        public decimal? DeductibleMaximum { get; set; }
        public bool IsOutOfPocketMet { get; set; }
        public decimal? OutOfPocketRemaining { get; set; }
        public decimal? OutOfPocketMaximum { get; set; }
        public bool IsOutOfPocketUnlimited { get; set; }
        public bool IsSubscriber { get; set; }
    }
}

/*
 * Same shape as DeductibleFamilyMemberMax, plus an unlimited flag.
 */
namespace GALNONIX.Api.Members.Contracts.Spending
{
    public class OutOfPocketFamilyMemberMax
    {
        public decimal Remaining { get; set; }
        public decimal Maximum { get; set; }
        public bool IsUnlimited { get; set; }

        /// <summary>
        /// An unlimited maximum is never met, whatever Remaining and Maximum hold.
        /// </summary>
        public bool IsFamilyMaxMet => !IsUnlimited && Remaining <= 0 && Maximum > 0;
    }
}

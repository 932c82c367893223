/*
 * Met requires a positive Maximum and nothing Remaining: 0 left of 500 is met, while a zero
 * maximum never is.
 */
namespace GALNONIX.Api.Members.Contracts.Spending
{
    public class DeductibleFamilyMemberMax
    {
        public decimal Remaining { get; set; }
        public decimal Maximum { get; set; }
        
        public bool IsFamilyMaxMet => Remaining <= 0 && Maximum > 0;

    }
}

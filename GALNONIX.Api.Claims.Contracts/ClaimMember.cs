/*
 * Member details for a claim, with a derived display name.
 */
namespace GALNONIX.Api.Claims.Contracts
{
    public class ClaimMember
    {
        public string Number { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        /// <summary>
        /// Recomputed on each read; null parts concatenate as empty, so if both are null the result
        /// is a single space.
        /// </summary>
        public string Name => this.FirstName + " " + this.LastName;

        public decimal AgeAsOfClaim { get; set; }
        public string Gender { get; set; }
        public string WellnessCode { get; set; }
    }
}

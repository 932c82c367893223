/*
 * Describes a family member offered for claims and decides, from relationship, birth date and
 * HIPAA flag, whether the entry is disabled and which HIPAA note it shows.
 */
using GALNONIX.Api.Members.Contracts;
using GALNONIX.Mobile.Shared.Helpers;

namespace GALNONIX.Mobile.TorbeMex.Models
{
    public class ClaimMemberModel
    {
        /// <summary>
        /// Starts true, so the parameterless constructor and a non-self member without a birth date
        /// stay disabled.
        /// </summary>
        public bool Disabled { get; set; } = true;

        public ClaimMemberModel()
        { }

        public ClaimMemberModel(MobileMemberDemographics contract, PlanItem plan, bool isSelf)
        {
            this.FirstName = contract.FirstName;
            this.LastName = contract.LastName;
            this.Number = contract.Number;
            this.Plan = plan;

            var relationship = RelationshipHelper.ToRelationshipEnum(contract.RelationshipToSubscriber);

            if (isSelf)
            {
                this.Disabled = false;
                return;
            }
            
            // An entry is enabled only if the HIPAA flag is exactly false and
            // RelationshipHelper.IsChild accepts the relationship and birth date; any other flag
            // value keeps it disabled.
            if (contract.DateOfBirth != null)
            {
                this.Disabled = contract.IsHipaaRestricted != false || !RelationshipHelper.IsChild(relationship, contract.DateOfBirth.Value);
                // Self never reaches here, so its HipaaText stays null.
                this.HipaaText = this.Disabled ? "(restricted under HIPAA)" : "(limited under HIPAA)";
            }
        }
        
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Number { get; set; }
        public string HipaaText { get; set; }
        public PlanItem Plan { get; set; }

        public override string ToString()
        {
            return this.FirstName + " " + this.LastName + " - " + this.Plan?.TypeShortDescription;
        }
    }
}

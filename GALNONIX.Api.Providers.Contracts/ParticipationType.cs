/*
 * Participation filters, several of which are alias names for another member's value.
 */
namespace GALNONIX.Api.Providers.Contracts
{
    public enum ParticipationType
    {
        ShowInDirectory,
        ShowParticipatingOnly,
        ShowSecondaryTertiary,
        ShowTierOneOnly,
        ShowAll,
        All = ShowAll,
        Tier1Physician = ShowTierOneOnly,
        /// <summary>
        /// Set explicitly because the implicit value after Tier1Physician (3) would be 4, which is
        /// already ShowAll. Outpatient and PlanToEmployed then follow as 6 and 7.
        /// </summary>
        Unset = 5,
        Outpatient,
        PlanToEmployed
    }
}

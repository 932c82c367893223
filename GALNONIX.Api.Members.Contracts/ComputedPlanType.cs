/*
 * A flag set of plan kinds, with one bit for each basic kind from bit 0 through bit 10. Named
 * combinations join those bits, for example MedicareHmo = 64 | 4 = 68, and Display names supply UI
 * text.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace GALNONIX.Api.Members.Contracts
{
    /// <summary>
    /// Combined members share bits, so test for a kind with HasFlag or a mask;
    /// MedicareHmo.HasFlag(Hmo) is true.
    /// </summary>
    [Flags]
    public enum ComputedPlanType
    {
        Undefined = 0,

        [Display(Name = "PPO")]
        Ppo = (1 << 0),

        [Display(Name = "POS")]
        Pos = (1 << 1),

        [Display(Name = "HMO")]
        Hmo = (1 << 2),

        [Display(Name = "Vision Plan")]
        Vision = (1 << 3),

        [Display(Name = "Dental Plan")]
        Dental = (1 << 4),

        [Display(Name = "Medicaid Plan")]
        Medicaid = (1 << 5),

        [Display(Name = "Medicare Plan")]
        Medicare = (1 << 6),

        [Display(Name = "Medicare Supplement Plan")]
        MedicareSupplement = (1 << 7),

        [Display(Name = "Triple Tier")]
        TripleTier = (1 << 8),

        [Display(Name = "Medicare PPO")]
        MedicarePpo = Medicare | Ppo,

        [Display(Name = "Medicare HMO")]
        MedicareHmo = Medicare | Hmo,

        [Display(Name = "Triple Tier HMO")]
        TripleTierHmo = TripleTier | Hmo,

        [Display(Name = "Dental and Vision Plan")]
        DentalAndVision = Dental | Vision,

        /// <summary>
        /// None, HmoZone, QualifiedHmo and UnqualifiedHmo reuse existing values, so at run time
        /// they cannot be told apart from those members, and ToString may return either name.
        /// </summary>
        None = Undefined,

        Group = (1 << 9),

        Individual = (1 << 10),

        HmoZone = Medicare,

        QualifiedHmo = MedicareHmo,

        UnqualifiedHmo = MedicarePpo
    }
}

/*
 * Data contracts for claim detail views. ClaimDetail holds per-line amounts and procedure data.
 * ClaimProcedure exposes Code and Description by forwarding them to the Procedure it wraps, and
 * DetailHcpcsProcedure pairs an HcpcsProcedure with its modifiers. The constructors create nested
 * objects and empty arrays, so reading these members on a new instance does not hit null.
 */
using System;
using System.Collections.Generic;

namespace GALNONIX.Api.Claims.Contracts {
    public class ClaimAmount
    {
        public decimal Adjusted { get; set; }
        public decimal Deductible { get; set; }
        public decimal Billed { get; set; }
        public decimal Allowed { get; set; }
        public decimal Copay { get; set; }
        public decimal OtherInsurance { get; set; }
        public decimal NotCovered { get; set; }
        public decimal Withheld { get; set; }
        public decimal Net { get; set; }
        public decimal MemberResponsibility { get; set; }
    }

    public class ClaimDetail
    {
        /// <summary>
        /// Amounts and ProcedureInformation are created here, but HcpcsProcedure and
        /// ReversalClaimLine stay null until they are set.
        /// </summary>
        public ClaimDetail()
        {
            this.Amounts = new ClaimAmount();
            this.ProcedureInformation = new ClaimProcedure();
        }
        public int Id { get; set; }
        public DateTime SpecificDateOfService { get; set; }
        public ClaimProcedure ProcedureInformation { get; set; }
        public DetailHcpcsProcedure HcpcsProcedure { get; set; }
        public string Status { get; set; }
        public string StatusReason { get; set; }
        public string StatusDescription { get; set; }
        public DateTime? Processed { get; set; }
        public ClaimAmount Amounts { get; set; }
        public string ProviderDiscountReason { get; set; }
        public string ProviderDiscountCode { get; set; }
        public string ProviderDiscountHipaaReason { get; set; }
        public string OtherInsuranceReason { get; set; }
        public string NotCoveredReason { get; set; }
        public string NotCoveredCode { get; set; }
        public string NotCoveredHipaaReason { get; set; }
        public string PayStatus { get; set; }
        public string PayStatusCode { get; set; }
        public string CheckNumber { get; set; }
        public Responsibility Responsibility { get; set; }
        public DateTime DatePosted { get; set; }
        public string IcesReason { get; set; }
        /// <summary>
        /// This has the same type as the object that holds it, so a detail can point to another
        /// detail, and nothing here limits how deep that chain goes.
        /// </summary>
        public ClaimDetail ReversalClaimLine { get; set; }
        public string StoryInformation { get; set; }
        public string CotivityReasonCode { get; set; }
        public string CotivityReason { get; set; }
    }

    public class ClaimProcedure
    {
        public ClaimProcedure()
        {
            this.Procedure = new Procedure();
        }
        public Procedure Procedure { get; set; }
        /// <summary>
        /// Reads and writes go straight through to Procedure; if Procedure has been set to null,
        /// both accessors throw NullReferenceException.
        /// </summary>
        public string Code
        {
            get => this.Procedure.Code;
            set => this.Procedure.Code = value;
        }
        public string Description
        {
            get => this.Procedure.Description;
            set => this.Procedure.Description = value;
        }
        public int Quantity { get; set; }
        public string Sequence { get; set; }
        public string Modifiers { get; set; }
    }

    public class DetailHcpcsProcedure
    {
        public DetailHcpcsProcedure()
        {
            this.Procedure = new HcpcsProcedure();
            // An empty array, so enumerating Modifiers on a new instance yields no items instead
            // of failing.
            this.Modifiers = new ProcedureModifier[] { };
        }

        public HcpcsProcedure Procedure { get; set; }
        public IEnumerable<ProcedureModifier> Modifiers { get; set; }
    }

    public class Diagnosis
    {
        public string Id { get; set; }
        public string Description { get; set; }
    }

    /// <summary>
    /// Inherits Code and Description, so an HcpcsProcedure can be used wherever a Procedure is
    /// expected.
    /// </summary>
    public class HcpcsProcedure : Procedure
    {
        public HcpcsProcedure() => this.Types = new string[] { };
        public IEnumerable<string> Types { get; set; }
        public bool IsWellness { get; set; }
    }

    public class Procedure
    {
        public string Code { get; set; }
        public string Description { get; set; }
    }

    public class ProcedureModifier
    {
        public string Code { get; set; }
        public string Description { get; set; }
    }

    /// <summary>
    /// Identifies a claim by its numeric id, together with two member numbers, one of them for the
    /// viewing member.
    /// </summary>
    public class EobRequest
    {
        public int ClaimId { get; set; }
        public string ViewingMemberNumber { get; set; }
        public string MemberNumber { get; set; }
    }
}

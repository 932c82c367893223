/*
 * Enumerations used by the claim contracts. Most members carry EnumMember values, and serializers
 * that honor that attribute write and read those strings instead of the member names. ShowEob is a
 * set of bit flags.
 */
using System;
using System.Runtime.Serialization;

namespace GALNONIX.Api.Claims.Contracts
{
    public enum ClaimRequestMode
    {
        [EnumMember(Value = "Member")]
        Member,
        [EnumMember(Value = "Provider")]
        Provider,
        [EnumMember(Value = "Intranet")]
        Intranet
    }

    public enum ClaimSearchSort
    {
        ClaimNumber,
        ClaimDate,
        ProviderName,
        PlaceOfService,
        MemberName,
        AccountNumber,
        SubmittedDate,
        /// <summary>
        /// An alias: ServiceDate has the same underlying value as ClaimDate, so the two cannot be
        /// told apart once assigned.
        /// </summary>
        ServiceDate = ClaimDate
    }

    public enum ClaimStatus
    {
        [EnumMember(Value = "A")]
        All,
        [EnumMember(Value = "I")]
        InProcess,
        [EnumMember(Value = "C")]
        Complete
    }

    public enum ClaimType
    {
        [EnumMember(Value = "U")]
        Unknown,
        [EnumMember(Value = "I")]
        Institutional,
        [EnumMember(Value = "E")]
        Encounter
    }

    public enum NotificationType
    {
        [EnumMember(Value = "A")]
        All,
        [EnumMember(Value = "D")]
        Denied,
        [EnumMember(Value = "E")]
        Pending,
        [EnumMember(Value = "I")]
        Paid,
        [EnumMember(Value = "O")]
        Posted,
        [EnumMember(Value = "S")]
        InProcess
    }

    public enum Responsibility
    {
        [EnumMember(Value = "H")]
        TalviVio,
        [EnumMember(Value = "M")]
        Member,
        [EnumMember(Value = "P")]
        Provider,
        [EnumMember(Value = "N")]
        None
    }

    /// <summary>
    /// Values combine by bitwise OR; for example, Emdeon | Internal is 3, and No (0) means that no
    /// bits are set.
    /// </summary>
    [Flags]
    public enum ShowEob
    {
        No = 0,

        Emdeon = 1 << 0,

        Internal = 1 << 1,

        InternalFirst = 1 << 2,

        Abg = 1 << 3,

        /// <summary>
        /// Alias of Internal (value 2), not a separate bit.
        /// </summary>
        Eob = Internal
    }
}

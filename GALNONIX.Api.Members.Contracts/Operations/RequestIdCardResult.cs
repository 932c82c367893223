/*
 * Outcome codes for an ID card request, serialized as their EnumMember strings, with Description
 * attributes holding error text. Success is -1, which leaves 0 for Unknown, so an unset or default
 * value reads as an unknown error rather than success.
 */
using System.ComponentModel;
using System.Runtime.Serialization;

namespace GALNONIX.Api.Members.Contracts.Operations
{
    public enum RequestIdCardResult
    {
        [EnumMember(Value = "Success")]
        Success = -1,
        [EnumMember(Value = "Unknown")]
        [Description("Unkown error")]
        Unknown = 0,
        [EnumMember(Value = "InvalidMemberNumber")]
        [Description("Member not found")]
        InvalidMemberNumber = 1,
        [EnumMember(Value = "RequestAlreadyInQueue")]
        [Description("result")]
        RequestAlreadyInQueue = 2,
        [EnumMember(Value = "FailedToInsertJournalRecord")]
        [Description("FailedToInsertJournalRecord")]
        FailedToInsertJournalRecord = 3
    }
}

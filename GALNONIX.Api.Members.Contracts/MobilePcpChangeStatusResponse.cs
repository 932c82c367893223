/*
 * Reports the status of a Pcp change request and works out a submitter label for display.
 */
using System;

namespace GALNONIX.Api.Members.Contracts
{
    public class MobilePcpChangeStatusResponse
    {
        public string ProviderNumber { get; set; }
        public string ProviderName { get; set; }
        public string RequestingUserName { get; set; }
        public DateTime EffectiveDate { get; set; }
        public DateTime SubmitDate { get; set; }
        public string Status { get; set; }
        public string MemberName { get; set; }
        public string RequestingRole { get; set; }
        /// <summary>
        /// For member-role requests, shows "You" when RequestingUserName equals MemberName ignoring
        /// case, and otherwise the user name; any other role, including null, shows "Your
        /// employer".
        /// </summary>
        public string Submitter
        {
            get
            {
                if(IsSubmittedByMember)
                {
                    return string.Compare(RequestingUserName, MemberName, StringComparison.OrdinalIgnoreCase) == 0 ? "You" : RequestingUserName;
                }

                return "Your employer";
            }
        }
        /// <summary>
        /// Matches the role text "Member" ordinally ignoring case, so "MEMBER" counts and null does
        /// not.
        /// </summary>
        public bool IsSubmittedByMember => string.Compare(RequestingRole, "Member", StringComparison.OrdinalIgnoreCase) == 0;
    }
}

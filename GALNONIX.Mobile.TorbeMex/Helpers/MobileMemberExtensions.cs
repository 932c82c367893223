/*
 * Derives primary-care-provider and theme information from a mobile member. GetPcpRequest builds a
 * provider lookup request from the member's PCP, directory, entity, group and plan. HasPcp only
 * checks whether that request can be built, so both use the same rules for what counts as having a
 * PCP.
 */
using GALNONIX.Api.Members.Contracts;
using GALNONIX.Api.Providers.Contracts;
using GALNONIX.Mobile.Shared;

namespace GALNONIX.Mobile.TorbeMex.Helpers
{
    public static class MobileMemberExtensions
    {
        public static bool HasPcp(this MobileMember mobileMember)
        {
            return mobileMember.GetPcpRequest() != null;
        }

        public static GetProviderByNumberAndDirectoryRequest GetPcpRequest(this MobileMember mobileMember)
        {
            if (mobileMember == null)
            {
                return null;
            }

            // A missing Pcp object or a null or empty PcpName both mean no PCP.
            if (string.IsNullOrEmpty(mobileMember.Pcp?.PcpName))
            {
                return null;
            }

            // These two texts, compared case-insensitively, state that there is no provider, so
            // they also yield null.
            if (mobileMember.Pcp.PcpName.Equals("PCP Not Required", System.StringComparison.OrdinalIgnoreCase) ||
                mobileMember.Pcp.PcpName.Equals("No PCP Selected", System.StringComparison.OrdinalIgnoreCase))
            {
                return null;
            }

            // The lookup always asks for outpatient participation; a missing directory, group or
            // plan becomes a null field instead of stopping the request.
            return new GetProviderByNumberAndDirectoryRequest
            {
                Directory = mobileMember.Directory?.Id,
                Entity = mobileMember.Entity,
                Group = mobileMember.Group?.Id,
                PlanType = mobileMember.Plan?.Type,
                ProviderNumber = mobileMember.Pcp.PcpNumber,
                ParticipationType = ParticipationType.Outpatient
            };
        }

        public static ThemeType? GetThemeType(this MobileMember mobileMember)
        {
            if (mobileMember == null)
            {
                return null;
            }

            // Null when the member has no logo.
            return mobileMember.Logo?.GetThemeType();
        }
    }
}

/*
 * Request for a provider by provider number and directory, with optional group, plan type and
 * entity codes. Every string is capped in length, but none is required, so null values pass
 * validation.
 */
using System.ComponentModel.DataAnnotations;

namespace GALNONIX.Api.Providers.Contracts
{
    public class GetProviderByNumberAndDirectoryRequest
    {
        public GetProviderByNumberAndDirectoryRequest()
        {

        }

        public GetProviderByNumberAndDirectoryRequest(string providerNumber, string directory,
            string group, string planType, string entity)
        {
            ProviderNumber = providerNumber;
            Directory = directory;
            Group = group;
            PlanType = planType;
            Entity = entity;
        }

        [StringLength(10)]
        public string ProviderNumber { get; set; }

        [StringLength(5)]
        public string Directory { get; set; }

        [StringLength(8)]
        public string Group { get; set; }

        [StringLength(1)]
        public string PlanType { get; set; }

        [StringLength(3)]
        public string Entity { get; set; }

        /// <summary>
        /// The constructor leaves ParticipationType out, so it defaults to ShowInDirectory, the
        /// zero member.
        /// </summary>
        public ParticipationType ParticipationType { get; set; }
    }
}

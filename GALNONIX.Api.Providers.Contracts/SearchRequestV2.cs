/*
 * V2 search request carrying plan codes, optional filters, location, user and device ids, and a
 * skip count. It has no validation attributes or Validate method, unlike SearchRequest. Its enum
 * and bool filters are nullable, so an unset value stays distinct from the zero member.
 */
using System.ComponentModel.DataAnnotations;

namespace GALNONIX.Api.Providers.Contracts
{
    public class SearchRequestV2
    {
        /// <summary>
        /// Take is a constant 20 shared by every request, not a per-request setting; as a const its
        /// value is compiled into callers, so changing it means rebuilding them.
        /// </summary>
        public const int Take = 20;

        public SearchRequestV2()
        {

        }

        public SearchRequestV2(string directory)
        {
            Directory = directory;
        }

        public SearchRequestV2(string directory, string group, string planType, string entity)
        {
            this.Directory = directory;
            this.Group = group;
            this.PlanType = planType;
            this.Entity = entity;
        }

        public string Directory { get; set; }

        public string Entity { get; set; }

        public string PlanType { get; set; }

        public string Group { get; set; }

        /// <summary>
        /// Nullable here, so null stays distinct from All (0), the value the non-nullable
        /// SearchRequest field defaults to.
        /// </summary>
        public ProviderType? ProviderType { get; set; }

        public string Specialty { get; set; }

        public string Language { get; set; }

        public string HospitalAffiliation { get; set; }

        public string MedicalGroupAffiliation { get; set; }

        /// <summary>
        /// Also nullable, so an unset value is null rather than ShowInDirectory (0).
        /// </summary>
        public ParticipationType? ParticipationType { get; set; }

        public string FullName { get; set; }

        public Gender? Gender { get; set; }

        /// <summary>
        /// IsFacility and IsAcceptingNewPatients have three states: null, true or false.
        /// </summary>
        public bool? IsFacility { get; set; }

        public bool? IsAcceptingNewPatients { get; set; }

        public string City { get; set; }

        public string State { get; set; }

        public string Zip { get; set; }

        public Coordinates Coordinates { get; set; }

        public double? MaxDistance { get; set; }

        public string UserId { get; set; }

        public string DeviceId { get; set; }

        /// <summary>
        /// Skip has no Range attribute here, unlike in SearchRequest.
        /// </summary>
        public int Skip { get; set; }
    }
}

/*
 * Subgroup record; GroupInformation matches subgroups by Id alone.
 */
using System;

namespace GALNONIX.Api.Members.Contracts
{
    public class Subgroup
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public DateTime? LastBilledDate { get; set; }
    }
}

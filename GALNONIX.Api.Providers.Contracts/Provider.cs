/*
 * Provider record with its offices; whether it is active and whether it is unused are derived
 * rather than stored.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GALNONIX.Api.Providers.Contracts
{
    public class Provider
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string EntityType { get; set; }
        public bool IsTierOne { get; set; }
        /// <summary>
        /// True when at least one office is effective; an empty list gives false, and a null
        /// Offices makes Any throw.
        /// </summary>
        public bool IsActive => Offices.Any(o => o.IsEffective);
        /// <summary>
        /// An Id of -1 marks the record as unused; any other Id, including 0, does not.
        /// </summary>
        public bool IsUnused => Id == -1;
        public bool IsAcceptingNewPatients { get; set; }
        public string ProviderNumber { get; set; }
        public string Npi { get; set; }
        public string LanguageList { get; set; }
        public bool Eprescribe { get; set; }
        public string HospitalAffiliation { get; set; }
        public string MedicalGroupAffiliation { get; set; }
        public string BoardCertification { get; set; }
        /// <summary>
        /// TermDate is non-nullable, so an unset value is DateTime.MinValue rather than null.
        /// </summary>
        public DateTime TermDate { get; set; }
        public bool HasTelehealth { get; set; }
        public List<Office> Offices { get; set; } = new List<Office>();
    }
}

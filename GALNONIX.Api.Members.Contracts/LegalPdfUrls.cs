/*
 * Holds legal and policy document URLs as plain strings. The class carries ObsoleteAttribute, so
 * every reference to it is flagged as obsolete. Its properties have no logic and default to null.
 */
using System;

namespace GALNONIX.Api.Members.Contracts
{
    [Obsolete("transitioned to using healthplan.example/legal for all docs; not completely removed because still exists in broker app")]
    public class LegalPdfUrls
    {
        public string ComplianceLineUrl { get; set; }
        public string LegalAndPrivacyUrl { get; set; }
        public string PrivacyPracticesUrl { get; set; }
        public string MedicarePrivacyPracticesUrl { get; set; }
        public string CodeOfConductUrl { get; set; }
        public string RightsAndResponsibilitiesUrl { get; set; }
        public string NonDiscriminationUrl { get; set; }
        public string MemberAgreementUrl { get; set; }
        public string ProviderSearchDisclaimerUrl { get; set; }
        public string MedicareDisclaimerUrl { get; set; }
    }
}

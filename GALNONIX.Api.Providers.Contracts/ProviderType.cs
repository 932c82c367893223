/*
 * Provider categories numbered explicitly, with many alias names that share the value of a main
 * member.
 */
namespace GALNONIX.Api.Providers.Contracts
{
    public enum ProviderType
    {
        /// <summary>
        /// Undefined is -1, so the zero default of any unassigned field is All, not Undefined.
        /// </summary>
        Undefined = -1,
        All = 0,
        Hospital = 1,
        FacilityCenter = 2,
        PrimaryCare = 3,
        Specialty = 4,
        Chiropractor = 5,
        Behavioral = 6,
        ObGyn = 7,
        Vision = 8,
        SkilledNursing = 9,
        Pharmacy = 10,
        /// <summary>
        /// Each alias equals its target; for example, Psychologist and Psychotherapist both equal
        /// Behavioral (6). ToString on such a value may therefore return any of the names that
        /// share it.
        /// </summary>
        Hospitals = Hospital,
        Facility = FacilityCenter,
        FacilityOrCenterOrClinic = FacilityCenter,
        PrimaryCareDoctor = PrimaryCare,
        PrimaryCarePhysician = PrimaryCare,
        PhysicianPrimaryCare = PrimaryCare,
        PhysicianSpecialty = Specialty,
        SpecialistDoctor = Specialty,
        ChiroPractitioner = Chiropractor,
        Psychologist = Behavioral,
        Psychotherapist = Behavioral,
        Optometrist = Vision,
        /// <summary>
        /// Physician, PhysicianAssistant and NursePractitioner continue at 11 to 13 after Pharmacy
        /// (10).
        /// </summary>
        Physician = 11,
        PhysicianAssistant = 12,
        NursePractitioner = 13
    }
}

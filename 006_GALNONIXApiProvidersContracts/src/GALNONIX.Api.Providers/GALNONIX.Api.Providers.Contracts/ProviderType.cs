namespace GALNONIX.Api.Providers.Contracts
{
    public enum ProviderType
    {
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
        Pharmacy = 10
    }
}

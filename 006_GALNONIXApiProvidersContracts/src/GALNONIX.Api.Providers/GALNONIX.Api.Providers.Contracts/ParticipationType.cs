namespace GALNONIX.Api.Providers.Contracts
{
    public enum ParticipationType
    {
        ShowInDirectory,
        ShowParticipatingOnly,
        ShowSecondaryTertiary,
        ShowTierOneOnly,
        ShowAll
    }
}

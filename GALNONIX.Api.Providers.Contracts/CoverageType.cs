/*
 * Lists coverage categories; Undefined is value zero, so it is what an unassigned CoverageType
 * holds.
 */
namespace GALNONIX.Api.Providers.Contracts
{
    public enum CoverageType
    {
        Undefined,
        EmployerGroup,
        Individual,
        Medicare,
        All
    }
}

/*
 * Deployment environments; Development is an alias that shares Dev's underlying value.
 */
namespace GALNONIX.Mobile.Shared
{
	public enum EnvironmentType
	{
		Mock,
		Dev,
		Qa,
		Uat,
		Prod,
		Development = Dev
	}
}

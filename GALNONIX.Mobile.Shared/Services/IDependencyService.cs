/*
 * Lookup that returns an instance for a requested reference type.
 */
namespace GALNONIX.Mobile.Shared.Services
{
	public interface IDependencyService
	{
		T Get<T>() where T : class;
	}
}

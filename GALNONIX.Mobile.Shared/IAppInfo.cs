/*
 * App name and version; the version string is parsed as a System.Version during API lookup.
 */
namespace GALNONIX.Mobile.Shared
{
	public interface IAppInfo
	{
		string AppName { get; }

		string GetAppVersion();
	}
}

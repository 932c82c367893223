/*
 * Device details; an exact Android or iOS result from GetOperatingSystemType selects the version
 * list in AppConfigHelper.
 */
namespace GALNONIX.Mobile.Shared.Services
{
	public interface IDeviceInfo
	{
		string GetUniqueIdentifier();
		string GetDeviceModel();
		string GetOperatingSystemVersion();
		string GetOperatingSystemSdkVersion();
		string GetOperatingSystemType();
		bool IsIPad();
	}
}

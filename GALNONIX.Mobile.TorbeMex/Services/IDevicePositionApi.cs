using System.Threading.Tasks;

namespace GALNONIX.Mobile.TorbeMex.Services
{
    /// <summary>The device's location services; the platform registers it, like IWalletApi.</summary>
    public interface IDevicePositionApi
    {
        /// <summary>
        /// May throw; DevicePositionHelper catches that and returns the exception alongside a null
        /// position.
        /// </summary>
        Task<Position> GetCurrentPositionAsync();
    }
}

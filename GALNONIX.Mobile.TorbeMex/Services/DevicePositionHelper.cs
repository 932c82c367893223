using System;
using System.Threading.Tasks;
using GALNONIX.Mobile.Shared.Services;

namespace GALNONIX.Mobile.TorbeMex.Services
{
    /// <summary>Asks the platform where the device is, for the "Near Me" provider search.</summary>
    public class DevicePositionHelper
    {
        private readonly IDependencyService dependencyService;

        /// <summary>
        /// The default uses the app's dependency service. The other constructor lets tests supply
        /// their own.
        /// </summary>
        public DevicePositionHelper() : this(new DependencyServiceWrapper())
        {
        }

        public DevicePositionHelper(IDependencyService dependencyService)
        {
            this.dependencyService = dependencyService;
        }

        /// <summary>The current position, or a null Position (with the Exception when there was one) when it can't be had.</summary>
        public virtual async Task<(Position Position, Exception Exception)> TryGetCurrentPositionAsync()
        {
            try
            {
                var positionApi = this.dependencyService.Get<IDevicePositionApi>();
                if (positionApi == null)
                {
                    // No platform implementation is registered, so both values are null. Callers
                    // can tell this apart from a failure, which carries an exception.
                    return (null, null);
                }

                return (await positionApi.GetCurrentPositionAsync(), null);
            }
            catch (Exception exception)
            {
                // Every failure, including one thrown by the platform call, is returned as a
                // value, so this method does not throw.
                return (null, exception);
            }
        }
    }
}

/*
 * Forwards Get to the Xamarin.Forms DependencyService, so classes that take IDependencyService can
 * receive either this or the dictionary stub.
 */
using Xamarin.Forms;

namespace GALNONIX.Mobile.Shared.Services
{
    public class DependencyServiceWrapper : IDependencyService
    {
        public T Get<T>() where T : class
        {
            return DependencyService.Get<T>();
        }
    }
}

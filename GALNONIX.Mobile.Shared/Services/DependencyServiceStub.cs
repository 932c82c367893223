/*
 * Keeps service instances in a dictionary keyed by type and hands them back through
 * IDependencyService. A later Register for the same type replaces the earlier entry.
 */
using System;
using System.Collections.Generic;

namespace GALNONIX.Mobile.Shared.Services
{
    public class DependencyServiceStub : IDependencyService
    {
        private readonly Dictionary<Type, object> registeredServices = new Dictionary<Type, object>();

        public void Register<T>(object impl)
        {
            registeredServices[typeof(T)] = impl;
        }

        /// <exception cref="KeyNotFoundException"><typeparamref name="T"/> was not registered.</exception>
        public T Get<T>() where T : class
        {
            // The registered object is only cast here, so an object that is not a T throws
            // InvalidCastException.
            return (T)registeredServices[typeof(T)];
        }
    }
}

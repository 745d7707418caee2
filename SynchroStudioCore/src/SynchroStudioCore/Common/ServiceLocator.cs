/*
 * Static access point to a single IServiceProvider shared by the whole process. Initialize must
 * run first; it rejects null and replaces any provider set earlier. GetService throws
 * InvalidOperationException before initialization, and also when the provider returns nothing or
 * returns an object that is not a T.
 */
using System;

namespace SynchroStudioCore.Common
{
    public static class ServiceLocator
    {
        #region fields

        private static IServiceProvider _serviceProvider;

        #endregion

        #region methods

        public static void Initialize(IServiceProvider serviceProvider)
        {
            _serviceProvider = serviceProvider ?? throw new ArgumentNullException(nameof(serviceProvider));
        }

        public static T GetService<T>() where T : class
        {
            if (_serviceProvider == null)
            {
                throw new InvalidOperationException("ServiceLocator has not been initialized.");
            }

            T service = _serviceProvider.GetService(typeof(T)) as T;
            if (service == null)
            {
                throw new InvalidOperationException($"Service of type {typeof(T).FullName} not found.");
            }

            return service;
        }

        #endregion
    }
}

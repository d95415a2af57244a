using System;
using System.Collections.Generic;
using DrabeTix.Data.Xml.Design.Utility;

namespace DrabeTix.Data.Xml.Design
{
    /// <summary>
    /// An implementation of <c><see cref="ISupportServices"/></c>.
    /// </summary>
    public class Services : ISupportServices
    {
        #region Public Methods

        /// <summary>
        /// Gets the <c>Service</c> with the given type.
        /// </summary>
        /// <typeparam name="T">The type of the <c>Service</c> we are looking for.</typeparam>
        /// <returns>
        /// An instance of the required <c>Service</c> or null.
        /// </returns>
        public T GetService<T>()
        {
            // Services are keyed by the full name of T, so registering under an interface and
            // asking for a concrete type returns nothing.
            string t = typeof(T).FullName;
            if (!services.ContainsKey(t))
            {
                return default(T);
            }

            // The stored object is cast to T, so an object of another type registered under T's
            // name throws InvalidCastException here.
            return (T)services[t];
        }

        /// <summary>
        /// Tries to insert a <c>Service</c>.
        /// </summary>
        /// <param name="service">The <c>Service</c>.</param>
        /// <typeparam name="T">The type of the <c>Service</c>.</typeparam>
        public void SetService<T>(object service)
        {
            Guard.ArgumentNotNull(service, "service");

            string t = typeof(T).FullName;
            // A second registration for the same T replaces the first without disposing it.
            services[t] = service;
        }

        /// <summary>
        /// Removes the <c>Service</c> with the given type.
        /// </summary>
        /// <typeparam name="T">The type of the service to be removed.</typeparam>
        /// <remarks>
        /// The service will be disposed implicitly if it implements
        /// <c><see cref="IDisposable"/></c>.
        /// </remarks>
        public void RemoveService<T>()
        {
            string t = typeof(T).FullName;
            if (!services.ContainsKey(t)) { return; }
            // The entry is removed before Dispose runs, so a Dispose that looks the service up
            // again finds nothing.
            T service = (T)services[t];
            services.Remove(t);

            if (service is IDisposable)
            {
                ((IDisposable)service).Dispose();
            }
        }
        #endregion

        #region Fields

        private Dictionary<string, object> services = new Dictionary<string, object>();

        #endregion
    }
}

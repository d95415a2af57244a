/*
 * Keeps named service objects in a dictionary; the constructor stores the Unity container it is
 * given, and lookups go only to the dictionary.
 */
#region Using Directives

using System.Collections.Generic;
using Microsoft.Practices.Unity;

#endregion

namespace Lorvidex {
	#region ServiceManager

	public class ServiceManager {
		private readonly IUnityContainer services;
		private readonly Dictionary<string, object> serviceDictonary = new Dictionary<string, object>();

		public ServiceManager(IUnityContainer services) {
			this.services = services;
		}

		public void RegisterService(string key, object service) {
			// Assigning through the dictionary indexer replaces an object already registered under
			// the same key instead of throwing.
			this.serviceDictonary[key] = service;
		}

		public object this[string key] {
			get {
				object service;
				if (this.serviceDictonary.TryGetValue(key, out service)) {
					return service;
				}

				return null;
			}
		}
	}

	#endregion
}

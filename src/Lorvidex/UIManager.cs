/*
 * Holds named state objects in a dictionary and hands them back either untyped through the indexer
 * or typed through GetValue.
 */
#region Using Directives

using System.Windows;
using System.Collections.Generic;
using Microsoft.Practices.Unity;

#endregion

namespace Lorvidex {
	#region UIManager

	public class UIManager {

		private readonly IUnityContainer services;
		private readonly Dictionary<string, object> serviceDictonary = new Dictionary<string, object>();

		public UIManager(IUnityContainer services) {
			this.services = services;
		}

		public void Register(string key, object state) {
			this.serviceDictonary[key] = state;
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

		public T GetValue<T>(string key) {
			return GetValue(key, default(T));
		}

		public T GetValue<T>(string key, T defaultValue) {
			object o = this[key];
			if (o == null) {
				return defaultValue;
			}

			// IsAssignableFrom accepts the exact type, a base class or an implemented interface; a
			// boxed int asked for as long fails and yields defaultValue.
			if (typeof(T).IsAssignableFrom(o.GetType())) {
				return (T)o;
			}

			return defaultValue;
		}

		/// <summary>
		/// Unlike the indexer, this reports true for a key registered with null.
		/// </summary>
		public bool HasValue(string key) {
			object service;
			return this.serviceDictonary.TryGetValue(key, out service);
		}
	}

	#endregion
}

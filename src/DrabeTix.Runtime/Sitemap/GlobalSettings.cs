/*
 * Keeps key/value settings in insertion order with repeated keys allowed, plus a separate list of
 * types. Each lookup scans the whole list and returns every match.
 */
using System;
using System.Collections.Generic;

namespace DrabeTix.Runtime.Sitemap
{
	/// <summary>
	/// Zusammenfassung für GlobalSettings.
	/// </summary>
	public class GlobalSettings
	{
		private List<GlobalSetting> list = new List<GlobalSetting>();
		private List<Type> registry = new List<Type>();

		public List<Type> Registry
		{
			get 
			{
				return this.registry; 
			}
			set 
			{
				this.registry = value; 
			}
		}

		public bool ContainsKey(string key)
		{
			foreach (GlobalSetting gs in list)
			{
				if (gs.Key == key)
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// No check for an existing key is made, so adding "a" twice gives two entries and
		/// GetGlobalSettings("a") returns both values.
		/// </summary>
		public void AddGlobalSetting(string key,object value)
		{
			list.Add(new GlobalSetting(key,value));
		}

		/// <summary>
		/// Returns the List&lt;Object&gt; of all matches as an object; the list is empty, not null,
		/// when the key is absent.
		/// </summary>
		public object GetGlobalSetting(string key)
		{
			return GetGlobalSettings(key);
		}

		public object GetGlobalSetting(string key,Type type)
		{
			return GetGlobalSettings(key, type);
		}

		public List<Object> GetGlobalSettings(string key)
		{
			List<Object> values = new List<Object>();
			foreach (GlobalSetting setting in list)
			{
				if (setting.Key == key)
					values.Add(setting.Value);
			}

			return values;

		}

		public List<Object> GetGlobalSettings(Type type)
		{
			List<Object> values = new List<Object>();
			foreach (GlobalSetting setting in list)
			{
				// Types are matched by their full names, so a value whose runtime type derives
				// from the requested type is not included.
				if (type.ToString() == setting.Value.GetType().ToString())
					values.Add(setting.Value);
			}

			return values;

		}

		public List<Object> GetGlobalSettings(string key, Type type)
		{
			List<Object> values = new List<Object>();
			foreach (GlobalSetting setting in list)
			{
				if (setting.Key == key && type.ToString() == setting.Value.GetType().ToString())
				{
					values.Add(setting.Value);
				}
			}

			return values;

		}

		public List<GlobalSetting> List
		{
			get 
			{ 
				return this.list; 
			}
			set 
			{ 
				this.list = value; 
			}
		}

	}
}

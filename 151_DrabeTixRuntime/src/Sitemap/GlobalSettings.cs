using System;
using System.Collections.Generic;

namespace DrabeTix.Runtime.Sitemap
{
	/// <summary>
	/// Zusammenfassung für GlobalSettings.
	/// </summary>
	public class GlobalSettings
	{
		/// <summary>
		/// Several entries may share one key; nothing removes duplicates.
		/// </summary>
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

		public void AddGlobalSetting(string key,object value)
		{
			list.Add(new GlobalSetting(key,value));
		}

		/// <summary>
		/// The result is the List&lt;Object&gt; of every match, not a single value, and it is empty
		/// when nothing matches.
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
			List<Object> list1 = new List<Object>();
			foreach (GlobalSetting obj1 in list)
			{
				if (obj1.Key == key)
					list1.Add(obj1.Value);
			}

			return list1;

		}

		public List<Object> GetGlobalSettings(Type type)
		{
			List<Object> list1 = new List<Object>();
			foreach (GlobalSetting obj1 in list)
			{
				// Types are compared by full name, so exact type matches only; subclasses and
				// interfaces do not match. A null Value throws here.
				if (type.ToString() == obj1.Value.GetType().ToString())
					list1.Add(obj1.Value);
			}

			return list1;

		}

		public List<Object> GetGlobalSettings(string key, Type type)
		{
			List<Object> list1 = new List<Object>();
			foreach (GlobalSetting obj1 in list)
			{
				if (obj1.Key == key && type.ToString() == obj1.Value.GetType().ToString())
				{
					list1.Add(obj1.Value);
				}
			}

			return list1;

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

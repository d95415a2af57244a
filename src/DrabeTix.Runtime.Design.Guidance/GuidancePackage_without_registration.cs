/*
 * GuidanceData is a string-keyed store of objects. GuidancePackageMacro groups guidance packages
 * into one package that runs the grouped packages in the order they were added and stops at the
 * first one that returns false. Most of the macro's descriptive members return fixed values.
 */
using System.Xml.Serialization;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace DrabeTix.Runtime.Design.Guidance
{
	public class GuidanceData
	{
		/// <summary>
		/// Keeps the first value stored under a key: a later AddValue with the same key is ignored,
		/// whereas SetValue overwrites it.
		/// </summary>
		public void AddValue(string key, object value)
		{
			if (!dataContainer.ContainsKey(key))
			{
				dataContainer.Add(key, value);
			}
		}

		public void SetValue(string key, object value)
		{
			dataContainer[key] = value;
		}

		/// <summary>
		/// Throws KeyNotFoundException for a key that was never added or set.
		/// </summary>
		public object GetValue(string key)
		{
			return dataContainer[key];
		}

		private Dictionary<string, object> dataContainer = new Dictionary<string, object>();
	}

    public class GuidancePackageMacro : IGuidancePackage
    {
        public void Init(object sitemapProject, IGuidanceSitemapSettings GuidanceManagerSettings)
		{
			
		}

		public void Add(IGuidancePackage package)
		{
			packageList.Add(package);
		}

		public void Remove(IGuidancePackage package)
		{
			// List.Remove drops only the first matching entry, so a package added twice is still
			// run once after one Remove.
			packageList.Remove(package);
		}

		/// <summary>
		/// Runs the packages in insertion order, calling each one with null. For example, with
		/// three packages where the second returns false, the third never runs and the result is
		/// false. An empty list yields true.
		/// </summary>
		public bool Execute(object[] parameter)
		{
			var result = true;

			foreach (IGuidancePackage p in packageList)
			{
				var res = p.Execute(null);
				if (res == false)
				{
					result = res;
					break;
				}
			}

			return result;
		}

		List<IGuidancePackage> packageList = new List<IGuidancePackage>();

		public string Name
		{
			get { return ""; }
		}

		public bool Show(object[] parameter)
		{
			return true;
		}

		public bool IsExecutable()
		{
			return true;
		}

		public string Description
		{
			get { return "Description Text"; }
		}

		public string DescriptionShort
		{
			get { return "Description Text Short"; }
		}
        #region IGuidancePackage Members


        public string Assembly
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }

        public string Type
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }

        public string Manufacturer
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }

        #endregion
    }
}

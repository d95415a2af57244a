// Localized strings of the BELRAVEL libraries, read from the string tables their assemblies
// embed. The files call it throughout; the first commit does not hold it.
using System;
using System.Globalization;
using System.Reflection;
using System.Resources;

namespace BELRAVEL
{
	public static class ResourceString
	{
		/// <summary>The string of the table named after the object's type.</summary>
		public static string Load(object owner, string key)
		{
			return Load(owner as Type ?? owner.GetType(), key);
		}

		public static string Load(Type type, string key)
		{
			return Load(type.Assembly, type.FullName, key) ?? key;
		}

		/// <summary>The string of the named table in whichever loaded assembly embeds it; the key itself when no table holds it.</summary>
		public static string Load(string baseName, string key)
		{
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				string value = Load(assembly, baseName, key);
				if (value != null)
					return value;
			}
			return key;
		}

		private static string Load(Assembly assembly, string baseName, string key)
		{
			if (assembly.IsDynamic || Array.IndexOf(assembly.GetManifestResourceNames(), baseName + ".resources") < 0)
				return null;
			return new ResourceManager(baseName, assembly).GetString(key, CultureInfo.CurrentUICulture);
		}
	}
}

// Stand-in for PixTools.PixRegister of the PixTools imaging toolkit (not served by any registry).
// It records the registration and the toolkit folders; there are no native modules to load, so a
// core modules folder that exists counts as loaded.
using System;
using System.IO;

namespace PixTools
{
	public static class PixRegister
	{
		public static string ApplicationName { get; private set; }

		public static string PixtranDir { get; set; }

		public static string CoreModulesDir { get; private set; }

		public static void Register(string applicationName)
		{
			if (string.IsNullOrEmpty(applicationName)) throw new ArgumentException("applicationName");
			ApplicationName = applicationName;
		}

		public static bool Register(string applicationName, string pixDir, string pixtranDir)
		{
			if (string.IsNullOrEmpty(applicationName)) return false;
			ApplicationName = applicationName;
			CoreModulesDir = pixDir;
			PixtranDir = pixtranDir;
			return true;
		}

		public static void LoadCoreModulesInternal(string folder, bool throwOnError)
		{
			if (!Directory.Exists(folder))
			{
				if (throwOnError) throw new DirectoryNotFoundException("PixTools core modules folder not found: " + folder);
				return;
			}
			CoreModulesDir = folder;
		}
	}
}

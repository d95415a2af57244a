using System;
using System.Reflection;
using System.Resources;
using System.Collections;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace Nordaza.Clients.CommonLibrary
{
	/// <summary>
	/// Looks up localized strings from the first embedded resource whose name ends with
	/// "StringTable.resources".
	/// </summary>
	public sealed class StringTable
	{
		// maintain a dictionary of assemblies and resource loaders
		private static Hashtable s_assemblies = new Hashtable();
		// get the resource manager for a assembly
		private static ResourceManager GetResourceManager(Assembly assembly)
		{
			// Managers are cached per assembly; callers hold the lock on typeof(StringTable) while
			// this runs because Hashtable writes are not synchronized.
			if (s_assemblies.Contains(assembly)) return s_assemblies[assembly] as ResourceManager;
			// find the embedded string table resource file for this assembly
			string[] manifests = assembly.GetManifestResourceNames();
			string manifest = null;
			foreach (string man in manifests)
			{
				// looking for *StringTable.resources manifest
				if (man.ToLower().EndsWith("stringtable.resources"))
				{
					manifest = man;
					break;
				}
			}
			// make sure its found
			if (manifest == null)
			{
				Trace.WriteLine("error: string_resource is NULL", "2.LOGSEV");
				// Null is not cached, so the manifest search repeats on every call for an assembly
				// without a string table.
				return null;
			}
			// the base resource name does not include the extension
			string baseName = manifest.Substring(0, manifest.IndexOf(".resources"));
			// create the manager for this resource based on the manifest
			ResourceManager stringTable = new ResourceManager(baseName, assembly);
			s_assemblies.Add(assembly, stringTable);
			return stringTable;
		}
		
		/// <summary>
		/// NoInlining keeps this frame so GetCallingAssembly returns the caller's assembly and not
		/// an inlined one.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string GetString(string id)
		{
			lock (typeof(StringTable))
			{
				ResourceManager stringTable = GetResourceManager(Assembly.GetCallingAssembly());
				string result = stringTable.GetString(id);
				return result;
			}
		}

		public static string GetString(Assembly assembly, string id)
		{
			lock (typeof(StringTable))
			{
				ResourceManager stringTable = GetResourceManager(assembly);
				string result = stringTable.GetString(id);
				return result;
			}
		}
	}
}

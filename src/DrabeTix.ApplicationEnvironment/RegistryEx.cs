/*
 * Reads a value under HKEY_LOCAL_MACHINE, first from the 64-bit registry view and then from the
 * 32-bit view, so a value written to either view is found.
 */
using Microsoft.Win32;

namespace DrabeTix.ApplicationEnvironment
{
	public class RegistryEx
	{
		public static object GetValue6432(string registryPath, string registryKey)
		{
			object retValue = null;
			using (RegistryKey registry64 = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
			{
				if (registry64 != null)
				{
					using (RegistryKey registPath64 = registry64.OpenSubKey(registryPath))
					{
						if (registPath64 != null)
						{
							// A key that exists but lacks the value falls through to the 32-bit
							// view; null is returned when neither view has it.
							object result = registPath64.GetValue(registryKey);
							if (result != null)
							{
								return result;
							}
						}
					}
				}
			}
			if (retValue == null)
			{
				using (RegistryKey registry32 = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
				{
					if (registry32 != null)
					{
						using (RegistryKey registPath32 = registry32.OpenSubKey(registryPath))
						{
							if (registPath32 != null)
							{
								object result = registPath32.GetValue(registryKey);
								if (result != null)
								{
									return result;
								}
							}
						}
					}
				}
			}
			return retValue;
		}
	}
}

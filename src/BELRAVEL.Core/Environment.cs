// The product's environment: its own expand names beside the system's environment variables.
// The runtime, help and configuration files call it as BELRAVEL.Environment; the first commit
// does not hold it.
using System.IO;

namespace BELRAVEL
{
	public static class Environment
	{
		/// <summary>Expands to the product's installation directory.</summary>
		public const string ExpandNameInstallationDirectory = "%BELRAVEL_INSTALLDIR%";

		/// <summary>Expands to the folder of the product's manuals.</summary>
		public const string ExpandNameManualDirectory = "%BELRAVEL_MANUALDIR%";

		public static string NewLine => System.Environment.NewLine;

		public static string GetFolderPath(System.Environment.SpecialFolder folder) => System.Environment.GetFolderPath(folder);

		/// <summary>Expands the product's names, then the system's environment variables.</summary>
		public static string ExpandEnvironmentVariables(string value)
		{
			if (value == null)
				return null;
			string install = BELRAVEL.Interfaces.Expands.GetInstallDirectory() ?? System.AppDomain.CurrentDomain.BaseDirectory;
			value = value.Replace(ExpandNameInstallationDirectory, install.TrimEnd('\\', '/'));
			value = value.Replace(ExpandNameManualDirectory, Path.Combine(install, "Manual"));
			return System.Environment.ExpandEnvironmentVariables(value);
		}
	}

}

namespace BELRAVEL.Interfaces
{
	public static class Expands
	{
		/// <summary>The installation path the setup wrote to the registry; null when there is none.</summary>
		public static string GetInstallDirectory()
		{
			string registryPath = string.Format("{0}Directories", Lannevia.Version.Product.RegistrySDKPath);
			using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(registryPath))
			{
				return key?.GetValue("InstallationPath") as string;
			}
		}
	}
}

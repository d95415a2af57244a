/*
 * Remembers the last directory for each identifier as a value under the Directories subkey of the
 * product's registry base in the current user hive.
 */
using Lannevia.Version;

namespace BELRAVEL.GUI.Dialogs
{
	public class FileDialogHelper
	{
		public static readonly string BasePath = Product.RegistryBase + @"\Directories";

		public static string GetLastDirectory(string identifier)
		{
			// CreateSubKey creates the key if it is missing, so an unknown identifier reads as an
			// empty string. A value that is not a string comes back as null.
			return Microsoft.Win32.Registry.CurrentUser.CreateSubKey(BasePath).GetValue(identifier, string.Empty) as string;
		}

		public static void SetLastDirectory(string identifier, string directory)
		{
			Microsoft.Win32.Registry.CurrentUser.CreateSubKey(BasePath).SetValue(identifier, directory);
		}
	}
}

using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using Microsoft.Win32;
using Nordaza.Scan.ScanProcessingScript;
using Xunit;

namespace Enterprise.Tests
{
	/// <summary>
	/// The processing script's COM server (ProgID NORDAZA.ScanProcessingScript) as ConfigImporter
	/// drives it: Init, ImportConfiguration(path, replace), ErrorMessage, Exit.
	/// </summary>
	[Collection("ScanExtensionManager")]
	public class ScanProcessingScriptTests
	{
		const string ScanHklm = @"Software\NORDAZA\NORDAZA_ARCHIVE\6.0\Scan\HKLM";
		const string InstallKey = @"Software\NORDAZA\NORDAZA_ARCHIVE\6.0\Scan";

		/// <summary>Creates the class registered under the ProgID, on a fresh storage folder, and runs ConfigImporter's calls.</summary>
		static bool Import(string xml, out string status)
		{
			string file = Path.Combine(TestFiles.NewFolder(), "config.xml");
			File.WriteAllText(file, xml);
			Type type = typeof(ScanProcessingScript).Assembly.GetTypes().Single(t =>
				t.GetCustomAttributes(typeof(ProgIdAttribute), false).Cast<ProgIdAttribute>().Any(p => p.Value == "NORDAZA.ScanProcessingScript"));
			string cwd = Directory.GetCurrentDirectory();
			using (RegistryKey key = Registry.CurrentUser.CreateSubKey(ScanHklm + @"\CustomSettings"))
				key.SetValue("S:StoragePath", TestFiles.NewFolder());
			try
			{
				// On a thread of its own, as in a ConfigImporter process: Exit closes the single-instance
				// mutex unreleased, and Mono frees its name only when the owning thread ends.
				bool bRes = false;
				string message = null;
				Exception error = null;
				Thread thread = new Thread(() =>
				{
					try
					{
						dynamic comObj = Activator.CreateInstance(type);
						comObj.Init();
						bRes = comObj.ImportConfiguration(file, false);
						message = comObj.ErrorMessage;
						comObj.Exit();
					}
					catch (Exception e) { error = e; }
				});
				thread.Start();
				thread.Join();
				if (error != null)
					throw error;
				status = message;
				return bRes;
			}
			finally
			{
				Directory.SetCurrentDirectory(cwd);
				using (RegistryKey key = Registry.CurrentUser.CreateSubKey(ScanHklm + @"\CustomSettings"))
					key.DeleteValue("S:StoragePath", false);
			}
		}

		[Fact]
		public void ImportWritesTheFilesProfilesIntoTheScanConfiguration()
		{
			try
			{
				string status;
				Assert.True(Import("<node name=\"node\"><node name=\"Profiles\"><node name=\"ScriptedProfile\">" +
					"<value name=\"Name\" type=\"string\">Scripted Profile</value><value name=\"InputID\" type=\"string\">ScriptedInput</value>" +
					"</node></node></node>", out status));
				Assert.Equal(string.Empty, status);
				using (RegistryKey key = Registry.CurrentUser.OpenSubKey(ScanHklm + @"\Profiles\ScriptedProfile"))
				{
					Assert.Equal("Scripted Profile", key.GetValue("S:Name"));
					Assert.Equal("ScriptedInput", key.GetValue("S:InputID"));
				}
			}
			finally
			{
				Registry.CurrentUser.DeleteSubKeyTree(ScanHklm + @"\Profiles\ScriptedProfile", false);
			}
		}

		[Fact]
		public void AnUnreadableFileOrTheServerModeFailTheImportWithAStatus()
		{
			string status;
			// ConfigImporter checks only the extension; the server refuses what is not a configuration.
			Assert.False(Import("<settings/>", out status));
			Assert.Contains("cannot be read", status);

			// Mode 0 (server based configuration management) refuses any import.
			using (RegistryKey key = Registry.LocalMachine.CreateSubKey(InstallKey))
				key.SetValue("S:SCANCONFIGMODE", "0");
			try
			{
				Assert.False(Import("<node name=\"node\"/>", out status));
				Assert.Contains("not possible", status);
			}
			finally
			{
				using (RegistryKey key = Registry.LocalMachine.CreateSubKey(InstallKey))
					key.DeleteValue("S:SCANCONFIGMODE", false);
			}
		}
	}
}

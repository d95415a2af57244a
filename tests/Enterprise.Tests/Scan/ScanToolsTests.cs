using System;
using System.IO;
using Microsoft.Win32;
using Nordaza.Clients.ConfigManager;
using Xunit;

namespace Enterprise.Tests
{
	/// <summary>
	/// The scan application's Tools menu as a user runs it from the frame (xdotool on its display).
	/// </summary>
	[Collection("ScanExtensionManager")]
	public class ScanToolsTests
	{
		const string ScanHklm = @"Software\NORDAZA\NORDAZA_ARCHIVE\6.0\Scan\HKLM";

		/// <summary>Chooses the item at y of the Tools menu until the dialog of that name shows (the menu may open late under load).</summary>
		internal static string Tools(int y, string dialog)
		{
			return "w=$(xdotool search --name 'Enterprise Scan' | head -1); for i in 1 2 3 4 5; do sleep 2; " +
				"xdotool mousemove --window $w 151 20 click 1; sleep 1; xdotool mousemove --window $w 246 " + y + " click 1; " +
				"timeout 10 xdotool search --sync --name '^" + dialog + "$' && break; xdotool key Escape; done; sleep 2; ";
		}

		[Fact]
		public void WorkstationOptionsOpensAndSavesASetting()
		{
			// Log statistics (the fourth check box of the General tab) is checked and the dialog closed with OK.
			IConfigNode settings = new RegistryConfigNode(RegistryRoot.CurrentUser, ScanHklm + @"\ConfigurationSetting");
			settings.SetBool("LogStatistics", false);
			try
			{
				string windows = ScanAppTests.RunApp(TestFiles.NewFolder(), ScanAppTests.FreePort(), delegate { },
					Tools(71, "Workstation Options") + "d=$(xdotool search --name '^Workstation Options$' | head -1); " +
					"xdotool mousemove --window $d 30 115 click 1; sleep 0.5; xdotool mousemove --window $d 190 379 click 1; sleep 2");
				Assert.DoesNotContain("\"Workstation Options\"", windows);
				// Read from the key's file: this process's registry keeps the values it read before.
				string values = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".mono", "registry", "CurrentUser",
					(ScanHklm + @"\ConfigurationSetting").ToLowerInvariant().Replace('\\', '/'), "values.xml");
				Assert.Matches("name=\"B:LogStatistics\"\\s+type=\"string\">true<", File.ReadAllText(values));
			}
			finally
			{
				settings.SetBool("LogStatistics", false);
			}
		}

		[Fact]
		public void ImportConfigurationShowsTheImportedProfileInTheBars()
		{
			// The new browse state that the import puts on top fills the profile and tool bars
			// ("Profiles" is the profile bar's text) without a restart.
			string file = Path.Combine(TestFiles.NewFolder(), "import.xml");
			File.WriteAllText(file, "<node name=\"node\"><node name=\"Profiles\"><node name=\"ImportedLetters\">" +
				"<value name=\"Name\" type=\"string\">Imported Letters</value></node></node></node>");
			try
			{
				string windows = ScanAppTests.RunApp(TestFiles.NewFolder(), ScanAppTests.FreePort(), delegate { },
					Tools(210, "Open") + "xdotool type '" + file + "'; xdotool key Return; sleep 4");
				Assert.DoesNotContain("\"Open\"", windows);
				Assert.Contains("\"Profiles\"", windows);
				Assert.Equal("Imported Letters", new RegistryConfigNode(RegistryRoot.CurrentUser, ScanHklm + @"\Profiles\ImportedLetters").GetString("Name"));
			}
			finally
			{
				Registry.CurrentUser.DeleteSubKeyTree(ScanHklm + @"\Profiles\ImportedLetters", false);
			}
		}

		[Fact]
		public void TheLivelinkLogOnInRestModeLogsOnAtTheServersUsualAddress()
		{
			// REST mode with the content server's usual address: the client calls <url>/api/v1/auth.
			const string extension = @"\Extensions\Nordaza.Scan.Extension.Livelink.ChangeLogin";
			IConfigNode setting = new RegistryConfigNode(RegistryRoot.CurrentUser, ScanHklm + @"\ConfigurationSetting");
			using (ContentServer.ContentServer server = ContentServerStandIn.Start())
			try
			{
				setting.SetBool("UseREST", true);
				IConfigNode login = new RegistryConfigNode(RegistryRoot.CurrentUser, ScanHklm + extension);
				login.SetString("Url", server.Url + "/livelink/livelink.exe");
				login.SetString("Server", "127.0.0.1");
				login.SetLong("Port", server.Port);

				string windows = ScanAppTests.RunApp(TestFiles.NewFolder(), ScanAppTests.FreePort(), delegate { },
					Tools(261, "Logon") + "xdotool mousemove --window $w 623 381 click 1; sleep 1; xdotool type Admin; " +
					"xdotool mousemove --window $w 623 411 click 1; sleep 1; xdotool type livelink; xdotool key Return; sleep 3");

				Assert.DoesNotContain("\"Logon\"", windows);
				Assert.Equal("Admin", new RegistryConfigNode(RegistryRoot.CurrentUser, ScanHklm.Replace(@"\HKLM", @"\HKCU") + extension).GetString("User"));
			}
			finally
			{
				Registry.CurrentUser.DeleteSubKeyTree(ScanHklm + extension, false);
				Registry.CurrentUser.DeleteSubKeyTree(ScanHklm.Replace(@"\HKLM", @"\HKCU") + extension, false);
				setting.SetBool("UseREST", false);
			}
		}

		[Fact]
		public void SapLoginLogsOnToTheSapSystemAndRefusesAWrongPassword()
		{
			// The connector stand-in sits in the global assembly cache (its build installs it), where
			// SapNcoValidator finds it through ScanSapNcoAdapter.dll in the installation's folder.
			// the process's systems folder, which the SAP link tests name (run side by side, two could be named)
			SAPLinkTests.Configuration("");
			string systems = Environment.GetEnvironmentVariable("SAPNCO_SYSTEMS");
			File.WriteAllText(Path.Combine(systems, "SC2SAP.xml"), "<system user='SCANNER' password='secret' client='100'/>");
			const string install = @"SOFTWARE\NORDAZA\NORDAZA_ARCHIVE\CLIENT_INST_SCAN";
			using (RegistryKey key = Registry.LocalMachine.CreateSubKey(install))
				key.SetValue("CLIENTS_BIN", Path.GetDirectoryName(typeof(ScanToolsTests).Assembly.Location));
			string refused = Path.Combine(TestFiles.NewFolder(), "refused.txt");
			string logOn = "xdotool type SC2SAP; xdotool key Tab; xdotool type 00; xdotool key Tab; xdotool type 100; xdotool key Tab; " +
				"xdotool type EN; xdotool key Tab; xdotool type SCANNER; xdotool key Tab; xdotool type ";
			try
			{
				string windows = ScanAppTests.RunApp(TestFiles.NewFolder(), ScanAppTests.FreePort(), delegate { },
					Tools(290, "SAP Login") + logOn + "wrong; xdotool key Return; sleep 3; xwininfo -root -tree > '" + refused + "'; xdotool key Return; sleep 1; " +
					Tools(290, "SAP Login") + "xdotool key Tab Tab Tab Tab Tab; xdotool type secret; xdotool key Return; sleep 3");
				// The refusal is the extension's message box; the dialog keeps the settings, and the right password leaves no box.
				Assert.Contains("\"SAP Incident Manager\"", File.ReadAllText(refused));
				Assert.DoesNotContain("\"SAP Incident Manager\"", windows);
				Assert.DoesNotContain("\"SAP Login\"", windows);
			}
			finally
			{
				Registry.LocalMachine.DeleteSubKeyTree(install, false);
			}
		}
	}
}

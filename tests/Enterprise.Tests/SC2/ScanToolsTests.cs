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
					Tools(71, "Workstation Options") + "xdotool mousemove 391 350 click 1; sleep 0.5; xdotool mousemove 551 614 click 1; sleep 2");
				Assert.DoesNotContain("\"Workstation Options\"", windows);
				Assert.True(settings.GetBool("LogStatistics"));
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
			File.WriteAllText(file, "<node name=\"node\"><node name=\"Profiles\"><node name=\"SC2Letters\">" +
				"<value name=\"Name\" type=\"string\">SC2 Letters</value></node></node></node>");
			try
			{
				string windows = ScanAppTests.RunApp(TestFiles.NewFolder(), ScanAppTests.FreePort(), delegate { },
					Tools(210, "Open") + "xdotool type '" + file + "'; xdotool key Return; sleep 4");
				Assert.DoesNotContain("\"Open\"", windows);
				Assert.Contains("\"Profiles\"", windows);
				Assert.Equal("SC2 Letters", new RegistryConfigNode(RegistryRoot.CurrentUser, ScanHklm + @"\Profiles\SC2Letters").GetString("Name"));
			}
			finally
			{
				Registry.CurrentUser.DeleteSubKeyTree(ScanHklm + @"\Profiles\SC2Letters", false);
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
	}
}

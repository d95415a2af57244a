using System;
using System.IO;
using Microsoft.Win32;
using Xunit;

namespace Enterprise.Tests
{
	/// <summary>
	/// The scan application's Tools > Report SAP Incident as a user runs it (xdotool on its display),
	/// against the incident server stand-in that the extension's machine settings name.
	/// </summary>
	[Collection("ScanExtensionManager")]
	public class ReportIncidentTests
	{
		[Fact]
		public void ReportSapIncidentSendsTheTextWithTheLogAndCancelSendsNothing()
		{
			SAPLinkTests.Configuration("");
			File.WriteAllText(Path.Combine(Environment.GetEnvironmentVariable("SAPNCO_SYSTEMS"), "TESTSAP.xml"), "<system user='SCANNER' password='secret' client='100'/>");
			const string install = @"SOFTWARE\NORDAZA\NORDAZA_ARCHIVE\CLIENT_INST_SCAN";
			const string extension = @"Software\NORDAZA\NORDAZA_ARCHIVE\6.0\Scan\HKLM\Extensions\Nordaza.Scan.Extension.SAPExtension.ScanExtentionSAP";
			using (RegistryKey key = Registry.LocalMachine.CreateSubKey(install))
				key.SetValue("CLIENTS_BIN", Path.GetDirectoryName(typeof(ReportIncidentTests).Assembly.Location));
			string incidents = TestFiles.NewFolder();
			string answering = Path.Combine(TestFiles.NewFolder(), "answering.txt");
			int port = ScanAppTests.FreePort();
			using (IncidentServer.IncidentServer server = new IncidentServer.IncidentServer(port, incidents))
			try
			{
				server.Start();
				using (RegistryKey key = Registry.LocalMachine.CreateSubKey(extension))
				{
					key.SetValue("S:IncidentServer", "127.0.0.1");
					key.SetValue("S:PortNumber", port.ToString());
					key.SetValue("S:Protocol", "http");
				}
				// The first report asks for the SAP login; the second goes straight to the dialog.
				string windows = ScanAppTests.RunApp(TestFiles.NewFolder(), ScanAppTests.FreePort(), delegate { },
					ScanToolsTests.Tools(312, "SAP Login") + "xdotool type TESTSAP; xdotool key Tab; xdotool type 00; xdotool key Tab; xdotool type 100; xdotool key Tab; " +
					"xdotool type EN; xdotool key Tab; xdotool type SCANNER; xdotool key Tab; xdotool type secret; xdotool key Return; " +
					"timeout 10 xdotool search --sync --name '^Report SAP Incident$'; sleep 1; xdotool type 'Scanner jams'; xdotool key Return; sleep 3; " +
					ScanToolsTests.Tools(312, "Report SAP Incident") + "xdotool type 'not sent'; xdotool key Escape; sleep 2; " +
					ScanToolsTests.Tools(71, "Workstation Options") + "xwininfo -root -tree > '" + answering + "'; xdotool key Escape; sleep 1");

				Assert.DoesNotContain("\"Report SAP Incident\"", windows);
				Assert.Contains("\"Workstation Options\"", File.ReadAllText(answering));
				string incident = Assert.Single(Directory.GetDirectories(incidents));
				Assert.Equal("Scanner jams", File.ReadAllText(Path.Combine(incident, "incident.txt")));
				Assert.Contains("logged on to TESTSAP", File.ReadAllText(Path.Combine(incident, "Nordaza.Scan.App.log")));
			}
			finally
			{
				Registry.LocalMachine.DeleteSubKeyTree(extension, false);
				Registry.LocalMachine.DeleteSubKeyTree(install, false);
			}
		}
	}
}

using System.Diagnostics;
using System.IO;
using Xunit;

namespace Enterprise.Tests
{
	/// <summary>
	/// ScanAdministration.exe started as the scan client starts it, each run with a registry of its
	/// own (Mono keeps the user's keys under $HOME/.mono/registry and the machine's under
	/// $MONO_REGISTRY_PATH, one folder per key with its values.xml).
	/// </summary>
	public class ScanAdministrationTests
	{
		const string ScanConfig = @"Software\NORDAZA\NORDAZA_ARCHIVE\6.0\Scan\HKLM";

		readonly string m_home = TestFiles.NewFolder();
		readonly string m_machine = TestFiles.NewFolder();

		string UserKey(string path)
		{
			return Path.Combine(m_home, ".mono", "registry", "CurrentUser", path.ToLowerInvariant().Replace('\\', '/'));
		}

		string MachineKey(string path)
		{
			return Path.Combine(m_machine, "LocalMachine", path.ToLowerInvariant().Replace('\\', '/'));
		}

		static void WriteValue(string key, string name, string value)
		{
			Directory.CreateDirectory(key);
			File.WriteAllText(Path.Combine(key, "values.xml"), "<values><value name=\"" + name + "\" type=\"string\">" + value + "</value></values>");
		}

		/// <summary>Runs the program with arguments under xvfb; script runs beside it on the display.</summary>
		int Run(string arguments, string script = "")
		{
			string exe = Path.Combine(Path.GetDirectoryName(typeof(ScanAdministrationTests).Assembly.Location), "ScanAdministration.exe");
			ProcessStartInfo info = new ProcessStartInfo("xvfb-run", "-a sh -c \"mono '" + exe + "' " + arguments + " & p=$!; " + script + " wait $p\"");
			info.UseShellExecute = false;
			info.EnvironmentVariables["HOME"] = m_home;
			info.EnvironmentVariables["MONO_REGISTRY_PATH"] = m_machine;
			info.EnvironmentVariables["TMPDIR"] = m_home;
			info.EnvironmentVariables["MONO_IOMAP"] = "all";
			using (Process process = Process.Start(info))
			{
				Assert.True(process.WaitForExit(120000));
				return process.ExitCode;
			}
		}

		[Fact]
		public void ShareCopiesTheUsersConfigurationToTheMachine()
		{
			WriteValue(UserKey(ScanConfig + @"\Profiles\Invoices"), "S:Scanner", "Fujitsu");
			WriteValue(MachineKey(ScanConfig + @"\Profiles\Old"), "S:Scanner", "Stale");

			Assert.Equal(0, Run("-SHARE"));

			Assert.Contains("Fujitsu", File.ReadAllText(Path.Combine(MachineKey(ScanConfig + @"\Profiles\Invoices"), "values.xml")));
			Assert.False(Directory.Exists(MachineKey(ScanConfig + @"\Profiles\Old")));
		}

		[Fact]
		public void RemoveShareRemovesTheMachinesSharedConfiguration()
		{
			WriteValue(UserKey(ScanConfig + @"\Profiles\Invoices"), "S:Scanner", "Fujitsu");
			WriteValue(MachineKey(ScanConfig + @"\Profiles\Invoices"), "S:Scanner", "Fujitsu");

			Assert.Equal(0, Run("-REMOVESHARE"));

			Assert.False(Directory.Exists(MachineKey(ScanConfig + @"\Profiles")));
			Assert.True(File.Exists(Path.Combine(UserKey(ScanConfig + @"\Profiles\Invoices"), "values.xml")));
		}

		[Fact]
		public void HelpStoresThePrivateHelpServer()
		{
			Assert.Equal(0, Run("-HELP -PHS https://help.example/docs"));

			// Under the typed name that the app's Help Configuration reads.
			Assert.Matches("name=\"S:PrivateHelpServer\"\\s+type=\"string\">https://help.example/docs<", File.ReadAllText(Path.Combine(MachineKey(@"SOFTWARE\NORDAZA\NORDAZA_ARCHIVE\6.0\Scan\GlobalSettings"), "values.xml")));
		}

		[Fact]
		public void ServerOpensTheServerAndPipelineConfigurationAndSavesTheArchiveServer()
		{
			// The administrator types the archive server into the machine's server box and presses
			// Enter (OK); the program returns DialogResult.OK.
			string script = "for i in $(seq 120); do w=$(xdotool search --name 'Server and Pipeline Configuration' | head -1); [ -n \\\"$w\\\" ] && break; sleep 0.5; done; sleep 1; " +
				"xdotool mousemove --window $w 200 100 click 1; sleep 0.5; xdotool type --delay 50 archive.example; sleep 0.5; xdotool key Return;";

			Assert.Equal(1, Run("-SERVER", script));

			string values = File.ReadAllText(Path.Combine(MachineKey(@"SOFTWARE\NORDAZA\NORDAZA_ARCHIVE\Profile\Default\CWin\ArchiveLink\Archive-0"), "values.xml"));
			Assert.Contains("archive.example", values);
			Assert.Contains("8080", values);
		}
	}
}

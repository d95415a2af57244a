using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Nordaza.Clients.ConfigManager;
using Xunit;

namespace Enterprise.Tests
{
	// It writes the scan configuration that the scan application's tests read and write.
	[Collection("ScanExtensionManager")]
	public class ConfigImporterTests
	{
		// The program runs as its own process from the test folder, as the README starts it.
		internal static int Run(string program, string xvfb, out string output, string outbox, params string[] args)
		{
			string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, program);
			string line = "\"" + exe + "\" " + string.Join(" ", args.Select(a => "\"" + a + "\""));
			ProcessStartInfo start = xvfb == null ? new ProcessStartInfo("mono", line) : new ProcessStartInfo(xvfb, "-a mono " + line);
			start.UseShellExecute = false;
			start.RedirectStandardOutput = true;
			start.EnvironmentVariables["MONO_IOMAP"] = "all";
			if (outbox != null) start.EnvironmentVariables["MAPI_OUTBOX"] = outbox;
			using (Process process = Process.Start(start))
			{
				output = process.StandardOutput.ReadToEnd();
				Assert.True(process.WaitForExit(120000));
				return process.ExitCode;
			}
		}

		static int Run(out string output, params string[] args)
		{
			return Run("ConfigImporter.exe", null, out output, null, args);
		}

		[Fact]
		public void ImportsTheFilesProfileIntoTheScanConfigurationAndRefusesAnUnreadableFile()
		{
			string folder = TestFiles.NewFolder();
			string file = Path.Combine(folder, "config.xml");
			File.WriteAllText(file, "<node name=\"node\"><node name=\"Profiles\"><node name=\"S2Import\">" +
				"<value name=\"Name\" type=\"string\">S2 Import</value></node></node></node>");
			string profiles = @"Software\NORDAZA\NORDAZA_ARCHIVE\6.0\Scan\HKLM\Profiles";
			string output;
			try
			{
				Assert.Equal(0, Run(out output, file, "false"));
				Assert.Contains("Import process successfully finished", output);
				Assert.Equal("S2 Import", new RegistryConfigNode(RegistryRoot.CurrentUser, profiles + @"\S2Import").GetString("Name"));
			}
			finally
			{
				Microsoft.Win32.Registry.CurrentUser.DeleteSubKeyTree(profiles + @"\S2Import", false);
			}
			File.WriteAllText(file, "x");
			Assert.Equal(7, Run(out output, file, "false"));
			Assert.Contains("cannot be read", output);
		}

		[Fact]
		public void RejectsAFileThatIsNotXml()
		{
			string file = Path.Combine(TestFiles.NewFolder(), "config.txt");
			File.WriteAllText(file, "x");
			string output;
			Assert.Equal(2, Run(out output, file, "true"));
			Assert.Contains("is not a valid configuration file", output);
		}
	}

	public class MAPIUtilTests
	{
		[Fact]
		public void MailsTheFilesOfTheFolder()
		{
			string xvfb = "xvfb-run"; // the window program needs a display
			string folder = TestFiles.NewFolder();
			string outbox = TestFiles.NewFolder();
			File.WriteAllText(Path.Combine(folder, "page1.txt"), "first page");
			File.WriteAllText(Path.Combine(folder, "page2.txt"), "second page");
			string output;
			Assert.Equal(0, ConfigImporterTests.Run("MAPIUtil.exe", xvfb, out output, outbox, folder));
			string mail = File.ReadAllText(Directory.GetFiles(outbox, "*.eml").Single());
			Assert.Contains("filename=page1.txt", mail);
			Assert.Contains("filename=page2.txt", mail);
		}
	}
}

using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

namespace Enterprise.Tests
{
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
		public void ImportWithoutTheScanProcessingServerFailsToCreateIt()
		{
			string file = Path.Combine(TestFiles.NewFolder(), "config.xml");
			File.WriteAllText(file, "<Configuration><Profile Name=\"Invoices\"/></Configuration>");
			string output;
			Assert.Equal(6, Run(out output, file, "true"));
			Assert.Contains("Starting import process ...", output);
			Assert.Contains("ERROR: importing configuration failed", output);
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

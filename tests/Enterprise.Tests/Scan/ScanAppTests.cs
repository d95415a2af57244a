using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Http;
using Microsoft.Win32;
using Nordaza.Scan.DocumentModel;
using Nordaza.Scan.Extension.SC2SAP;
using Xunit;

namespace Enterprise.Tests
{
	/// <summary>
	/// The scan application (Nordaza.Scan.App.exe) as it is started: under xvfb-run, with the
	/// storage folder and the leading application's port in the user's scan configuration.
	/// </summary>
	[Collection("ScanExtensionManager")]
	public class ScanAppTests
	{
		const string CustomSettings = @"Software\NORDAZA\NORDAZA_ARCHIVE\6.0\Scan\HKLM\CustomSettings";
		const string Sc2SapSettings = @"Software\NORDAZA\NORDAZA_ARCHIVE\6.0\Scan\HKLM\Extensions\Nordaza.Scan.Extension.SC2SAP.Extension";

		internal static int FreePort()
		{
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return port;
		}

		/// <summary>
		/// Starts the program on the storage folder; once its frame shows the page count, runs the
		/// shell commands userInput on its display, returns the window tree, runs whileRunning and
		/// ends the program.
		/// </summary>
		internal static string RunApp(string storage, int port, System.Action whileRunning, string userInput = ":", string home = null)
		{
			string exe = Path.Combine(Path.GetDirectoryName(typeof(SC2SAP).Assembly.Location), "Nordaza.Scan.App.exe");
			string done = Path.Combine(TestFiles.NewFolder(), "done");
			// the installation's keys, which the program reads at its start
			Registry.LocalMachine.CreateSubKey(@"Software\NORDAZA\NORDAZA_ARCHIVE\6.0\Scan").Dispose();
			using (RegistryKey key = Registry.CurrentUser.CreateSubKey(CustomSettings))
				key.SetValue("S:StoragePath", storage);
			using (RegistryKey key = Registry.CurrentUser.CreateSubKey(Sc2SapSettings))
				key.SetValue("Port", port);
			try
			{
				string script = "mono '" + exe + "' & p=$!; for i in $(seq 120); do xwininfo -root -tree | grep -q 'Pages: ' && break; sleep 0.5; done; " + userInput + "; " +
					"xwininfo -root -tree; echo READY; while [ ! -f '" + done + "' ]; do sleep 0.2; done; kill $p";
				ProcessStartInfo info = new ProcessStartInfo("xvfb-run", "-a -s \"-screen 0 1280x1024x24\" sh -c \"" + script + "\"");
				info.UseShellExecute = false;
				info.RedirectStandardOutput = true;
				info.EnvironmentVariables["MONO_IOMAP"] = "all";
				if (home != null)
					info.EnvironmentVariables["HOME"] = home;
				using (Process process = Process.Start(info))
				{
					string windows = string.Empty;
					string line;
					while ((line = process.StandardOutput.ReadLine()) != null && line != "READY")
						windows += line + "\n";
					try
					{
						whileRunning();
					}
					finally
					{
						File.WriteAllText(done, string.Empty);
						process.StandardOutput.ReadToEnd();
						process.WaitForExit(30000);
					}
					return windows;
				}
			}
			finally
			{
				using (RegistryKey key = Registry.CurrentUser.CreateSubKey(CustomSettings))
					key.DeleteValue("S:StoragePath", false);
				using (RegistryKey key = Registry.CurrentUser.CreateSubKey(Sc2SapSettings))
					key.DeleteValue("Port", false);
			}
		}

		[Fact]
		public void TheProgramOpensItsFrameOnTheBatchInItsStorage()
		{
			string storage = TestFiles.NewFolder();
			ScanIndexingTests.StockOfDocuments(storage, 2, 1).Dispose();

			string windows = RunApp(storage, FreePort(), delegate { });

			// The frame with the selected profile's buttons, and the batch's counts in its status bar.
			Assert.Contains("\"Enterprise Scan\"", windows);
			Assert.Contains("\"Profiles\"", windows);
			Assert.Contains("\"Documents: 2\"", windows);
			Assert.Contains("\"Pages: 3\"", windows);
		}

		[Fact]
		public void TheProgramOpensItsFrameForAUserWithoutScanSettings()
		{
			// A user who has set nothing yet: the program runs with a home of its own, whose registry
			// has no CustomSettings key, so the default storage is used.
			string windows = RunApp(TestFiles.NewFolder(), FreePort(), delegate { }, home: TestFiles.NewFolder());
			Assert.Contains("\"Enterprise Scan\"", windows);
			Assert.Contains("\"Pages: 0\"", windows);
		}
	
		[Fact]
		public void TheLeadingApplicationHasTheBatchSavedThroughTheFrame()
		{
			// A leading application reaches the running program over its port (SC2SAP): it reads the
			// batch and has the active documents saved; the frame runs the save as a manual
			// operation (SaveActiveDocCommand through the command processor) and returns to the browser.
			string storage = TestFiles.NewFolder();
			ScanIndexingTests.StockOfDocuments(storage, 2, 1).Dispose();
			int port = FreePort();
			if (ChannelServices.GetChannel("http client") == null)
				ChannelServices.RegisterChannel(new HttpClientChannel(), false);
			int pagesOfFirst = 0, pagesOfSecond = 0;
			string saved = null;

			RunApp(storage, port, delegate
			{
				SC2SAP app = (SC2SAP)Activator.GetObject(typeof(SC2SAP), "http://127.0.0.1:" + port + "/" + Params.Url);
				pagesOfFirst = app.GetNumberOfPages(0);
				pagesOfSecond = app.GetNumberOfPages(1);
				app.SaveActiveDoc(false);
				saved = app.DocPathName;
			});

			Assert.Equal(2, pagesOfFirst);
			Assert.Equal(1, pagesOfSecond);
			using (Image image = Image.FromFile(saved))
				Assert.Equal(3, image.GetFrameCount(FrameDimension.Page));
		}

		[Fact]
		public void TheLeadingApplicationHasTheBatchSavedWithTheStoredExportConfiguration()
		{
			// SaveActiveDocCfg with no config object saves with the stored export configuration.
			string storage = TestFiles.NewFolder();
			ScanIndexingTests.StockOfDocuments(storage, 2, 1).Dispose();
			int port = FreePort();
			if (ChannelServices.GetChannel("http client") == null)
				ChannelServices.RegisterChannel(new HttpClientChannel(), false);
			string saved = null;

			RunApp(storage, port, delegate
			{
				SC2SAP app = (SC2SAP)Activator.GetObject(typeof(SC2SAP), "http://127.0.0.1:" + port + "/" + Params.Url);
				app.SaveActiveDocCfg(false, null);
				saved = app.DocPathName;
			});

			using (Image image = Image.FromFile(saved))
				Assert.Equal(3, image.GetFrameCount(FrameDimension.Page));
		}
	}
}

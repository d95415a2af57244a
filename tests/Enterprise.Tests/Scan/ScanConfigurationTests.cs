using System.IO;
using System.Threading;
using System.Xml;
using Microsoft.Win32;
using Nordaza.Scan.DocumentModel;
using Nordaza.Scan.Statistics;
using Scan.Configuration;
using Xunit;

namespace Enterprise.Tests
{
	public class ScanConfigurationTests
	{
		const string CurrentConfigKey = @"Software\NORDAZA\NORDAZA_ARCHIVE\6.0\Scan\HKLM";
		const string GroupConfigKey = @"Software\NORDAZA\NORDAZA_ARCHIVE\6.0\GroupConfig";

		[Fact]
		public void ConfigurationGoesToAFileAndBackIntoTheCurrentAndTheGroupConfiguration()
		{
			string file = Path.Combine(TestFiles.NewFolder(), "config.xml");
			using (RegistryKey key = Registry.LocalMachine.CreateSubKey(CurrentConfigKey + @"\ExportedSettings"))
			{
				key.SetValue("S:Profile", "invoices");
				key.SetValue("L:Pages", "3");
			}
			Assert.True(ConfigurationManagement.ExportConfigurationToFile(file));

			// The current configuration changes; the import from the file puts it back and keeps
			// a copy under the configuration group.
			using (RegistryKey key = Registry.LocalMachine.CreateSubKey(CurrentConfigKey + @"\ExportedSettings"))
				key.SetValue("S:Profile", "letters");
			Assert.True(ConfigurationManagement.ImportConfigurationFromFile(file, "ImportGroup"));

			using (RegistryKey key = Registry.LocalMachine.OpenSubKey(CurrentConfigKey + @"\ExportedSettings"))
			{
				Assert.Equal("invoices", key.GetValue("S:Profile"));
				Assert.Equal("3", key.GetValue("L:Pages"));
			}
			using (RegistryKey key = Registry.LocalMachine.OpenSubKey(GroupConfigKey + @"\ImportGroup\HKLM\ExportedSettings"))
				Assert.Equal("invoices", key.GetValue("S:Profile"));

			// A file that holds no configuration leaves the current one as it is.
			File.WriteAllText(file, "<other/>");
			Assert.False(ConfigurationManagement.ImportConfigurationFromFile(file, null));
			using (RegistryKey key = Registry.LocalMachine.OpenSubKey(CurrentConfigKey + @"\ExportedSettings"))
				Assert.Equal("invoices", key.GetValue("S:Profile"));
		}

		[Fact]
		public void ConfigurationIsUploadedToTheServerAndDownloadedBack()
		{
			int port = 19300 + System.Diagnostics.Process.GetCurrentProcess().Id % 500;
			CaptureServer.Program.Start(port, TestFiles.NewFolder());
			string serverUri = LinkConfigurationHandler.GetUri("127.0.0.1", port.ToString());

			using (RegistryKey key = Registry.LocalMachine.CreateSubKey(CurrentConfigKey + @"\UploadedSettings"))
				key.SetValue("S:Profile", "invoices");
			Assert.True(ESProfileManagement.UpdateESProfile(serverUri, "UploadedProfile", "first", ""));
			using (RegistryKey key = Registry.LocalMachine.CreateSubKey(CurrentConfigKey + @"\UploadedSettings"))
				key.SetValue("S:Profile", "letters");

			Assert.Equal(1, ESProfileManagement.GetESProfileInfo(serverUri, "UploadedProfile").ProfileVersionNr);
			Assert.True(ConfigurationManagement.DownloadConfiguration(serverUri, "UploadedProfile", true, true));
			using (RegistryKey key = Registry.LocalMachine.OpenSubKey(CurrentConfigKey + @"\UploadedSettings"))
				Assert.Equal("invoices", key.GetValue("S:Profile"));
			Assert.Equal("UploadedProfile", OCCRegistrySettings.ProfileTempName);

			// A configuration the server does not hold is not downloaded.
			Assert.False(ConfigurationManagement.DownloadConfiguration(serverUri, "MissingProfile", false, true));
		}

		[Fact]
		public void StatisticsWritesTheSessionsScannedAndArchivedPages()
		{
			string dir = TestFiles.NewFolder();
			string storage = Path.Combine(dir, "stock");
			using (PersistentStock stock = new PersistentStock())
			{
				stock.OpenDirectory(ref storage, true);
				IStatistics statistics = new ComStatistics().CreateStatistics(stock, Path.Combine(dir, "report"));
				using (new StockWriteLock(stock))
				{
					IDocument document = stock.Stock.DocumentCreateAndAppend();
					document.PageCreateAndAppend();
					document.PageCreateAndAppend();
				}
				statistics.PageArchived(2);
				statistics.ArchivedKBytes(40);
				statistics.AutoSave = 100;

				string file = Path.Combine(dir, "report", "Statistics_ScanClient_" + System.DateTime.Now.ToString("yyyy") + ".xml");
				for (int i = 0; i < 50 && !File.Exists(file); i++)
					Thread.Sleep(100);
				Thread.Sleep(200);
				XmlDocument doc = new XmlDocument();
				doc.Load(file);
				XmlElement session = (XmlElement)doc.SelectSingleNode("/statistics/session");
				Assert.Equal("2", session["ScannedPages"].InnerText);
				Assert.Equal("2", session["ArchivedPages"].InnerText);
				Assert.Equal("40", session["ArchivedKB"].InnerText);
				((System.IDisposable)statistics).Dispose();
			}
		}

		[Fact]
		public void StatisticsSavesTheCountsWhenDisposed()
		{
			string dir = TestFiles.NewFolder();
			string storage = Path.Combine(dir, "stock");
			using (PersistentStock stock = new PersistentStock())
			{
				stock.OpenDirectory(ref storage, true);
				IStatistics statistics = new ComStatistics().CreateStatistics(stock, Path.Combine(dir, "report"));
				statistics.PageArchived(3);
				((System.IDisposable)statistics).Dispose();

				XmlDocument doc = new XmlDocument();
				doc.Load(Path.Combine(dir, "report", "Statistics_ScanClient_" + System.DateTime.Now.ToString("yyyy") + ".xml"));
				Assert.Equal("3", doc.SelectSingleNode("/statistics/session/ArchivedPages").InnerText);
			}
		}
	}
}

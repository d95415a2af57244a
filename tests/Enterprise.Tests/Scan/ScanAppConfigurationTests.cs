using System.IO;
using Nordaza.Clients.ConfigManager;
using Nordaza.Scan.App;
using Xunit;

namespace Enterprise.Tests
{
	/// <summary>
	/// The scan configuration moved by the frame's Tools menu (Export, Import Configuration) and by
	/// the processing script, without dialogs.
	/// </summary>
	public class ScanAppConfigurationTests
	{
		[Fact]
		public void ConfigurationExportedToAFileIsImportedIntoAnotherWorkstation()
		{
			MemoryConfigNode current = new MemoryConfigNode();
			current.GetSubNode("CustomSettings").SetString("StoragePath", "/data/scans");
			current.GetSubNode("ConfigurationSetting").SetBool("KeepOnTop", false);
			string file = Path.Combine(TestFiles.NewFolder(), "scan.cfg");

			ConfigurationManipulator export = new ConfigurationManipulator(new MemoryConfigNode(), current, false, null, TARGET_PLATFORM.LOCAL_MACHINE);
			export.OutputPath = file;
			Assert.True(export.ExportConfiguration());
			// An existing file is kept unless overwriting is asked for.
			Assert.False(export.ExportConfiguration());
			Assert.Contains(file, export.Message);

			MemoryConfigNode other = new MemoryConfigNode();
			other.GetSubNode("CustomSettings").SetString("Old", "x");
			ConfigurationManipulator import = new ConfigurationManipulator(new MemoryConfigNode(), other, false, null, TARGET_PLATFORM.LOCAL_MACHINE);
			import.InputPath = file;
			import.Replace = true;
			Assert.True(import.ImportConfiguration());
			Assert.Equal("/data/scans", other.GetSubNode("CustomSettings").GetString("StoragePath"));
			Assert.False(other.GetSubNode("ConfigurationSetting").GetBool("KeepOnTop"));
			Assert.Empty(System.Array.FindAll(other.GetSubNode("CustomSettings").GetValueNames(), n => n == "Old"));
		}
	}
}

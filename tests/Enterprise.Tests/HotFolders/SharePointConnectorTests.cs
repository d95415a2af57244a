using System;
using System.IO;
using System.Linq;
using DrabeTix.Data.Xml;
using DrabeTix.Runtime.HotFolders.Connectors;
using DrabeTix.SharePoint.Adapter;
using Xunit;

namespace Enterprise.Tests
{
	/// <summary>The SharePoint connector, loaded by the engine from the test folder, pulls documents from a library on this machine.</summary>
	public partial class HotFolderTests
	{
		[Fact]
		public void EngineHandsADocumentOfTheSharePointLibraryToTheRuntime()
		{
			MemoryStream scan = new MemoryStream();
			using (System.Drawing.Bitmap page = new System.Drawing.Bitmap(20, 30))
			{
				page.Save(scan, System.Drawing.Imaging.ImageFormat.Png);
			}
			string folder = TestFiles.NewFolder();
			using (SharePointSite.SharePointSite site = new SharePointSite.SharePointSite("http://127.0.0.1:" + FreePort() + "/sites/archive", folder))
			{
				site.Add("invoice-4713.png", scan.ToArray());
				SharePointConnectorConfiguration config = new SharePointConnectorConfiguration(Guid.NewGuid());
				config.SourceListInformation = new ListInformation { Format = ListFormat.DocumentLibrary, Url = site.Url, Id = site.LibraryId, Title = site.LibraryTitle };
				try
				{
					DataPool pool = RunConnector(config, "Library", "DSH*.data");
					Assert.Equal("Library", pool.RootNode.Annotations["ConnectorInstanceName"].Value);
					Assert.Equal("invoice-4713", pool.RootNode.Annotations["Name"].Value);
					Assert.Equal(scan.ToArray(), pool.RootNode.Resources.Cast<Resource>().Single().BinaryData);
					// the document is taken out of the library once the runtime has it
					Assert.Empty(site.Items);
				}
				finally
				{
					engine.RemoveInstance(config.InstanceGuid);
				}
			}
		}

		[Fact]
		public void ConnectorLogsOnWithThePasswordItsSettingsControlStored()
		{
			using (SharePointSite.SharePointSite site = new SharePointSite.SharePointSite("http://127.0.0.1:" + FreePort() + "/sites/archive", TestFiles.NewFolder()))
			{
				SharePointConnectorConfiguration config = new SharePointConnectorConfiguration(Guid.NewGuid());
				config.SourceListInformation = new ListInformation { Format = ListFormat.DocumentLibrary, Url = site.Url, Id = site.LibraryId, Title = site.LibraryTitle };
				config.CurrentUserMode = false;
				config.User = "scanner";
				// what SharePointConfigurationControl's DoEncryption stores for a typed password
				config.Password = DrabeTix.Diagnostics.Tracing.Cryptography.Encrypt("secret");
				new SharepointConnector().SetConfiguration(config);
			}
		}
	}
}

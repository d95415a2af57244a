using System;
using System.IO;
using System.Linq;
using System.Reflection;
using DalmeVia.Common;
using DrabeTix.Runtime.HotFolders;
using DrabeTix.Runtime.Link;
using DrabeTix.Runtime.Link.Connectors.SAP;
using Xunit;

namespace Enterprise.Tests
{
	[Collection("BobHotSpots")]
	public class InvoiceHotSpotTests : IClassFixture<HotSpotServiceProcess>
	{
		private readonly HotSpotServiceProcess service;

		public InvoiceHotSpotTests(HotSpotServiceProcess service)
		{
			this.service = service;
		}

		/// <summary>
		/// An invoice profile created with hot spots: its application strategy adds the SAP source
		/// (the profile's recognition sitemap on the documents of its archive document types) and
		/// the two download sources (full on Sundays, a daily delta) to the hot spot service of the
		/// info services host; deleting the profile removes all three.
		/// </summary>
		[Fact]
		public void InvoiceProfilesSapAndDownloadHotSpotsAreSourcesOfTheHotSpotServiceUntilTheProfileIsDeleted()
		{
			Assert.Equal("Hot spot service started on port 23062. Press Enter to stop.", service.StartLine);
			NormDesignerTests.EnsureDisplay();
			string projects = ProjectManagerTests.NewHome();
			try
			{
				new ServerConfig("127.0.0.1") { RepositoryLocation = Path.GetDirectoryName(projects) }.WriteToXml(Path.Combine(Path.GetDirectoryName(projects), "ServerConfig.dcf"), ServerConfig.Namespace);
				typeof(DispatchHelper).GetField("serverHome", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, "");
				DrabeTix.Diagnostics.Tracing.TrustedChannels.RegisterTcpChannel(0);
				var hotSpots = (IHotFolderConfigurationService)Activator.GetObject(typeof(IHotFolderConfigurationService), "tcp://127.0.0.1:23062/IHotFolderConfigurationService.rem");

				ProjectManager manager = ProjectManager.Instance;
				manager.DatabaseConnectionNoCheck.Server = string.Empty;
				var strategy = new DE_InvoiceApplicationStrategy();
				strategy.ArchiveDocumentTypes.Add(new ArchiveDocumentType { Name = "ZINVOICE", SapSystem = "PRD", CompanyCode = "1000" });
				strategy.ExtractionLinkConfiguration = new LinkConfiguration(new SAPLinkConfiguration { SystemName = "PRD" });
				ProjectDescriptor profile = manager.CreateProject(strategy, "Rechnungen");

				InstanceInfo[] instances = hotSpots.GetConnectorInstances();
				var sap = Assert.IsAssignableFrom<ISAPConnectorConfiguration>(instances.Single(i => i.Config.Tag == profile.Id + "_Sap").Config);
				Assert.Equal("Rechnungen", sap.InstanceName);
				Assert.Equal(profile.RecognitionSitemapFileName, sap.SiteMap);
				Assert.Equal(new[] { "ZINVOICE" }, sap.DocumentTypes);
				Assert.Equal("PRD", sap.SAPLinkConfiguration.SystemName);
				var downloads = instances.Where(i => i.Config.Tag == profile.Id + "_Download").Select(i => (ISAPDownloadConnectorConfiguration)i.Config).OrderBy(d => d.InstanceName).ToList();
				Assert.Equal(new[] { "Rechnungen", "Rechnungen (2)" }, downloads.Select(d => d.InstanceName));
				Assert.Equal(profile.DownloadSitemapFileName, downloads[0].SiteMap);
				Assert.True(downloads[0].DownloadConfiguration.IsFullDownload);
				Assert.True(downloads[0].Schedule.Sunday && !downloads[0].Schedule.Monday);
				Assert.False(downloads[1].DownloadConfiguration.IsFullDownload);
				Assert.Equal("PRD/1000", string.Join(";", downloads[1].DownloadConfiguration.SystemCompanyCodes.Select(c => c.SystemName + "/" + c.CompanyCode)));
				Assert.Equal("PRD", ((SAPLinkConfiguration)downloads[1].DownloadConfiguration.LinkConfiguration.CustomLinkConfiguration).SystemName);

				manager.Delete(profile);
				Assert.DoesNotContain(hotSpots.GetConnectorInstances(), i => i.Config.Tag == profile.Id + "_Sap" || i.Config.Tag == profile.Id + "_Download");
			}
			finally
			{
				ProjectManagerTests.ForgetHome();
			}
		}
	}
}

using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DalmeVia.Common;
using DrabeTix.Runtime.HotFolders;
using Xunit;

namespace Enterprise.Tests
{
	/// <summary>
	/// Runs alone: it uses the project manager of the process and the hot spot service's port,
	/// which the project manager's and the hot folder tests use in their own collections.
	/// </summary>
	[CollectionDefinition("BobHotSpots", DisableParallelization = true)]
	public class BobHotSpotsCollection
	{
	}

	[Collection("BobHotSpots")]
	public class BobHotSpotTests : IClassFixture<HotSpotServiceProcess>
	{
		private readonly HotSpotServiceProcess service;

		public BobHotSpotTests(HotSpotServiceProcess service)
		{
			this.service = service;
		}

		/// <summary>
		/// A Custom profile created with hot spots: its application adds its hot spot to the hot
		/// spot service of the info services host (this machine, as the server configuration
		/// names it), a source that the configurator lists, named after the profile that runs the profile's hot-spot sitemap on
		/// the folder beside it; deleting the profile removes it.
		/// </summary>
		[Fact]
		public void CustomProfilesHotSpotIsASourceOfTheHotSpotServiceUntilTheProfileIsDeleted()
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

				Type plugin = ProjectManager.Instance.Applicationplugins.Single(t => t.Name == "GenericBOBApplication");
				var application = (BCCApplication)Activator.CreateInstance(plugin, new object[] { RsoApi.LanguageKnowledge.Instance.GetLanguageByTechnicalId("WESTERN_EUROPE"), false });
				ProjectDescriptor profile = ProjectManager.Instance.CreateProject(application, "Letters");
				string tag = profile.Id + "_HotSpot";

				// the configurator's window lists it among the service's sources
				InstanceInfo hotSpot = null;
				using (var form = new HotSpotConfiguratorForm("localhost"))
				{
					form.Show();
					ListView list = form.ConfigurationControl.Controls.OfType<ListView>().Single();
					for (int i = 0; i < 300 && hotSpot == null; i++)
					{
						Application.DoEvents();
						Thread.Sleep(100);
						hotSpot = list.Items.Cast<ListViewItem>().Where(row => row.Text == "Letters").Select(row => (InstanceInfo)row.Tag).FirstOrDefault(info => info.Config.Tag == tag);
					}
					form.Close();
				}
				Assert.NotNull(hotSpot);
				Assert.Equal("Letters", hotSpot.Config.InstanceName);
				Assert.Equal(profile.InputSitemapFileName, hotSpot.Config.SiteMap);
				Assert.Equal(new Guid(BaseApplicationStrategy.GuidFeedback), hotSpot.Config.ConnectorGuid);
				Assert.Equal(Path.Combine(Path.GetDirectoryName(profile.InputSitemapFileName), "In"), ((DrabeTix.Runtime.HotFolders.Connectors.FileSystemConnectorConfiguration)hotSpot.Config).Folder);

				ProjectManager.Instance.Delete(profile);
				Assert.DoesNotContain(hotSpots.GetConnectorInstances(), i => i.Config.Tag == tag);
			}
			finally
			{
				ProjectManagerTests.ForgetHome();
			}
		}
	}
}

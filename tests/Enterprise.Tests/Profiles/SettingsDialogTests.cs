using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Bob;
using DalmeVia.Common;
using Xunit;

namespace Enterprise.Tests
{
	[Collection("BobHotSpots")]
	public class SettingsDialogTests : IClassFixture<HotSpotServiceProcess>
	{
		public SettingsDialogTests(HotSpotServiceProcess service)
		{
		}

		/// <summary>
		/// A Custom profile's document opens its settings dialog as the validation client's
		/// application settings do (the current profile's first channel); the user changes the
		/// description and shows all pages after a stop, OK saves, and the profile read back holds both.
		/// </summary>
		[Fact]
		public void DocumentSettingsDialogOpensFromTheProfileAndSavesAChangedSetting()
		{
			NormDesignerTests.EnsureDisplay();
			string projects = ProjectManagerTests.NewHome();
			try
			{
				// after OK the dialog saves the profile's hot spot again on the hot spot service of the info services host
				new ServerConfig("127.0.0.1") { RepositoryLocation = Path.GetDirectoryName(projects) }.WriteToXml(Path.Combine(Path.GetDirectoryName(projects), "ServerConfig.dcf"), ServerConfig.Namespace);
				typeof(DispatchHelper).GetField("serverHome", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, "");
				DrabeTix.Diagnostics.Tracing.TrustedChannels.RegisterTcpChannel(0);
				Type plugin = ProjectManager.Instance.Applicationplugins.Single(t => t.Name == "GenericBOBApplication");
				var application = (GenericBOBApplication)Activator.CreateInstance(plugin, new object[] { RsoApi.LanguageKnowledge.Instance.GetLanguageByTechnicalId("WESTERN_EUROPE"), false });
				application.BobFunctions = new BobFunction[] { new BarcodeFunction("DocumentCode", new BarcodeParams()) };
				var normalisation = new System.Xml.XmlDocument();
				normalisation.LoadXml("<components />");
				application.BobApplication.InitNormFieldManager(normalisation);
				application.Configure();
				ProjectDescriptor profile = ProjectManager.Instance.CreateProject(application, "Custom documents", false);
				string id = profile.Id;
				// the profile's recognition sitemap (its Bob application in the Bob transformer), which the dialog reads for user methods
				string sitemap = profile.RecognitionSitemapFileName;
				Directory.CreateDirectory(Path.GetDirectoryName(sitemap));
				File.WriteAllText(sitemap,
					"<sitemap version='3.0'><components><component name='Bob' src='Bob.BobTransformer' assembly='Bob.dll' /></components><pipelines>" +
					"<pipeline name='Recognition' src='DrabeTix.Runtime.Processor.Pipeline' assembly='DrabeTix.Runtime.dll'>" +
					"<component type='Bob'><configure /></component></pipeline></pipelines></sitemap>");
				ProjectManager.Instance.SetCurrentProject(profile);
				Assert.False(application.ShowImagesAfterStop);

				string seen = null;
				// the user, on a thread of its own: waits for the shown dialog, changes two settings and presses OK
				var user = new System.Threading.Thread(() =>
				{
					for (int i = 0; i < 600; i++)
					{
						System.Threading.Thread.Sleep(200);
						Form dialog;
						try { dialog = Application.OpenForms.OfType<SettingsDialog>().FirstOrDefault(f => f.Visible && f.IsHandleCreated); }
						catch (InvalidOperationException) { continue; }
						if (dialog == null)
							continue;
						dialog.Invoke((Action)(() =>
						{
							seen = ((Label)Field(dialog, "lblAppTypeName")).Text;
							((TextBox)Field(dialog, "txtDescription")).Text = "Letters of the north office";
							((CheckBox)Field(dialog, "cbShowAllPages")).Checked = true;
							((Button)Field(dialog, "btnOk")).PerformClick();
						}));
						return;
					}
				}) { IsBackground = true };
				user.Start();
				OutputChannel channel = profile.Project.OutputChannels[0];
				DialogResult result = channel.Strategy.OpenPropertiesDialog(channel);
				Assert.Equal(DialogResult.OK, result);
				Assert.False(string.IsNullOrEmpty(seen));
				profile.Project.Save(true);

				ProjectManager.Instance.Close();
				ProjectDescriptor read = ProjectManager.Instance.GetProjectDescriptor(id);
				Assert.Equal("Letters of the north office", read.Description);
				Assert.True(((GenericBOBApplication)read.Project.ApplicationStrategy).ShowImagesAfterStop);
			}
			finally
			{
				ProjectManagerTests.ForgetHome();
			}
		}

		static object Field(Form dialog, string name)
		{
			return typeof(SettingsDialog).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(dialog);
		}
	}
}

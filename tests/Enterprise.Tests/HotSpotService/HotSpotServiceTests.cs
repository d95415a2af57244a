using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using DrabeTix.Data.Xml;
using DrabeTix.Runtime.HotFolders;
using Xunit;

namespace Enterprise.Tests
{
	/// <summary>The hot spot service program, started as a console program ("/x") for the tests of its class.</summary>
	public class HotSpotServiceProcess : IDisposable
	{
		public readonly Process Service;
		public readonly string StartLine;

		public HotSpotServiceProcess()
		{
			var start = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DrabeTixHotSpotService.exe") + "\" /x") { UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true };
			start.EnvironmentVariables["MONO_IOMAP"] = "all";
			Service = Process.Start(start);
			StartLine = Service.StandardOutput.ReadLine();
			// The process's one TCP channel, as the hot folder engine registers it; the configurator's
			// proxy would otherwise leave a client-only channel under its name.
			DrabeTix.Diagnostics.Tracing.TrustedChannels.RegisterTcpChannel(0);
		}

		public void Dispose()
		{
			Service.StandardInput.WriteLine();
			Service.WaitForExit(30000);
			Service.Dispose();
		}
	}

	/// <summary>The configurator program's window on the hot spot service of this machine (the hot folder tests keep their engine off its port).</summary>
	[Collection("HotFolders")]
	public class HotSpotServiceTests : IClassFixture<HotSpotServiceProcess>
	{
		private readonly HotSpotServiceProcess service;
		private readonly List<string> errors = new List<string>();
		private int closedBoxes;

		public HotSpotServiceTests(HotSpotServiceProcess service)
		{
			this.service = service;
		}

		[Fact]
		public void ConfiguratorAddsAndStartsASourceOnTheServiceWhoseDataPoolsRunThroughTheSitemapIntoDone()
		{
			Assert.Equal("Hot spot service started on port 23062. Press Enter to stop.", service.StartLine);
			string folder = TestFiles.NewFolder();
			string sitemap = Path.Combine(folder, "export.sitemap");
			File.WriteAllText(sitemap,
				"<sitemap><components><component name='Export' src='DrabeTix.Modules.FileWriter.FileWriterTransformer' assembly='DrabeTix.Modules.FileWriter.dll'>" +
				"<settings><FileWriterSettings><CommonSettings><OutputPath>" + Path.Combine(folder, "out") + "</OutputPath></CommonSettings>" +
				"<DataSettings><Enabled>true</Enabled><FileSpecification>&lt;NAME&gt;_&lt;NUMBER&gt;</FileSpecification><Format>OneFilePerDoc</Format></DataSettings>" +
				"</FileWriterSettings></settings></component></components><pipelines>" +
				"<pipeline name='Export' src='DrabeTix.Runtime.Processor.Pipeline' assembly='DrabeTix.Runtime.dll'><component type='Export'><configure /></component></pipeline>" +
				"</pipelines></sitemap>");
			string input = Path.Combine(folder, "In");
			Directory.CreateDirectory(input);
			using (HotSpotConfiguratorForm form = ShowConfigurator())
			{
				ListViewItem row = AddSource(form, "Orders", sitemap, input);
				try
				{
					row.Selected = true;
					Button(form, "tsbStart").PerformClick();
					// two data pools, each in its folder with the signal file
					foreach (string name in new[] { "order-1", "order-2" })
					{
						DataPool pool = new DataPool();
						Document invoice = new Document(pool, "Invoice");
						invoice.Fields.Add(new Field(pool, "Total", name == "order-1" ? "12.50" : "22.50"));
						pool.RootNode.Documents.Add(invoice);
						Directory.CreateDirectory(Path.Combine(input, name));
						pool.Save(Path.Combine(input, name, name + ".data"));
						File.WriteAllText(Path.Combine(input, name, "ready"), "");
					}
					Button(form, "tsbRunNow").PerformClick();

					string done = Path.Combine(HotSpotServiceConfiguration.DefaultWorkingFolder, Instance(row).InstanceGuid, Engine.FOLDERNAME_DONE);
					string[] results = new string[0];
					for (int i = 0; i < 120 && results.Length < 2; i++)
					{
						Thread.Sleep(500);
						results = Directory.Exists(done) ? Directory.GetFiles(done, "DSH*.data") : results;
					}
					Assert.Equal(2, results.Length);
					foreach (string result in results)
					{
						DataPool pool = new DataPool();
						pool.Load(result);
						string name = pool.RootNode.Annotations["Name"].Value;
						Assert.Equal("Orders", pool.RootNode.Annotations["ConnectorInstanceName"].Value);
						Assert.Equal(sitemap, pool.RootNode.Annotations["Sitemap"].Value);
						// the file writer of the sitemap's pipeline wrote the document
						DataPool written = new DataPool();
						written.Load(Path.Combine(folder, "out", name + "_0000.xml"));
						Assert.Equal(name == "order-1" ? "12.50" : "22.50", written.RootNode.Documents["Invoice"].Fields["Total"].Value);
					}
					Assert.Empty(errors);
				}
				finally
				{
					RemoveSource(form, row);
					form.Close();
				}
			}
		}

		[Fact]
		public void ConfiguratorShowsWhyTheServiceRefusesToStartASourceWhoseSitemapIsMissing()
		{
			string folder = TestFiles.NewFolder();
			using (HotSpotConfiguratorForm form = ShowConfigurator())
			{
				ListViewItem row = AddSource(form, "Scans", Path.Combine(folder, "missing.sitemap"), folder);
				try
				{
					row.Selected = true;
					Button(form, "tsbStart").PerformClick();

					Assert.Equal(new[] { "The selected sitemap does not exist." }, errors);
					Assert.Equal(1, closedBoxes);
					Assert.False(Remote(form).GetConnectorInstances().Single(info => info.InstanceGuid == Instance(row).InstanceGuid).Config.Enabled);
				}
				finally
				{
					RemoveSource(form, row);
					form.Close();
				}
			}
		}

		/// <summary>
		/// The configurator on this machine, once it lists the connector types of the service; the errors it shows are
		/// recorded and each message box over it is closed.
		/// </summary>
		private HotSpotConfiguratorForm ShowConfigurator()
		{
			NormDesignerTests.EnsureDisplay();
			HotSpotConfiguratorForm form = new HotSpotConfiguratorForm("localhost");
			EventHandler<ErrorHandler.ErrorEventArgs> recordError = (sender, e) => errors.Add(e.Error.Message);
			ErrorHandler.Error += recordError;
			System.Windows.Forms.Timer guard = new System.Windows.Forms.Timer { Interval = 200 };
			guard.Tick += delegate
			{
				foreach (Form box in OpenForms(f => f != form && f.Text == form.Text))
				{
					closedBoxes++;
					box.Close();
				}
			};
			form.FormClosed += delegate
			{
				ErrorHandler.Error -= recordError;
				guard.Dispose();
			};
			guard.Start();
			form.Show();
			for (int i = 0; i < 300 && NewMenu(form).DropDownItems.Count == 0; i++)
			{
				Application.DoEvents();
				Thread.Sleep(100);
			}
			Assert.True(form.ConfigurationControl.IsServerConnected, Convert.ToString(form.ConfigurationControl.LastException));
			return form;
		}

		/// <summary>New, File System: fills the source dialog (one data pool a folder that holds the signal file "ready") and waits for its row.</summary>
		private static ListViewItem AddSource(HotSpotConfiguratorForm form, string name, string sitemap, string input)
		{
			WhileModal(() => NewMenu(form).DropDownItems.Cast<ToolStripItem>().Single(item => item.Text == "File System").PerformClick(), dialog => dialog is ConfigurationForm, dialog =>
			{
				TextBox[] boxes = dialog.Controls.OfType<TextBox>().ToArray();
				boxes[0].Text = name;
				boxes[1].Text = sitemap;
				dialog.Controls.Find("textBoxFolder", true)[0].Text = input;
				dialog.Controls.Find("textBoxInputFileFilter", true)[0].Text = "*.data";
				((CheckBox)dialog.Controls.Find("checkBoxIncludeSubFolder", true)[0]).Checked = true;
				((CheckBox)dialog.Controls.Find("checkBoxOneJobForAllFilesInFolder", true)[0]).Checked = true;
				dialog.Controls.Find("textBoxSignalFileName", true)[0].Text = "ready";
				((Button)dialog.AcceptButton).PerformClick();
			});
			ListView list = form.ConfigurationControl.Controls.OfType<ListView>().Single();
			ListViewItem row = null;
			for (int i = 0; i < 300 && row == null; i++)
			{
				Application.DoEvents();
				Thread.Sleep(100);
				row = list.Items.Cast<ListViewItem>().FirstOrDefault(item => item.Text == name);
			}
			Assert.NotNull(row);
			return row;
		}

		/// <summary>Does what opens a modal window and hands that window, once shown, to the handler; a failing handler closes it.</summary>
		private static void WhileModal(Action open, Func<Form, bool> isModal, Action<Form> handle)
		{
			Exception failure = null;
			Form modal = null;
			using (System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 200 })
			{
				timer.Tick += delegate
				{
					if (modal != null || (modal = OpenForms(isModal).FirstOrDefault()) == null)
						return;
					try
					{
						handle(modal);
					}
					catch (Exception ex)
					{
						failure = ex;
						modal.Close();
					}
				};
				timer.Start();
				open();
			}
			Assert.Null(failure);
			Assert.NotNull(modal);
		}

		/// <summary>The shown windows of the test process that the condition takes (other tests' windows come and go meanwhile).</summary>
		private static Form[] OpenForms(Func<Form, bool> condition)
		{
			try
			{
				return Application.OpenForms.Cast<Form>().Where(f => f.Visible && condition(f)).ToArray();
			}
			catch (InvalidOperationException)
			{
				return new Form[0];
			}
		}

		private static ToolStripSplitButton NewMenu(HotSpotConfiguratorForm form)
		{
			return (ToolStripSplitButton)Button(form, "tsbNew");
		}

		private static ToolStripItem Button(HotSpotConfiguratorForm form, string name)
		{
			return form.ConfigurationControl.Controls.OfType<ToolStrip>().First(strip => !(strip is StatusStrip)).Items[name];
		}

		private static InstanceInfo Instance(ListViewItem row)
		{
			return (InstanceInfo)row.Tag;
		}

		private static IHotFolderConfigurationService Remote(HotSpotConfiguratorForm form)
		{
			return (IHotFolderConfigurationService)Activator.GetObject(typeof(IHotFolderConfigurationService), form.ConfigurationControl.URL);
		}

		private static void RemoveSource(HotSpotConfiguratorForm form, ListViewItem row)
		{
			Remote(form).RemoveInstance(Instance(row).InstanceGuid);
		}
	}
}

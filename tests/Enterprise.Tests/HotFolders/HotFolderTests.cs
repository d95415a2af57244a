using System;
using System.IO;
using System.Linq;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using DrabeTix.Data.Xml;
using DrabeTix.Runtime;
using DrabeTix.Runtime.HotFolders;
using DrabeTix.Runtime.HotFolders.Connectors;
using DrabeTix.Runtime.Processor;
using DrabeTix.Runtime.Sitemap;
using Xunit;

namespace Enterprise.Tests
{
	/// <summary>
	/// The hot folder engine of the test process (one per machine), started once for the hot folder tests; its
	/// configuration service stands on a port of its own, so the service program's tests have the engine's port.
	/// </summary>
	public class HotFolderEngine : IDisposable
	{
		public readonly Engine Engine;

		public HotFolderEngine()
		{
			DrabeTix.Diagnostics.Tracing.TrustedChannels.RegisterTcpChannel(0);
			Engine = Engine.Instance;
			Engine.Start();
		}

		public void Dispose()
		{
			Engine.Stop();
		}
	}

	[Collection("HotFolders")]
	public partial class HotFolderTests : IClassFixture<HotFolderEngine>
	{
		private readonly Engine engine;

		public HotFolderTests(HotFolderEngine fixture)
		{
			engine = fixture.Engine;
		}

		[Fact]
		public void EngineHandsAFileDroppedIntoTheHotFolderToTheRuntime()
		{
			FileSystemConnectorConfiguration config = NewHotFolder();
			try
			{
				File.WriteAllText(Path.Combine(config.Folder, "invoice-4711.txt"), "INVOICE 4711");
				engine.RunNow(config.InstanceGuid);

				string[] results = WaitForFiles(config, Engine.FOLDERNAME_DONE, "DSH*_invoice-4711_txt.data");
				Assert.Single(results);
				DataPool pool = new DataPool();
				pool.Load(results[0]);
				Assert.Equal("Stamp", pool.RootNode.Annotations["Pipeline"].Value);
				Assert.Equal(config.SiteMap, pool.RootNode.Annotations["Sitemap"].Value);
				Assert.Equal("Invoices", pool.RootNode.Annotations["ConnectorInstanceName"].Value);
				Assert.Single(pool.RootNode.Sources);
				Assert.False(File.Exists(Path.Combine(config.Folder, "invoice-4711.txt")));
			}
			finally
			{
				engine.RemoveInstance(config.InstanceGuid);
			}
		}

		[Fact]
		public void DocumentThatFailsInThePipelineIsKeptAsErrorDocumentAndRunsAgainOnRestart()
		{
			FileSystemConnectorConfiguration config = NewHotFolder();
			try
			{
				File.WriteAllText(Path.Combine(config.Folder, "broken.txt"), "?");
				engine.RunNow(config.InstanceGuid);

				Assert.Single(WaitForFiles(config, Engine.FOLDERNAME_ERROR, "*.error"));
				ErrorDocument error = Assert.Single(engine.GetErrorDocuments(config.InstanceGuid));
				Assert.Contains("broken", error.ErrorText);
				Assert.EndsWith("_broken_txt.data", error.FileName);

				// the restarted document goes back to the runtime and fails anew
				engine.Restart(config.InstanceGuid, error.FileName);
				Assert.Single(WaitForFiles(config, Engine.FOLDERNAME_ERROR, "*.error"));
				Assert.NotEqual(error.DateTime, Assert.Single(engine.GetErrorDocuments(config.InstanceGuid)).DateTime);
				Assert.Throws<HotFolderException>(() => engine.Restart(config.InstanceGuid, Path.Combine("..", "Done", error.FileName)));
			}
			finally
			{
				engine.RemoveInstance(config.InstanceGuid);
			}
		}

		[Fact]
		public void EngineWritesTheStatisticsOfAHotFolderDocumentToTheStatisticServer()
		{
			// the engine's StatisticServerUrl setting, as Engine.Start hands it to the runner
			System.Reflection.FieldInfo url = typeof(Engine).Assembly.GetType("DrabeTix.Runtime.HotFolders.DspRunner").GetField("StatisticServerUrl");
			url.SetValue(null, StatisticServer.Url);
			FileSystemConnectorConfiguration config = NewHotFolder();
			try
			{
				File.WriteAllText(Path.Combine(config.Folder, "order-12.txt"), "ORDER 12");
				engine.RunNow(config.InstanceGuid);
				Assert.Single(WaitForFiles(config, Engine.FOLDERNAME_DONE, "*_order-12_txt.data"));

				var inRow = Assert.Single(StatisticServer.Rows(0, "TB_HotFolder_In"), row => row["SiteMap"] == config.SiteMap);
				Assert.EndsWith("order-12_txt", inRow["DocumentName"]);
				Assert.Equal("Invoices", inRow["ConnectorName"]);
				// the out row follows the document into Done
				for (int i = 0; i < 50 && !File.Exists(Path.Combine(StatisticServer.Folder, "0", "TB_HotFolder.txt")); i++)
					Thread.Sleep(100);
				var outRow = Assert.Single(StatisticServer.Rows(0, "TB_HotFolder"), row => row["SiteMap"] == config.SiteMap);
				Assert.Equal("", outRow["ErrorText"]);
				Assert.Equal("order-12", outRow["Details"]);
				Assert.StartsWith("DocumentName:String(4000)", File.ReadAllLines(Path.Combine(StatisticServer.Folder, "0", "TB_HotFolder_In.txt"))[0]);
			}
			finally
			{
				url.SetValue(null, null);
				engine.RemoveInstance(config.InstanceGuid);
			}
		}

		[Fact]
		public void SettingsWindowListsTheEnginesHotFoldersThroughItsConfigurationService()
		{
			NormDesignerTests.EnsureDisplay();
			FileSystemConnectorConfiguration config = NewHotFolder();
			try
			{
				using (Form form = new Form())
				{
					ConfigurationControl control = new ConfigurationControl();
					control.Dock = DockStyle.Fill;
					form.Controls.Add(control);
					// the service stands on the process's one TCP channel: the engine's base port, unless
					// another part of the test process opened that channel first
					TcpChannel channel = (TcpChannel)ChannelServices.GetChannel("tcp");
					int port = new Uri(((ChannelDataStore)channel.ChannelData).ChannelUris[0]).Port;
					control.URL = "tcp://localhost:" + port + "/IHotFolderConfigurationService.rem";
					form.Show();
					ListView list = control.Controls.OfType<ListView>().Single();
					ListViewItem row = null;
					for (int i = 0; i < 100 && row == null; i++)
					{
						Application.DoEvents();
						Thread.Sleep(100);
						row = list.Items.Cast<ListViewItem>().FirstOrDefault(item => ((InstanceInfo)item.Tag).InstanceGuid == config.InstanceGuid.ToString());
					}
					Assert.True(control.IsServerConnected, Convert.ToString(control.LastException));
					Assert.NotNull(row);
					Assert.Equal("Invoices", row.Text);
					Assert.Equal("Idle", row.SubItems[3].Text);
					ToolStripSplitButton newButton = control.Controls.OfType<ToolStrip>().First(strip => !(strip is StatusStrip)).Items.OfType<ToolStripSplitButton>().Single();
					Assert.Contains("File System", newButton.DropDownItems.Cast<ToolStripItem>().Select(item => item.Text));
				}
			}
			finally
			{
				engine.RemoveInstance(config.InstanceGuid);
			}
		}

		// The cleaner passes once a minute over the instances; a pass that fails, here on a file
		// where the done folder belongs, does not stop the later passes.
		[Fact]
		public void DoneFolderIsCleanedAgainAfterACleanUpFailed()
		{
			FileSystemConnectorConfiguration config = NewHotFolder();
			string done = Path.Combine(engine.ConnectorBaseFolder, config.InstanceGuid.ToString(), Engine.FOLDERNAME_DONE);
			try
			{
				if (Directory.Exists(done))
				{
					Directory.Delete(done, true);
				}
				File.WriteAllText(done, "");
				Thread.Sleep(65000);
				File.Delete(done);
				Directory.CreateDirectory(done);
				for (int i = 0; i < 1001; i++)
				{
					File.WriteAllText(Path.Combine(done, string.Format("DSH{0:D6}.data", i)), "");
				}
				string[] files = Directory.GetFiles(done);
				for (int i = 0; i < 260 && files.Length > 10; i++)
				{
					Thread.Sleep(500);
					files = Directory.GetFiles(done);
				}
				Assert.Equal(10, files.Length);
			}
			finally
			{
				engine.RemoveInstance(config.InstanceGuid);
			}
		}

		/// <summary>A file system connector instance on a fresh input folder, with a sitemap whose one pipeline stamps every document.</summary>
		private FileSystemConnectorConfiguration NewHotFolder()
		{
			string folder = TestFiles.NewFolder();
			string sitemap = Path.Combine(folder, "hotfolder.sitemap");
			File.WriteAllText(sitemap,
				"<sitemap><components>" +
				"  <component name='Any' src='Enterprise.Tests.AnyDocumentMatcher' assembly='Enterprise.Tests.dll' />" +
				"  <component name='Stamp' src='Enterprise.Tests.AnnotationStamp' assembly='Enterprise.Tests.dll' />" +
				"</components><pipelines>" +
				"  <pipeline name='Inbox' src='DrabeTix.Runtime.Processor.Pipeline' assembly='DrabeTix.Runtime.dll'>" +
				"    <component type='Any'><configure /></component>" +
				"    <component type='Stamp'><configure /></component>" +
				"  </pipeline>" +
				"</pipelines></sitemap>");
			FileSystemConnectorConfiguration config = new FileSystemConnectorConfiguration(Guid.NewGuid());
			config.InstanceName = "Invoices";
			config.Folder = Path.Combine(folder, "In");
			Directory.CreateDirectory(config.Folder);
			config.SiteMap = sitemap;
			config.Enabled = true;
			engine.Save(config);
			return config;
		}

		private string[] WaitForFiles(FileSystemConnectorConfiguration config, string folderName, string pattern)
		{
			string folder = Path.Combine(engine.ConnectorBaseFolder, config.InstanceGuid.ToString(), folderName);
			string[] files = new string[0];
			for (int i = 0; i < 120 && files.Length == 0; i++)
			{
				Thread.Sleep(500);
				files = Directory.Exists(folder) ? Directory.GetFiles(folder, pattern) : files;
			}
			return files;
		}
	}

	/// <summary>A matcher module that takes every document that is not in error.</summary>
	public class AnyDocumentMatcher : IMatcher
	{
		public string Name { get; set; }

		public void setProcessor(Processor processor)
		{
		}

		public bool match(XmlDocument data, XmlNodeList config)
		{
			return data.DocumentElement.GetAttribute("state") != "Error";
		}
	}

	/// <summary>A transformer module: marks the data pool with its name as the "Pipeline" annotation; fails on a document named "broken".</summary>
	public class AnnotationStamp : BaseTransformer
	{
		public override XmlDocument transform(XmlDocument data, IParameters parameters)
		{
			DataPool pool = new DataPool(data);
			if (pool.RootNode.Annotations["Name"].Value == "broken")
			{
				throw new InvalidOperationException("The document 'broken' cannot be stamped.");
			}
			pool.RootNode.Annotations.Add(new Annotation(pool, "Pipeline", Name));
			return data;
		}
	}
}

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using DrabeTix.Cluster;
using DrabeTix.Collections;
using DrabeTix.Data.Xml;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Runtime;
using Xunit;

namespace Enterprise.Tests
{
	/// <summary>
	/// The Load Manager program on its default port with two cluster nodes of the runtime's
	/// processor module in its configuration; its agent starts their worker beside it.
	/// </summary>
	public class LoadManagerProcess : IDisposable
	{
		public readonly IApplication LoadManager;
		public readonly string StartLine;
		private readonly Process process;

		public LoadManagerProcess()
		{
			NormDesignerTests.EnsureDisplay();
			string config = Path.Combine(TestFiles.NewFolder(), "DrabeTixLoadManager.config");
			File.WriteAllText(config,
				"<configuration><drabetixLoadManager><clusterNodes>" +
				"<ClusterNodeSettings Assembly='DrabeTix.Runtime.dll' ServiceType='DrabeTix.Runtime.RuntimeProcessorModule' Instance='1' />" +
				"<ClusterNodeSettings Assembly='DrabeTix.Runtime.dll' ServiceType='DrabeTix.Runtime.RuntimeProcessorModule' Instance='2' />" +
				"</clusterNodes><operationTypes /></drabetixLoadManager></configuration>");
			var start = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DrabeTixLoadManager.exe") + "\" \"-config:" + config + "\"") { UseShellExecute = false, RedirectStandardOutput = true };
			start.EnvironmentVariables["MONO_IOMAP"] = "all";
			process = Process.Start(start);
			StartLine = process.StandardOutput.ReadLine();
			TrustedChannels.RegisterTcpChannel(0);
			LoadManager = (IApplication)Activator.GetObject(typeof(IApplication), new SystemConfiguration().MasterLoadManagerURL);
		}

		/// <summary>The monitor's view of the Load Manager: its nodes, operations and history.</summary>
		public ClusterProperties Monitor()
		{
			ClusterProperties monitor = new ClusterProperties(LoadManager);
			monitor.Refresh(false, true);
			return monitor;
		}

		public void Dispose()
		{
			// Closes the nodes, whose workers end, and then the program (which has ended by itself
			// if its port was taken).
			if (!process.HasExited)
				LoadManager.Shutdown();
			if (!process.WaitForExit(60000))
				process.Kill();
			process.Dispose();
		}
	}

	[CollectionDefinition("LoadManager")]
	public class LoadManagerCollection : ICollectionFixture<LoadManagerProcess>
	{
	}

	[Collection("LoadManager")]
	public class ClusterTests
	{
		private readonly LoadManagerProcess loadManager;

		public ClusterTests(LoadManagerProcess loadManager)
		{
			this.loadManager = loadManager;
		}

		/// <summary>A sitemap in the folder that writes each document's data to folder/out, one file a document named after its type.</summary>
		internal static string ExportSitemap(string folder)
		{
			string sitemap = Path.Combine(folder, "export.sitemap");
			File.WriteAllText(sitemap,
				"<sitemap><components><component name='Export' src='DrabeTix.Modules.FileWriter.FileWriterTransformer' assembly='DrabeTix.Modules.FileWriter.dll'>" +
				"<settings><FileWriterSettings><CommonSettings><OutputPath>" + Path.Combine(folder, "out") + "</OutputPath></CommonSettings>" +
				"<DataSettings><Enabled>true</Enabled><FileSpecification>&lt;DOCUMENTTYPE&gt;_&lt;NUMBER&gt;</FileSpecification><Format>OneFilePerDoc</Format></DataSettings>" +
				"</FileWriterSettings></settings></component></components><pipelines>" +
				"<pipeline name='Export' src='DrabeTix.Runtime.Processor.Pipeline' assembly='DrabeTix.Runtime.dll'><component type='Export'><configure /></component></pipeline>" +
				"</pipelines></sitemap>");
			return sitemap;
		}

		/// <summary>
		/// A client queues the sitemap's operation on two documents through the runtime's cluster
		/// strategy; the Load Manager's nodes run them and the monitor counts them as succeeded.
		/// </summary>
		[Fact]
		public void LoadManagersNodesProcessTheSitemapOperationsAClientQueues()
		{
			Assert.StartsWith("Load Manager \"Standard\" running at tcp://", loadManager.StartLine);
			long before = loadManager.Monitor().ClusterNodes.List.Sum(n => (long)n.SucceededOperations);
			string folder = TestFiles.NewFolder();
			string sitemap = ExportSitemap(folder);
			ServerClusterStrategy server = new ServerClusterStrategy(new SystemConfiguration(StartUpMode.Remote));
			var results = new List<string>();
			foreach (string name in new[] { "Invoice", "Order" })
			{
				DataPool pool = new DataPool();
				Document document = new Document(pool, name);
				document.Fields.Add(new Field(pool, "Total", name == "Invoice" ? "12.50" : "22.50"));
				pool.RootNode.Documents.Add(document);
				XmlDocument result = server.Run(sitemap, pool.XmlDocument);
				results.Add(new DataPool(result).RootNode.Documents[0].Fields["Total"].Value);
			}
			server.Shutdown();

			Assert.Equal(new[] { "12.50", "22.50" }, results);
			Assert.Equal(new[] { "Invoice_0000.xml", "Order_0000.xml" }, Directory.GetFiles(Path.Combine(folder, "out")).Select(Path.GetFileName).OrderBy(f => f));
			ClusterProperties monitor = loadManager.Monitor();
			Assert.Equal(2, monitor.ClusterNodes.List.Count);
			Assert.Equal(before + 2, monitor.ClusterNodes.List.Sum(n => (long)n.SucceededOperations));
			Assert.DoesNotContain(monitor.History.List, m => m.TraceType == TraceType.Error);
		}

		/// <summary>
		/// Suspending a sitemap's operation type while an operation of it is working waits until
		/// that operation has finished and returns; the operation is held on its stylesheet, a pipe
		/// the test writes only after the suspend call.
		/// </summary>
		[Fact]
		public void SuspendReturnsOnceTheWorkingOperationOfItsTypeHasFinished()
		{
			string folder = TestFiles.NewFolder();
			string sitemap = ExportSitemap(folder);
			string xsl = Path.Combine(folder, "copy.xsl");
			Process.Start("mkfifo", "\"" + xsl + "\"").WaitForExit();
			File.WriteAllText(sitemap, File.ReadAllText(sitemap).Replace("<Format>",
				"<ApplyXslTransformation>true</ApplyXslTransformation><XslTransformationFile>" + xsl + "</XslTransformationFile><Format>"));
			DataPool pool = new DataPool();
			pool.RootNode.Documents.Add(new Document(pool, "Invoice"));
			ServerClusterStrategy server = new ServerClusterStrategy(new SystemConfiguration(StartUpMode.Remote));
			Task<XmlDocument> run = Task.Run(() => server.Run(sitemap, pool.XmlDocument));
			Task suspend;
			// Opens once the node reads the stylesheet.
			using (StreamWriter writer = new StreamWriter(xsl))
			{
				Thread.Sleep(1000);
				suspend = Task.Run(() => loadManager.LoadManager.Suspend(new[] { "Sitemap_export" }));
				Thread.Sleep(1000);
				writer.Write("<xsl:stylesheet version='1.0' xmlns:xsl='http://www.w3.org/1999/XSL/Transform'><xsl:template match='/'><xsl:copy-of select='.' /></xsl:template></xsl:stylesheet>");
			}

			Assert.True(suspend.Wait(30000));
			loadManager.LoadManager.Resume(new[] { "Sitemap_export" });
			Assert.True(run.Wait(30000));
			Assert.True(File.Exists(Path.Combine(folder, "out", "Invoice_0000.xml")));
			server.Shutdown();
		}

		/// <summary>
		/// The installer's custom action lowers the running Load Manager's reset cycle and keeps
		/// its configured cluster nodes.
		/// </summary>
		[Fact]
		public void InstallerActionLowersTheResetCycleAndKeepsTheClusterNodes()
		{
			new LoadManagerConfig.LoadManagerConfig().ChangeLoadManagerConfig(null, AppDomain.CurrentDomain.BaseDirectory);

			Assert.Equal(100, (int)loadManager.LoadManager.ClusterNodeSettings.Settings["resetCycle"]);
			ClusterProperties monitor = loadManager.Monitor();
			Assert.Equal(2, monitor.ClusterNodes.List.Count);
			Assert.DoesNotContain(monitor.ClusterNodes.List, n => n.State == ClusterNodeState.Closing || n.State == ClusterNodeState.End);
		}

		private static TraceMessage Message(string text)
		{
			return new TraceMessage(TraceType.Warning, DateTime.Now, "DrabeTix.Cluster.Operation", text, null);
		}

		[Fact]
		public void MonitorMirrorsTheLoadManagersHistoryThroughItsChanges()
		{
			// The load manager's history as the service keeps it, and the monitor's copy of it.
			LogMessageCollection history = new LogMessageCollection(500);
			RemoteCollectionProxy<TraceMessage> proxy = new RemoteCollectionProxy<TraceMessage>();
			List<CollectionStateChangedAction> seen = new List<CollectionStateChangedAction>();
			history.Add(Message("first"));
			proxy.Refresh(history, true, true);

			proxy.StateChanged += delegate(object sender, CollectionStateChangedEventArgs e) { seen.Add(e.Action); };
			history.Add(Message("second"));
			history[0] = Message("first again");
			history.RemoveAt(1);
			history.Insert(0, Message("third"));
			proxy.Refresh(history, true, true);

			Assert.Equal(new[] { CollectionStateChangedAction.Inserted, CollectionStateChangedAction.ItemStateChanged, CollectionStateChangedAction.Removed, CollectionStateChangedAction.Inserted }, seen.ToArray());
			Assert.Equal(new[] { "third", "first again" }, new[] { proxy.List[0].Message, proxy.List[1].Message });
		}

		/// <summary>As the Load Manager's SetOperationType does: a type set again under its name replaces the old one.</summary>
		[Fact]
		public void OperationTypeSetAgainUnderItsNameIsReportedAsReplaced()
		{
			OperationTypeDictionary types = new OperationTypeDictionary();
			List<DictionaryStateChangedAction> seen = new List<DictionaryStateChangedAction>();
			types.StateChanged += delegate(object sender, DictionaryStateChangedEventArgs e) { seen.Add(e.Action); };
			types["Sitemap_export"] = new OperationType();
			types["Sitemap_export"] = new OperationType();

			Assert.Equal(new[] { DictionaryStateChangedAction.Inserted, DictionaryStateChangedAction.Removed, DictionaryStateChangedAction.Inserted }, seen.ToArray());
		}

		[Fact]
		public void MonitorReloadsWhenTheChangesItMissedAreNoLongerKept()
		{
			LogMessageCollection history = new LogMessageCollection(2);
			RemoteCollectionProxy<TraceMessage> proxy = new RemoteCollectionProxy<TraceMessage>();
			proxy.Refresh(history, true, true);
			for (int i = 0; i < 5; i++)
			{
				history.Add(Message("m" + i));
			}

			proxy.Refresh(history, true, true);

			Assert.Equal(5, proxy.List.Count);
			Assert.Equal("m4", proxy.List[4].Message);
		}
	}
}

using System;
using System.IO;
using System.Threading;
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
	public class HotFolderTests
	{
		[Fact]
		public void EngineHandsAFileDroppedIntoTheHotFolderToTheRuntime()
		{
			string folder = TestFiles.NewFolder();
			string inbox = Path.Combine(folder, "In");
			Directory.CreateDirectory(inbox);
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

			Engine engine = Engine.Instance;
			engine.Start();
			FileSystemConnectorConfiguration config = new FileSystemConnectorConfiguration(Guid.NewGuid());
			config.InstanceName = "Invoices";
			config.Folder = inbox;
			config.SiteMap = sitemap;
			config.Enabled = true;
			engine.Save(config);
			try
			{
				File.WriteAllText(Path.Combine(inbox, "invoice-4711.txt"), "INVOICE 4711");
				engine.RunNow(config.InstanceGuid);

				string done = Path.Combine(engine.ConnectorBaseFolder, config.InstanceGuid.ToString(), Engine.FOLDERNAME_DONE);
				string[] results = new string[0];
				for (int i = 0; i < 120 && results.Length == 0; i++)
				{
					Thread.Sleep(500);
					results = Directory.Exists(done) ? Directory.GetFiles(done, "DSH*_invoice-4711_txt.data") : results;
				}

				Assert.Single(results);
				DataPool pool = new DataPool();
				pool.Load(results[0]);
				Assert.Equal("Stamp", pool.RootNode.Annotations["Pipeline"].Value);
				Assert.Equal(sitemap, pool.RootNode.Annotations["Sitemap"].Value);
				Assert.Equal("Invoices", pool.RootNode.Annotations["ConnectorInstanceName"].Value);
				Assert.Single(pool.RootNode.Sources);
				Assert.False(File.Exists(Path.Combine(inbox, "invoice-4711.txt")));
			}
			finally
			{
				engine.RemoveInstance(config.InstanceGuid);
				engine.Stop();
			}
		}
	}

	/// <summary>A matcher module that takes every document.</summary>
	public class AnyDocumentMatcher : IMatcher
	{
		public string Name { get; set; }

		public void setProcessor(Processor processor)
		{
		}

		public bool match(XmlDocument data, XmlNodeList config)
		{
			return true;
		}
	}

	/// <summary>A transformer module: marks the data pool with its name as the "Pipeline" annotation.</summary>
	public class AnnotationStamp : BaseTransformer
	{
		public override XmlDocument transform(XmlDocument data, IParameters parameters)
		{
			DataPool pool = new DataPool(data);
			pool.RootNode.Annotations.Add(new Annotation(pool, "Pipeline", Name));
			return data;
		}
	}
}

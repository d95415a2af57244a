using System;
using System.IO;
using DrabeTix.Data.Xml;
using DrabeTix.Runtime;
using Xunit;

namespace Enterprise.Tests
{
	public class ActModuleTests
	{
		// The runtime creates the ACT module from the sitemap and hands it its settings; the module's
		// engine then logs on to the classifier repository, a SQL Server database that this machine
		// does not have, so the run stops there.
		[Fact]
		public void ActModuleStopsAtTheRepositoryLogon()
		{
			string folder = TestFiles.NewFolder();
			string sitemap = Path.Combine(folder, "classify.sitemap");
			File.WriteAllText(sitemap,
				"<sitemap>" +
				"  <components>" +
				"    <component name='DocType' src='DrabeTix.Modules.Act.ClassificationTransformer' assembly='DrabeTix.Modules.Act.dll'>" +
				"      <settings><ParameterSerializer><ComputerName>localhost</ComputerName><RepositoryName>Invoices</RepositoryName></ParameterSerializer></settings>" +
				"    </component>" +
				"  </components>" +
				"  <pipelines>" +
				"    <pipeline name='Classify' src='DrabeTix.Runtime.Processor.Pipeline' assembly='DrabeTix.Runtime.dll'>" +
				"      <component type='DocType'><configure /></component>" +
				"    </pipeline>" +
				"  </pipelines>" +
				"</sitemap>");
			DataPool pool = new DataPool();
			Document doc = new Document(pool, "Unknown");
			pool.RootNode.Documents.Add(doc);
			doc.Fields.Add(new Field(pool, "ACTInput", "Invoice 1234 total amount VAT due"));

			ServerLocalStrategy server = new ServerLocalStrategy(new SystemConfiguration());
			Exception e = Record.Exception(() => server.Run(sitemap, pool.XmlDocument));
			server.Shutdown();

			Assert.IsType<System.Data.SqlClient.SqlException>(e.InnerException);
			Assert.Contains("ActEngine.Initialize", e.InnerException.StackTrace);
		}
	}
}

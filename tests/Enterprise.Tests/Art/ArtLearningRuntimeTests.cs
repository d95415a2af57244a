using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using DrabeTix.Art.Repository;
using DrabeTix.Data.Xml;
using DrabeTix.Runtime;
using DrabeTix.Runtime.Design;
using DrabeTix.Runtime.Yn;
using Xunit;

namespace Enterprise.Tests
{
	public sealed class ArtLearningRuntimeTests : IDisposable
	{
		readonly SqlServerStandIn server = SqlServerStandIn.Start();

		public void Dispose()
		{
			server.Dispose();
		}

		// A sitemap run as the designer's test documents view runs it, on input made like a scanned page.
		static DataPool Run(string sitemap, DataPool input)
		{
			NormDesignerTests.EnsureDisplay();
			InputItem item = new InputItem("invoice.tif", "invoice.tif", Path.Combine(Path.GetDirectoryName(sitemap), "invoice.tif"), input);
			InputListViewItem row = new InputListViewItem(item, new DrabeTix.Collections.NotifyList<NavigationColumnDefinition>());
			ProgressDialog dialog = new ProgressDialog();
			new ProcessInputItemsAction(new List<InputListViewItem> { row }, dialog, new SitemapProject(sitemap), new SystemConfiguration());
			dialog.ShowDialog();
			Assert.Null(dialog.Exception);
			Assert.Null(item.OutputItem.Exception);
			return item.OutputItem.Result;
		}

		// The words of an invoice page of one supplier (text, x, y) with its number.
		static object[] Page(string number)
		{
			return new object[] { "ACME", 40, 20, "LTD", 120, 20, "INVOICE", 40, 60, number, 300, 60, "DATE", 40, 120, "VAT", 40, 160, "TOTAL", 40, 200, "EUR", 200, 200 };
		}

		// The self-learner module learns a validated invoice (marked "Learn", its number read on the
		// page) into the repository of the sitemap's ART module on the SQL Server stand-in; the ART
		// module then reads the number of a new invoice of the same layout by the stored sample.
		[Fact]
		public void TheSelfLearnerStoresTheSampleThatTheArtModuleReadsANewInvoiceBy()
		{
			string database = "Art" + Guid.NewGuid().ToString("N").Substring(0, 8);
			using (SqlConnection connection = new SqlConnection(server.ConnectionString()))
			using (SqlCommand command = new SqlCommand("CREATE DATABASE [" + database + "]", connection))
			{
				connection.Open();
				command.ExecuteNonQuery();
			}
			EngineV3 engine = new EngineV3();
			engine.Settings.ComputerName = server.DataSource;
			engine.Settings.InstanceName = "";
			engine.Settings.LoginUser = SqlServerStandIn.User;
			engine.Settings.LoginPassword = SqlServerStandIn.Password;
			engine.Settings.DatabaseName = database;
			engine.Settings.RepositoryName = "Samples";
			engine.Settings.RepositoryMode = RepositoryMode.ART;
			engine.GetRepositoryAdministration().CreateRepositorySchema();
			engine.GetRepositoryAdministration().CreateRepository();

			string folder = TestFiles.NewFolder();
			string art = "<component name='Art' src='DrabeTix.Modules.Transformers.ArtTransformer' assembly='DrabeTix.Modules.dll'><settings><ArtTransformerSettings>" +
				"<ComputerName>" + server.DataSource + "</ComputerName><RepositoryName>Samples</RepositoryName><DatabaseName>" + database + "</DatabaseName>" +
				"<LoginUser>" + SqlServerStandIn.User + "</LoginUser><LoginPassword>" + SqlServerStandIn.Password + "</LoginPassword></ArtTransformerSettings></settings></component>";
			string learner = "<component name='Learner' src='DrabeTix.Modules.Art.SelfLearner.ArtSelfLearner' assembly='DrabeTix.Modules.Art.SelfLearner.dll'>" +
				"<settings><ArtSelfLearnerSettings><ArtModuleName>Art</ArtModuleName></ArtSelfLearnerSettings></settings></component>";
			string learn = Path.Combine(folder, "Learn.sitemap"), read = Path.Combine(folder, "Read.sitemap");
			File.WriteAllText(learn, "<sitemap version='3.0'><components>" + art + learner + "</components><pipelines><pipeline name='Invoices' src='DrabeTix.Runtime.Processor.Pipeline' assembly='DrabeTix.Runtime.dll'>" +
				"<component type='Learner'><configure /></component></pipeline></pipelines></sitemap>");
			File.WriteAllText(read, "<sitemap version='3.0'><components>" + art + "</components><pipelines><pipeline name='Invoices' src='DrabeTix.Runtime.Processor.Pipeline' assembly='DrabeTix.Runtime.dll'>" +
				"<component type='Art'><configure /></component></pipeline></pipelines></sitemap>");

			// The validated invoice: its number read on the page, the document marked to be learned.
			Document invoice = ArtKernelTests.NewDocument("Invoice", Page("4711"));
			Field number = new Field(invoice.OwnerDataPool, "Number", "4711");
			number.Zone = new System.Drawing.Rectangle(300, 60, 60, 20);
			number.Sources.Add((ImageSource)invoice.Sources[0].Clone());
			invoice.Fields.Add(number);
			invoice.Annotations.Add(new Annotation(invoice.OwnerDataPool, "Learn", "true"));
			DataPool learned = Run(learn, invoice.OwnerDataPool);

			Assert.StartsWith("Learned ", learned.RootNode.Documents[0].Annotations["LearnResult"].Value);
			IDataAccessV3_3 access = engine.GetDataAccess();
			int sample = Assert.Single(access.GetAllIDsOfActiveDocuments());
			Assert.Equal("4711", access.GetDocument(sample, true).Fields.Single(f => f.Name == "Number").RawValue);

			Document next = ArtKernelTests.NewDocument("Unknown", Page("4712"));
			Document result = (Document)Run(read, next.OwnerDataPool).SelectSingleNode("//*[@producer='DrabeTix ART']");

			Assert.Equal("Invoice", result.Name);
			Assert.Equal("4712", result.Fields["Number"].Value);

		}
	}
}

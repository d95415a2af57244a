using System;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using DrabeTix.Act.Engine;
using DrabeTix.Art.Repository;
using DrabeTix.Data.Xml;
using DrabeTix.Runtime;
using Xunit;
using Document = DrabeTix.Data.Xml.Document;
using Source = DrabeTix.Act.Engine.Source;

namespace Enterprise.Tests
{
	public class ActModuleTests
	{
		// The ACT engine trains two classes into a repository on the SQL Server stand-in (the inserts
		// that Start Training makes); the runtime then creates the ACT module from the sitemap with
		// the same settings, and the module classifies a new document with the trained repository.
		[Fact]
		public void ActModuleClassifiesWithTheTrainedRepository()
		{
			using (SqlServerStandIn server = SqlServerStandIn.Start())
			{
				string folder = TestFiles.NewFolder();
				string settingsXml = TrainedRepository(server, "DocType", folder);

				string sitemap = Path.Combine(folder, "classify.sitemap");
				File.WriteAllText(sitemap,
					"<sitemap><components>" +
					"<component name='DocType' src='DrabeTix.Modules.Act.ClassificationTransformer' assembly='DrabeTix.Modules.Act.dll'><settings>" + settingsXml + "</settings></component>" +
					"</components><pipelines><pipeline name='Classify' src='DrabeTix.Runtime.Processor.Pipeline' assembly='DrabeTix.Runtime.dll'>" +
					"<component type='DocType'><configure /></component></pipeline></pipelines></sitemap>");
				DataPool pool = new DataPool();
				Document doc = new Document(pool, "Unknown");
				pool.RootNode.Documents.Add(doc);
				doc.Fields.Add(new Field(pool, "ACTInput", "Reminder overdue payment notice"));

				ServerLocalStrategy runtime = new ServerLocalStrategy(new SystemConfiguration());
				var result = new DataPool(runtime.Run(sitemap, pool.XmlDocument));
				runtime.Shutdown();

				Assert.Equal("Reminder", ((Field)result.RootNode.Documents[0].Fields["DocType"]).Value);
			}
		}

		// A module whose settings name its repository and no database (as a connection string of
		// another version migrates to) finds the repository's database as ACT$<name>.
		[Fact]
		public void AModuleNamingOnlyItsRepositoryUsesTheActDatabaseOfThatName()
		{
			var settings = new ParameterSerializer();
			settings.ComputerName = "(local)";
			settings.ComputerConnection.InstanceName = "";
			settings.RepositoryName = "Sales";
			settings.Initialize("Classify", TestFiles.NewFolder());
			Assert.Equal("ACT$Sales", settings.ComputerConnection.DatabaseName);
		}

		/// <summary>
		/// A repository on the stand-in with two classes of samples, inserted by the ACT engine as
		/// training inserts them; returns the module's settings as the sitemap holds them.
		/// </summary>
		internal static string TrainedRepository(SqlServerStandIn server, string module, string folder)
		{
			string database = "Act" + module;
			var admin = new EngineV3();
			admin.Settings.ComputerName = server.DataSource;
			admin.Settings.InstanceName = "";
			admin.Settings.LoginUser = "sa";
			admin.Settings.LoginPassword = "StandIn-1";
			admin.Settings.DatabaseName = database;
			admin.Settings.RepositoryName = "Invoices";
			admin.Settings.RepositoryMode = RepositoryMode.ACT;
			using (var connection = new System.Data.SqlClient.SqlConnection(server.ConnectionString()))
			using (var command = new System.Data.SqlClient.SqlCommand("CREATE DATABASE [" + database + "]", connection))
			{
				connection.Open();
				command.ExecuteNonQuery();
			}
			IRepositoryAdministration administration = admin.GetRepositoryAdministration();
			administration.CreateRepositorySchema();
			administration.CreateRepository();

			var settings = new ParameterSerializer();
			settings.ComputerName = server.DataSource;
			settings.LoginUser = "sa";
			settings.LoginPassword = "StandIn-1";
			settings.ComputerConnection.InstanceName = "";
			settings.ComputerConnection.DatabaseName = database;
			settings.RepositoryName = "Invoices";
			settings.Initialize(module, folder);
			var writer = new StringWriter();
			new XmlSerializer(typeof(ParameterSerializer)).Serialize(writer, settings);
			string settingsXml = writer.ToString().Substring(writer.ToString().IndexOf("<ParameterSerializer", StringComparison.Ordinal));
			var engine = new ActEngine();
			engine.SetParameters(settings, new ParameterEventArgs());
			string[][] samples = {
				new[] { "Invoice", "Invoice 1001 total amount VAT due payable" }, new[] { "Invoice", "Invoice 1002 VAT total amount payable net" },
				new[] { "Reminder", "Reminder overdue payment second notice" }, new[] { "Reminder", "Reminder notice overdue account payment" } };
			foreach (string[] sample in samples)
			{
				var page = new ActPage(new Source(new MemoryStream(new byte[] { 1, 2, 3 })), new MemoryStream(Encoding.UTF8.GetBytes(
					"<drabetix><result><belravel><ocr><line><value>" + sample[1] + "</value></line></ocr></belravel></result></drabetix>")));
				var actDocument = new ActDocument(sample[0] + samples.Length);
				actDocument.Pages.Add(page);
				engine.InsertDocument(actDocument, (int)FulltextType.RawStream, sample[0]);
			}
			return settingsXml;
		}
	}
}

using System;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using DrabeTix.Art.Repository;
using Xunit;

namespace Enterprise.Tests
{
	/// <summary>
	/// The jobs that read and write SQL Server, run against the stand-in server that the fixture starts.
	/// </summary>
	public sealed class ArtRepositoryDatabaseTests : IDisposable
	{
		readonly SqlServerStandIn server = SqlServerStandIn.Start();

		public void Dispose()
		{
			server.Dispose();
		}

		string ConnectionString(string database)
		{
			return server.ConnectionString(database);
		}

		void Execute(string database, string sql)
		{
			using (SqlConnection connection = new SqlConnection(ConnectionString(database)))
			using (SqlCommand command = new SqlCommand(sql, connection))
			{
				connection.Open();
				command.ExecuteNonQuery();
			}
		}

		EngineV3 Engine(string database)
		{
			SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder(server.ConnectionString());
			EngineV3 engine = new EngineV3();
			engine.Settings.ComputerName = builder.DataSource;
			engine.Settings.InstanceName = "";
			engine.Settings.LoginUser = builder.UserID;
			engine.Settings.LoginPassword = builder.Password;
			engine.Settings.DatabaseName = database;
			return engine;
		}

		static int RunWizard(string connectionString)
		{
			string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "RepositoryWizard.exe");
			ProcessStartInfo start = new ProcessStartInfo("xvfb-run", "-a timeout 60 mono \"" + exe + "\" /unattended \"" + connectionString + "\"");
			start.UseShellExecute = false;
			start.RedirectStandardError = true;
			using (Process process = Process.Start(start))
			{
				process.StandardError.ReadToEnd();
				Assert.True(process.WaitForExit(90000));
				return process.ExitCode;
			}
		}

		// Unattended, the wizard creates the repositories database and its tables and closes; a
		// second run finds both there and closes as well.
		[Fact]
		public void TheWizardCreatesTheRepositoriesDatabaseAndASecondRunFindsIt()
		{
			string database = "Repositories" + Guid.NewGuid().ToString("N").Substring(0, 8);

			Assert.Equal(0, RunWizard(ConnectionString(database)));
			Assert.Equal(0, RunWizard(ConnectionString(database)));

			IRepositoryAdministration administration = Engine(database).GetRepositoryAdministration();
			Assert.Equal(new Version("4.0"), administration.GetSchemaVersion());
		}

		// With its window, after a step fails (Windows authentication: Mono's SqlClient asks for
		// Kerberos), Back leads to the connection page with Next enabled: with the SQL login taken
		// again the step runs anew and creates the database, and Finish closes the wizard.
		[Fact]
		public void AfterAFailedStepBackAndNextRunTheStepAgain()
		{
			string database = "Repositories" + Guid.NewGuid().ToString("N").Substring(0, 8);
			string user = Path.Combine(TestFiles.NewFolder(), "user.sh");
			File.WriteAllText(user,
				"timeout 90 mono '" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "RepositoryWizard.exe") + "' '" + ConnectionString(database) + "' & p=$!\n" +
				"w=$(timeout 60 xdotool search --sync --onlyvisible --name '^Repositories Database Wizard$' | head -1); sleep 3\n" +
				"click() { xdotool mousemove --window $w $1 $2 click 1; sleep $3; }\n" +
				// Next, Windows authentication, Next (the step fails), Back, the SQL login, Next, Next, Finish
				"click 408 333 2; click 116 109 1; click 408 333 8; click 318 329 2; click 116 109 1; click 408 333 15; click 408 333 2; click 408 333 2\n" +
				"wait $p; echo exit $?\n");
			ProcessStartInfo start = new ProcessStartInfo("xvfb-run", "-a sh '" + user + "'");
			start.UseShellExecute = false;
			start.RedirectStandardOutput = true;
			using (Process process = Process.Start(start))
			{
				Assert.Contains("exit 0", process.StandardOutput.ReadToEnd());
				process.WaitForExit(10000);
			}
			Assert.Equal(new Version("4.0"), Engine(database).GetRepositoryAdministration().GetSchemaVersion());
		}

		// The repository administration lays the schema into an empty database (as the wizard does),
		// creates a repository, and the data access stores a sample with its page image, full text
		// and fields and reads them back.
		[Fact]
		public void ARepositoryKeepsASampleWithItsImageFulltextAndFields()
		{
			string database = "Art" + Guid.NewGuid().ToString("N").Substring(0, 8);
			Execute("master", "CREATE DATABASE [" + database + "]");
			EngineV3 engine = Engine(database);
			engine.Settings.RepositoryName = "Invoices";
			engine.Settings.RepositoryMode = RepositoryMode.ART;
			IRepositoryAdministration administration = engine.GetRepositoryAdministration();
			administration.CreateRepositorySchema();
			Assert.Empty(administration.GetRepositories());
			administration.CreateRepository();
			Assert.Equal(new[] { "Invoices" }, administration.GetRepositories().Cast<string>());

			DocumentV3 sample = new DocumentV3();
			sample.Name = "R-4711";
			sample.State = "active";
			sample.DocumentType = "Invoice";
			sample.CategoryName = "Invoice";
			sample.Compiled = new byte[] { 1, 2, 3 };
			sample.AddField(new FieldV3_2(0, "Number", "R-4711", "10;20;80;12", "Field", false));
			sample.AddField(new FieldV3_2(0, "Supplier", "Acme Ltd", "10;40;120;12", "Field", true));
			byte[] page = Encoding.ASCII.GetBytes("II*\0 page image");
			byte[] text = Encoding.UTF8.GetBytes("<page><w>R-4711</w><w>Acme</w></page>");
			Guid pageGuid = Guid.NewGuid();
			int id = engine.GetDataAccess().PutDocument(sample,
				new[] { new ImageV3(0, 0, pageGuid, "page1", "tif", page) },
				new[] { new FulltextV3(0, 0, 2, text) });

			IDataAccessV3_3 access = engine.GetDataAccess();
			DocumentV3 read = access.GetDocument(id, true);
			Assert.Equal("R-4711", read.Name);
			Assert.Equal("Invoices", read.ApplicationName);
			Assert.Equal(new[] { "Number=R-4711", "Supplier=Acme Ltd" },
				read.Fields.Select(f => f.Name + "=" + f.RawValue).OrderBy(s => s).ToArray());
			Assert.True(read.Fields.Single(f => f.Name == "Supplier").Pinned);
			Assert.Equal(1, access.GetImageCount(id));
			ImageV3 image = access.GetImage(id, 0);
			Assert.Equal(pageGuid, image.Guid);
			Assert.Equal(page, image.Data);
			Assert.Equal(text, access.GetFulltext(id, 0).Data);
			Assert.Equal(new[] { id }, access.GetAllIDsOfActiveDocuments());
			// the change goes through the schema's sp_IncrementRepositoryModificationCount
			Assert.Equal(1, access.ChangeFieldValue(new[] { id }, "Number", "R-4712"));
			Assert.Equal(1, access.GetModificationCount());
			Assert.Equal("R-4712", access.GetDocument(id, true).Fields.Single(f => f.Name == "Number").RawValue);
		}

		// A new database with the ART repository "Invoices", and the bcp stand-in on the PATH for its export.
		EngineV3 InvoicesRepositoryToExport()
		{
			string path = Environment.GetEnvironmentVariable("PATH");
			if (!path.Contains(AppDomain.CurrentDomain.BaseDirectory))
				Environment.SetEnvironmentVariable("PATH", AppDomain.CurrentDomain.BaseDirectory + Path.PathSeparator + path);
			string database = "Art" + Guid.NewGuid().ToString("N").Substring(0, 8);
			Execute("master", "CREATE DATABASE [" + database + "]");
			EngineV3 engine = Engine(database);
			engine.Settings.RepositoryName = "Invoices";
			engine.Settings.RepositoryMode = RepositoryMode.ART;
			IRepositoryAdministration administration = engine.GetRepositoryAdministration();
			administration.CreateRepositorySchema();
			administration.CreateRepository();
			return engine;
		}

		// Export writes the repository through bcp (the stand-in, found on the PATH) into a zip
		// file, and import loads that file into another repository: the sample comes back whole.
		[Fact]
		public void AnExportedRepositoryImportsIntoAnotherWithItsSamples()
		{
			EngineV3 engine = InvoicesRepositoryToExport();
			IRepositoryAdministration administration = engine.GetRepositoryAdministration();
			DocumentV3 sample = new DocumentV3();
			sample.Name = "R-4711";
			sample.State = "active";
			sample.DocumentType = "Invoice";
			sample.CategoryName = "Invoice";
			sample.Compiled = new byte[] { 1, 2, 3 };
			sample.AddField(new FieldV3_2(0, "Number", "R-4711", "10;20;80;12", "Field", false));
			byte[] page = Encoding.ASCII.GetBytes("II*\0 page image");
			engine.GetDataAccess().PutDocument(sample, new[] { new ImageV3(0, 0, Guid.NewGuid(), "page1", "tif", page) },
				new[] { new FulltextV3(0, 0, 2, Encoding.UTF8.GetBytes("<page><w>R-4711</w></page>")) });
			string export = Path.Combine(TestFiles.NewFolder(), "Invoices.export");

			administration.ExportEntireRepository(export);
			EngineV3 copy = Engine(engine.Settings.DatabaseName);
			copy.Settings.RepositoryName = "Copy";
			copy.Settings.RepositoryMode = RepositoryMode.ART;
			copy.GetRepositoryAdministration().ImportEntireRepository(export);

			IDataAccessV3_3 access = copy.GetDataAccess();
			int id = access.GetAllIDsOfActiveDocuments().Single();
			DocumentV3 read = access.GetDocument(id, true);
			Assert.Equal("Copy", read.ApplicationName);
			Assert.Equal("R-4711", read.Fields.Single(f => f.Name == "Number").RawValue);
			Assert.Equal(page, access.GetImage(id, 0).Data);
			Assert.False(access.GetReadOnly());
		}

		// A repository that an administrator has made read-only is read-only still after its export.
		[Fact]
		public void ExportKeepsARepositoryReadOnly()
		{
			EngineV3 engine = InvoicesRepositoryToExport();
			IRepositoryAdministration administration = engine.GetRepositoryAdministration();
			engine.GetDataAccess().SetReadOnly(true);

			administration.ExportEntireRepository(Path.Combine(TestFiles.NewFolder(), "Invoices.export"));

			Assert.True(engine.GetDataAccess().GetReadOnly());
		}

		static int RunUpdateSnapMatchIndex(out string output, params string[] args)
		{
			MethodInfo main = Type.GetType("DrabeTix.SnapMatch.UpdateIndex.Program, UpdateSnapMatchIndex", true)
				.GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic);
			TextWriter console = Console.Out;
			StringWriter writer = new StringWriter();
			Console.SetOut(writer);
			try
			{
				return (int)main.Invoke(null, new object[] { args });
			}
			finally
			{
				Console.SetOut(console);
				output = writer.ToString();
			}
		}

		// The database form of UpdateSnapMatchIndex imports the rows of a query into the module's
		// index; a query on a table that is not there ends with the reader's code.
		[Fact]
		public void UpdateSnapMatchIndexImportsTheRowsOfAQuery()
		{
			string database = "Vendors" + Guid.NewGuid().ToString("N").Substring(0, 8);
			Execute("master", "CREATE DATABASE [" + database + "]");
			Execute(database, "CREATE TABLE Vendors (Id nvarchar(10), Name nvarchar(100), Street nvarchar(100), City nvarchar(100))");
			Execute(database, "INSERT INTO Vendors VALUES ('V100', 'Miller Hardware Supplies', 'Oak Street 12', 'Springfield'); " +
				"INSERT INTO Vendors VALUES ('V200', 'Northwind Office Furniture', 'Harbour Road 7', 'Portsmouth')");
			string dir = TestFiles.NewFolder();
			string sitemap = Path.Combine(dir, "invoices.sitemap");
			File.WriteAllText(sitemap,
				"<sitemap><components><component name='Vendors' src='DrabeTix.Modules.SnapMatch.SnapMatchTransformer' assembly='DrabeTix.Modules.SnapMatch.dll'>" +
				"<settings><Parameters><CoreParameters><Columns>" +
				"<Column><Name>Id</Name><ToMatch>false</ToMatch></Column><Column><Name>Name</Name><ToMatch>true</ToMatch></Column>" +
				"<Column><Name>Street</Name><ToMatch>true</ToMatch></Column><Column><Name>City</Name><ToMatch>true</ToMatch></Column>" +
				"</Columns></CoreParameters></Parameters></settings></component></components><pipelines /></sitemap>");
			string output;

			Assert.Equal(0, RunUpdateSnapMatchIndex(out output, sitemap, "Vendors", ConnectionString(database), "SELECT Id, Name, Street, City FROM Vendors ORDER BY Id"));
			Assert.Equal(-5, RunUpdateSnapMatchIndex(out output, sitemap, "Vendors", ConnectionString(database), "SELECT Id, Name, Street, City FROM Customers"));
			Assert.Contains("Invalid object name 'Customers'.", output);

			DrabeTix.SnapMatch.Engine.Implementation.CacheFileHeader header = new DrabeTix.SnapMatch.Engine.Implementation.CacheFileHeader();
			using (FileStream stream = File.OpenRead(Path.Combine(dir, "Vendors.cache1")))
				header.ReadWrite(stream, false);
			Assert.Equal(2, header.NoOfRecords);
		}
	}
}

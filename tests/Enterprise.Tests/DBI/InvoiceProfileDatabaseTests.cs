using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Xml;
using DalmeVia.Common;
using DrabeTix.Data.Xml;
using Lorvidex.Data;
using Lorvidex.Services;
using Microsoft.Practices.Unity;
using Xunit;

namespace Enterprise.Tests
{
	/// <summary>
	/// An invoice profile whose project database is on the SQL Server stand-in: its strategy creates
	/// the lookup tables, the profile import fills them from CSV files, and the runtime and the
	/// validation client look documents' data up in them.
	/// </summary>
	[Collection("ProjectManager")]
	public class InvoiceProfileDatabaseTests
	{
		/// <summary>
		/// Points a new project manager at the stand-in's database RdaDb10 and creates an invoice
		/// profile there; its lookup tables are filled from the CSV files of a profile import.
		/// </summary>
		static ProjectDescriptor Profile(SqlServerStandIn server)
		{
			using (var connection = new SqlConnection(server.ConnectionString()))
			{
				connection.Open();
				new SqlCommand("CREATE DATABASE [RdaDb10]", connection).ExecuteNonQuery();
			}
			NormDesignerTests.EnsureDisplay();
			PM2ProjectManagerTests.NewHome();
			ProjectManager manager = ProjectManager.Instance;
			ProjectDatabaseTests.UseDatabase(manager, server);
			ProjectDescriptor profile = manager.CreateProject(new InvoiceApplicationStrategy(), "Invoices");

			string csv = TestFiles.NewFolder();
			File.WriteAllText(Path.Combine(csv, "Vendors.csv"), "\"VENDORID\",\"COMPANY\",\"CITYNAME\",\"COMPANYCODE\",\"SYSTEM\"\n\"100001\",\"Acme GmbH\",\"Hamburg\",\"1000\",\"ERP\"\n\"100002\",\"Bolt AG\",\"Bern\",\"2000\",\"ERP\"\n");
			File.WriteAllText(Path.Combine(csv, "Recipients.csv"), "\"COMPANY\",\"COMPANYCODE\",\"SYSTEM\"\n\"Capture Corp\",\"1000\",\"ERP\"\n");
			File.WriteAllText(Path.Combine(csv, "Positions.csv"), "\"ORDERID\",\"VENDORID\",\"CURRENCY\",\"COMPANYCODE\",\"SYSTEM\"\n\"4500000001\",\"100001\",\"EUR\",\"1000\",\"ERP\"\n");
			manager.ImportDatabases(profile, new ProjectImportExportComponents { DownloadedDBs = true, RecipientDB = true }, csv, null, null);
			return profile;
		}

		static int Feedback(SqlConnection connection, string sql, string appName)
		{
			var command = new SqlCommand(sql, connection);
			command.Parameters.AddWithValue("@app", appName);
			return System.Convert.ToInt32(command.ExecuteScalar());
		}

		[Fact]
		public void TheProfilesOwnLookupTablesAreFilledAndTheNormTransformerChecksOrderNumbersInThem()
		{
			using (SqlServerStandIn server = SqlServerStandIn.Start())
			{
				try
				{
					ProjectDescriptor profile = Profile(server);
					string id = profile.Id;
					DatabaseManager database = ProjectManager.Instance.DatabaseManager;
					Assert.Equal(2, database.GetNumRows(id + "_Vendors"));
					Assert.Equal(1, database.GetNumRows(id + "_Positions"));
					Assert.Contains("BANKNAME", database.GetTableColumns(id + "_Recipients"));
					((InvoiceDocumentTypeStrategy)profile.Project.OutputChannels[0].Strategy).CheckOrderNumberAgainstDownload = true;
					profile.Project.Save();

					DataPool pool = IcTransformerTests.Invoice();
					Document invoice = pool.RootNode.Documents[0];
					invoice.Fields.Add(new Field(pool, "InvoiceOrderNumber", "4500000001"));
					invoice.Fields.Add(new Field(pool, "InvoiceDeliveryNote", "4500000002"));
					XmlDocument result = IcTransformerTests.RunIn(profile, "IcNorm", pool.XmlDocument,
						"<settings><IcNormSettings><Norming_Steps><IcNormSetting>" +
						"<Step>PreVote</Step><Selection>//Invoice</Selection><File></File>" +
						"</IcNormSetting></Norming_Steps></IcNormSettings></settings>",
						"<components><component name='Application'><setting><ParseCultureList>en-US</ParseCultureList></setting></component>" +
						"<component name='InvoiceOrderNumber'><setting><NormField name='PreVote' description='Order in download'><dbContains ref='InvoiceOrderNumberDB' /></NormField></setting></component>" +
						"<component name='InvoiceDeliveryNote'><setting><NormField name='PreVote' description='Order in download'><dbContains ref='InvoiceOrderNumberDB' /></NormField></setting></component>" +
						"</components>");

					Document normed = new DataPool(result).RootNode.Documents[0];
					// the order number stands in the profile's positions table, the other number not
					Assert.Equal(DataState.Empty, normed.Fields["InvoiceOrderNumber"].State);
					Assert.Equal(DataState.Changed, normed.Fields["InvoiceDeliveryNote"].State);
				}
				finally
				{
					PM2ProjectManagerTests.ForgetHome();
				}
			}
		}

		[Fact]
		public void TheValidationClientsVendorSearchFindsTheVendorsOfTheCurrentProfile()
		{
			using (SqlServerStandIn server = SqlServerStandIn.Start())
			{
				try
				{
					ProjectDescriptor profile = Profile(server);
					ProjectManager.Instance.CurrentProject = profile;
					DataTable filter = new DataTable();
					filter.Columns.Add("EXTFIELD");
					filter.Columns.Add("EXTVALUE");
					filter.Rows.Add("CITYNAME", "ham*");

					DataTable vendors = new SapConnectorValidation(new ApplicationConfiguration(new UnityContainer())).SearchVendor(10, false, filter);

					DataRow vendor = Assert.Single(vendors.Rows.Cast<DataRow>());
					Assert.Equal("100001", vendor["VENDORID"]);
					Assert.Equal("Acme GmbH", vendor["COMPANY"]);
					// case-sensitive, the lower-case pattern finds no city
					Assert.Empty(new SapConnectorValidation(new ApplicationConfiguration(new UnityContainer())).SearchVendor(10, true, filter).Rows);
				}
				finally
				{
					PM2ProjectManagerTests.ForgetHome();
				}
			}
		}

		[Fact]
		public void AnExportedProfileCarriesItsTablesAndFeedbackDataIntoTheImportAndDeletingAProfileDropsTheTables()
		{
			using (SqlServerStandIn server = SqlServerStandIn.Start())
			{
				try
				{
					ProjectDescriptor profile = Profile(server);
					ProjectManager manager = ProjectManager.Instance;
					string zip = Path.Combine(TestFiles.NewFolder(), "Invoices.zip");
					// what learning left in the feedback tables of the project database: a layout with its counter and a model that names it
					string appName = profile.Id.Replace("JobClass", "");
					var feedback = new SqlConnection(server.ConnectionString("RdaDb10"));
					feedback.Open();
					ContSelfAdapt.Project.FB_DBsExist(feedback);
					Feedback(feedback, "INSERT INTO [FB_RelTri] ([AppName], [Relation], [Trigram], [Version]) VALUES (@app, '6f9619ff-8b86-d011-b42d-00c04fc964ff', 4711, 0);" +
						"INSERT INTO [FB_UsageCounter] ([CounterType], [Instance], [CounterValue]) VALUES (0, '6f9619ff-8b86-d011-b42d-00c04fc964ff', 3);" +
						"INSERT INTO [FB_Param] ([AppName], [M_Id], [U_Id], [Key1], [IsCharParam], [ParamChar], [Conf], [Version], [ChangeCount]) VALUES (@app, 1, 0, '6f9619ff-8b86-d011-b42d-00c04fc964ff', 1, N'model', 0, 0, 0)", appName);
					var all = new ProjectImportExportComponents { Application = true, DownloadedDBs = true, RecipientDB = true, FeedbackData = true };
					manager.Export(profile, zip, all, false, null);
					Feedback(feedback, "DELETE FROM [FB_RelTri]; DELETE FROM [FB_Param]; DELETE FROM [FB_UsageCounter]", appName);

					manager.Delete(profile);
					DatabaseManager database = manager.DatabaseManager;
					Assert.Empty(database.GetTableColumns(profile.Id + "_Vendors"));
					Assert.Empty(database.GetTableColumns(profile.Id + "_Recipients"));

					manager.Import(zip, "", all, null, true, false);
					ProjectDescriptor imported = manager.GetProjectDescriptorByName("Invoices", true);
					Assert.Equal(2, database.GetNumRows(imported.Id + "_Vendors"));
					// the recipients table is a CSV table: it travels as its CSV file, of which this profile has none
					Assert.Equal(0, database.GetNumRows(imported.Id + "_Recipients"));
					Assert.Equal(1, database.GetNumRows(imported.Id + "_Positions"));
					// the feedback data comes back under the imported profile's id
					string importedApp = imported.Id.Replace("JobClass", "");
					Assert.Equal(1, Feedback(feedback, "SELECT COUNT(*) FROM [FB_RelTri] WHERE [AppName] = @app AND [Trigram] = 4711", importedApp));
					Assert.Equal(1, Feedback(feedback, "SELECT COUNT(*) FROM [FB_Param] WHERE [AppName] = @app AND [ParamChar] = N'model'", importedApp));
					feedback.Dispose();
				}
				finally
				{
					PM2ProjectManagerTests.ForgetHome();
				}
			}
		}
	}
}

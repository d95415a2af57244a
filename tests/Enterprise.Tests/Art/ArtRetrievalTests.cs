using System;
using System.Data;
using System.Data.SqlClient;
using DrabeTix.Art.Repository;
using DrabeTix.Art.Repository.Gui.Retrieval;
using Xunit;

namespace Enterprise.Tests
{
	/// <summary>
	/// The repository retrieval's query, against the SQL Server stand-in.
	/// </summary>
	public sealed class ArtRetrievalTests : IDisposable
	{
		readonly SqlServerStandIn server = SqlServerStandIn.Start();

		public void Dispose()
		{
			server.Dispose();
		}

		// A creation date range shows only the samples created inside it.
		[Fact]
		public void ACreationDateRangeKeepsOnlyTheSamplesCreatedInIt()
		{
			string database = "Art" + Guid.NewGuid().ToString("N").Substring(0, 8);
			using (SqlConnection connection = new SqlConnection(server.ConnectionString("master")))
			using (SqlCommand command = new SqlCommand("CREATE DATABASE [" + database + "]", connection))
			{
				connection.Open();
				command.ExecuteNonQuery();
			}
			SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder(server.ConnectionString());
			EngineV3 engine = new EngineV3();
			engine.Settings.ComputerName = builder.DataSource;
			engine.Settings.InstanceName = "";
			engine.Settings.LoginUser = builder.UserID;
			engine.Settings.LoginPassword = builder.Password;
			engine.Settings.DatabaseName = database;
			engine.Settings.RepositoryName = "Invoices";
			engine.Settings.RepositoryMode = RepositoryMode.ART;
			engine.GetRepositoryAdministration().CreateRepositorySchema();
			engine.GetRepositoryAdministration().CreateRepository();
			foreach (string created in new[] { "20190310080000", "20240310080000" })
			{
				DocumentV3 sample = new DocumentV3();
				sample.Name = "R-" + created;
				sample.State = "active";
				sample.DocumentType = "Invoice";
				sample.CategoryName = "Invoice";
				sample.CreationDate = created;
				sample.Compiled = new byte[] { 1 };
				engine.GetDataAccess().PutDocument(sample);
			}

			FixedSettings fixedSettings = new FixedSettings();
			fixedSettings.CreationDateSettings.DateTimeRange = new DateTimeRange(new DateTime(2024, 1, 1), new DateTime(2024, 12, 31));
			DataTable result = Tasks.QueryData(engine.Settings, fixedSettings, new VariableSettings(), "");

			Assert.Equal(1, result.Rows.Count);
		}

		// Ticking a column in the data selection keeps the document type the model was given, so a
		// later field refresh still loads that type's fields only.
		[Fact]
		public void TickingAColumnKeepsTheModelsDocumentType()
		{
			NormDesignerTests.EnsureDisplay();
			Model model = new Model();
			model.SetRetrievalSettings(new RetrievalSettings(), "Invoice");
			using (DataSelection selection = new DataSelection())
			{
				selection.Model = model;
				System.Windows.Forms.ListView columns = (System.Windows.Forms.ListView)selection.Controls.Find("lvDocumentColumns", false)[0];
				columns.Items[0].Checked = !columns.Items[0].Checked;
			}

			Assert.Equal("Invoice", model.DocumentType);
		}
	}
}

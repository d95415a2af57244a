using System.Data.SqlClient;
using DalmeVia.Common;
using DrabeTix.Art.Repository;
using Xunit;

namespace Enterprise.Tests
{
	// deleting an invoice profile removes its hot spots from the hot spot service, which runs beside
	[Collection("BobHotSpots")]
	public class ProfileRepositoriesTests : IClassFixture<HotSpotServiceProcess>
	{
		// An invoice profile whose project database on the SQL Server stand-in holds its ART
		// repository: deleting the profile deletes the repository with it.
		[Fact]
		public void DeletingAProfileDeletesItsArtRepository()
		{
			using (SqlServerStandIn server = SqlServerStandIn.Start())
			{
				try
				{
					using (var connection = new SqlConnection(server.ConnectionString()))
					{
						connection.Open();
						new SqlCommand("CREATE DATABASE [RdaDb10]", connection).ExecuteNonQuery();
					}
					NormDesignerTests.EnsureDisplay();
					ProjectManagerTests.NewHome();
					ProjectManager manager = ProjectManager.Instance;
					ProjectDatabaseTests.UseDatabase(manager, server);
					ProjectDescriptor profile = manager.CreateProject(new InvoiceApplicationStrategy(), "Invoices", false);
					var engine = new EngineV3();
					engine.Settings.ComputerName = server.DataSource;
					engine.Settings.InstanceName = "";
					engine.Settings.LoginUser = "sa";
					engine.Settings.LoginPassword = "StandIn-1";
					engine.Settings.DatabaseName = "RdaDb10";
					engine.Settings.RepositoryMode = RepositoryMode.ART;
					engine.Settings.RepositoryName = ArtModuleName.RepositoryName(profile.Id);
					IRepositoryAdministration repository = engine.GetRepositoryAdministration();
					repository.CreateRepositorySchema();
					repository.CreateRepository();
					Assert.True(repository.RepositoryExists());

					manager.Delete(profile);

					Assert.False(repository.RepositoryExists());
				}
				finally
				{
					ProjectManagerTests.ForgetHome();
				}
			}
		}
	}
}

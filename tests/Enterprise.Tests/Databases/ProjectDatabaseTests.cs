using System.Data.SqlClient;
using System.Globalization;
using System.Net;
using System.Threading;
using DalmeVia.Common;
using Xunit;

namespace Enterprise.Tests
{
	/// <summary>
	/// The project manager's database (212) on the SQL Server stand-in: the lookup tables' columns, row counts,
	/// renaming, dropping and the database's size, through the manager the project manager makes.
	/// </summary>
	[Collection("ProjectManager")]
	public class ProjectDatabaseTests
	{
		/// <summary>
		/// Points the project manager's database at the stand-in's database RdaDb10, with its SQL login.
		/// </summary>
		internal static void UseDatabase(ProjectManager manager, SqlServerStandIn server)
		{
			DatabaseConnection settings = manager.DatabaseConnectionNoCheck;
			settings.Server = server.DataSource;
			settings.Instance = null;
			settings.Database = "RdaDb10";
			settings.IntegratedSecurity = false;
			settings.User = SqlServerStandIn.User;
			settings.Password = new NetworkCredential("", SqlServerStandIn.Password).SecurePassword;
		}

		[Fact]
		public void TheProjectDatabaseListsCountsRenamesDropsAndSizesALookupTable()
		{
			using (SqlServerStandIn server = SqlServerStandIn.Start())
			{
				using (var connection = new SqlConnection(server.ConnectionString()))
				{
					connection.Open();
					new SqlCommand("CREATE DATABASE [RdaDb10]", connection).ExecuteNonQuery();
					connection.ChangeDatabase("RdaDb10");
					new SqlCommand("CREATE TABLE [P1_Vendors] ([VENDORID] nvarchar(20) NOT NULL, [NAME] nvarchar(100) NULL); INSERT INTO [P1_Vendors] VALUES (N'4711', N'Acme'), (N'4712', N'Bolt')", connection).ExecuteNonQuery();
				}
				ProjectManagerTests.NewHome();
				try
				{
					ProjectManager manager = ProjectManager.Instance;
					manager.Role = Role.Admin;
					UseDatabase(manager, server);
					DatabaseManager database = manager.DatabaseManager;

					Assert.Equal(new[] { "VENDORID", "NAME" }, database.GetTableColumns("P1_Vendors"));
					Assert.Equal(2, database.GetNumRows("P1_Vendors"));
					database.RenameTable("P1_Vendors", "P2_Vendors");
					// the old name is gone (error 208, counted as no rows)
					Assert.Equal(0, database.GetNumRows("P1_Vendors"));
					Assert.Equal(2, database.GetNumRows("P2_Vendors"));
					database.DeleteTable("P2_Vendors");
					// a second drop answers 3701, which the manager ignores
					database.DeleteTable("P2_Vendors");
					Assert.Empty(database.GetTableColumns("P2_Vendors"));
					Assert.True(database.GetDatabaseSize().size > 0);
				}
				finally
				{
					ProjectManagerTests.ForgetHome();
				}
			}
		}

		/// <summary>
		/// The size the server sends ("0.01 MB") is read with its period under a German culture too,
		/// and the reader is closed, so the shared connection takes the next command.
		/// </summary>
		[Fact]
		public void TheDatabaseSizeIsReadUnderAGermanCultureAndFreesTheConnection()
		{
			using (SqlServerStandIn server = SqlServerStandIn.Start())
			{
				using (var connection = new SqlConnection(server.ConnectionString()))
				{
					connection.Open();
					new SqlCommand("CREATE DATABASE [RdaDb10]", connection).ExecuteNonQuery();
					connection.ChangeDatabase("RdaDb10");
					new SqlCommand("CREATE TABLE [P1_Vendors] ([VENDORID] nvarchar(20) NOT NULL)", connection).ExecuteNonQuery();
				}
				ProjectManagerTests.NewHome();
				CultureInfo culture = Thread.CurrentThread.CurrentCulture;
				try
				{
					Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
					ProjectManager manager = ProjectManager.Instance;
					manager.Role = Role.Admin;
					UseDatabase(manager, server);
					DatabaseManager database = manager.DatabaseManager;

					Assert.InRange(database.GetDatabaseSize().size, 0.005, 0.5);
					Assert.Equal(0, database.GetNumRows("P1_Vendors"));
				}
				finally
				{
					Thread.CurrentThread.CurrentCulture = culture;
					ProjectManagerTests.ForgetHome();
				}
			}
		}
	}
}

using System.Data.SqlClient;
using System.IO;
using Bob;
using DalmeVia.Common;
using Xunit;

namespace Enterprise.Tests
{
	/// <summary>
	/// The learning (feedback) database of a Bob application on the SQL Server stand-in, as the
	/// application prepares it before its first document.
	/// </summary>
	public class FeedbackDatabaseTests
	{
		[Fact]
		public void PreparingALearningApplicationLaysTheFeedbackTablesInItsDatabase()
		{
			using (SqlServerStandIn server = SqlServerStandIn.Start())
			{
				using (var connection = new SqlConnection(server.ConnectionString()))
				{
					connection.Open();
					new SqlCommand("CREATE DATABASE [Feedback]", connection).ExecuteNonQuery();
				}
				string dir = TestFiles.NewFolder();
				var application = new BobApplication(new[] { "de-DE" }) { BobFunctions = new BobFunction[] { new BarcodeFunction("DocumentCode", new BarcodeParams()) } };
				using (var feedback = new SqlConnection(server.ConnectionString("Feedback")))
				{
					feedback.Open();
					application.Prepare("Invoices", Path.Combine(dir, "RdaProject.rpj"), dir, feedback);

					var tables = new SqlCommand("SELECT name FROM sys.tables ORDER BY name", feedback);
					var names = new System.Collections.Generic.List<string>();
					using (SqlDataReader reader = tables.ExecuteReader())
					{
						while (reader.Read())
							names.Add(reader.GetString(0));
					}
					Assert.Equal(new[] { "FB_Param", "FB_ProfileBlob", "FB_RelTri", "FB_TempPools", "FB_UsageCounter" }, names);
				}
			}
		}

		[Fact]
		public void AnEmptyModelTextAfterAFilledOneComesBackEmptyFromTheModelExport()
		{
			using (SqlServerStandIn server = SqlServerStandIn.Start())
			{
				using (var connection = new SqlConnection(server.ConnectionString()))
				{
					connection.Open();
					new SqlCommand("CREATE DATABASE [Feedback]", connection).ExecuteNonQuery();
				}
				using (var feedback = new SqlConnection(server.ConnectionString("Feedback")))
				{
					feedback.Open();
					ContSelfAdapt.Project.FB_DBsExist(feedback);
					// two models the learning left for the application, the second with an empty text
					new SqlCommand("INSERT INTO [FB_Param] ([AppName], [M_Id], [U_Id], [IsCharParam], [ParamChar], [Conf], [Version], [ChangeCount]) VALUES ('Invoices', 1, 0, 1, N'model', 0, 0, 0);" +
						"INSERT INTO [FB_Param] ([AppName], [M_Id], [U_Id], [IsCharParam], [ParamChar], [Conf], [Version], [ChangeCount]) VALUES ('Invoices', 2, 0, 1, N'', 0, 0, 0)", feedback).ExecuteNonQuery();
					string backup = TestFiles.NewFolder();

					ContSelfAdapt.Project.ExportData("Invoices", feedback, backup);
					ContSelfAdapt.Project.ImportData("Invoices", feedback, backup);

					Assert.Equal("", new SqlCommand("SELECT [ParamChar] FROM [FB_Param] WHERE [AppName] = 'Invoices' AND [M_Id] = 2", feedback).ExecuteScalar());
				}
			}
		}
	}
}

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
	}
}

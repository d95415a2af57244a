using System.Collections.Generic;
using System.Data.SqlClient;
using CaptureEngines.IEE.DirectStorage;
using Xunit;

namespace Enterprise.Tests
{
	/// <summary>
	/// The direct storage (169), a library that nothing in the suite calls: its Entity Framework
	/// model on the SQL Server stand-in, as a caller would use it.
	/// </summary>
	public class DirectStorageTests
	{
		[Fact]
		public void TheDirectStorageCreatesItsDatabaseStoresAProfileAndReadsItBack()
		{
			using (SqlServerStandIn server = SqlServerStandIn.Start())
			{
				IDirectStorage storage = DirectStorageManager.Create(new SqlConnection(server.ConnectionString("DirectStorage")));
				DirectStorageManager manager = (DirectStorageManager)storage;
				manager.Database.Create();

				storage.CreateProfile("S1", "Invoices", new byte[] { 1, 2, 3 });

				Assert.Equal(new byte[] { 1, 2, 3 }, storage.GetProfileData("S1", "Invoices"));
				Assert.Equal(new[] { "Invoices" }, storage.GetAllProfileIDs("S1"));
				Assert.Throws<DirectStorageException>(() => storage.GetProfileData("S2", "Invoices"));

				// A second value for an element of the session replaces the first.
				storage.SetTempData("S1", "Session", new KeyValues { { "page", new byte[] { 4 } } });
				storage.SetTempData("S1", "Session", new KeyValues { { "page", new byte[] { 5 } } });
				Assert.Equal(new byte[] { 5 }, storage.GetTempData("S1", "Session", new List<string> { "page" })["page"]);
			}
		}
	}
}

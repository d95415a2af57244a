using System.Collections.Generic;
using System.IO;
using DrabeTix.SnapMatch.Core;
using Xunit;

namespace Enterprise.Tests
{
	public class SnapMatchCoreTests
	{
		static CoreParameters VendorColumns()
		{
			CoreParameters parameters = new CoreParameters();
			parameters.Columns.Add(new Column("Id", false));
			parameters.Columns.Add(new Column("Name", true));
			parameters.Columns.Add(new Column("Street", true));
			parameters.Columns.Add(new Column("City", true));
			parameters.ReplaceStrings.SetDefault();
			return parameters;
		}

		static void AddVendors(IInitialization init)
		{
			init.BeginInit();
			init.AddRecord("V100", 0, new[] { "V100", "Miller Hardware Supplies", "Oak Street 12", "Springfield" });
			init.AddRecord("V200", 1, new[] { "V200", "Northwind Office Furniture", "Harbour Road 7", "Portsmouth" });
			init.AddRecord("V300", 2, new[] { "V300", "Bluebird Bakery", "Market Square 3", "Lakeside" });
			init.EndInit();
		}

		[Fact]
		public void IndexedRecordIsFoundFromDocumentText()
		{
			ICoreFactory factory = CoreFactory.Create(VendorColumns());
			AddVendors(factory.GetInitializationInterface());

			List<MatchResult> results = factory.GetRunInterface().FindData(
				new MatchInput("INVOICE\nNorthwind Office Furniture\nHarbour Road 7\nPortsmouth\nTotal 120.00"));

			Assert.NotEmpty(results);
			Assert.Equal("V200", results[0].RecordName);
		}

		[Fact]
		public void SavedIndexLoadsAndStillMatches()
		{
			ICoreFactory factory = CoreFactory.Create(VendorColumns());
			AddVendors(factory.GetInitializationInterface());
			string file = Path.Combine(TestFiles.NewFolder(), "index.bin");
			using (FileStream stream = File.Create(file))
			{
				factory.GetPersistenceInterface().Save(stream);
			}

			ICoreFactory loaded = CoreFactory.Create(new CoreParameters());
			using (FileStream stream = File.OpenRead(file))
			{
				CoreParameters parameters = loaded.GetPersistenceInterface().Load(stream);
				Assert.Equal(4, parameters.Columns.Count);
			}
			List<MatchResult> results = loaded.GetRunInterface().FindData(new MatchInput("Bluebird Bakery, Market Square 3, Lakeside"));

			Assert.Equal("V300", results[0].RecordName);
		}
	}
}

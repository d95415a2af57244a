using System.Collections.Generic;
using System.IO;
using System.Text;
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

		static readonly string[][] Vendors =
		{
			new[] { "V100", "Miller Hardware Supplies", "Oak Street 12", "Springfield" },
			new[] { "V200", "Northwind Office Furniture", "Harbour Road 7", "Portsmouth" },
			new[] { "V300", "Bluebird Bakery", "Market Square 3", "Lakeside" },
		};

		static void AddVendors(IInitialization init)
		{
			init.BeginInit();
			for (int i = 0; i < Vendors.Length; i++)
			{
				init.AddRecord(Vendors[i][0], i, Vendors[i]);
			}
			init.EndInit();
		}

		[Fact]
		public void IndexedRecordIsFoundFromDocumentTextWithOcrSlipsAndItsCellsAreFilledIn()
		{
			ICoreFactory factory = CoreFactory.Create(VendorColumns());
			AddVendors(factory.GetInitializationInterface());
			IRun run = factory.GetRunInterface();
			MatchInput input = new MatchInput("INVOICE\nNorthwlnd Offce Furniture\nHarbour Raod 7\nPortsmouth\nTotal 120.00");

			List<MatchResult> results = run.FindData(input);
			Assert.Equal("V200", results[0].RecordName);
			Assert.Null(results[0].MatchCellResults);

			run.GetCellsToRecordIdCallBack = id => Vendors[id];
			results = run.FindData(input);
			Assert.Equal("V200", results[0].RecordName);
			Assert.Equal(4, results[0].MatchCellResults.Count);
			Assert.Equal("Northwind Office Furniture", results[0].MatchCellResults[1].RecordValue);
			Assert.Equal("Northwlnd Offce Furniture", results[0].MatchCellResults[1].FoundValue);
		}

		[Fact]
		public void ReplaceStringThatInsertsTextLeavesTheFoundValuesInPlace()
		{
			CoreParameters parameters = VendorColumns();
			parameters.ReplaceStrings.Add(new ReplaceString("REGEX:(?=[0-9])", " "));
			ICoreFactory factory = CoreFactory.Create(parameters);
			AddVendors(factory.GetInitializationInterface());
			IRun run = factory.GetRunInterface();
			run.GetCellsToRecordIdCallBack = id => Vendors[id];

			List<MatchResult> results = run.FindData(new MatchInput("INVOICE 2024\nNorthwind Office Furniture\nHarbour Road 7\nPortsmouth"));

			Assert.Equal("V200", results[0].RecordName);
			Assert.Equal("Northwind Office Furniture", results[0].MatchCellResults[1].FoundValue);
		}

		[Fact]
		public void RecordsAreTransformedLikeDocuments()
		{
			// Records go into the index through TransformStringNoBackTransform, documents are read
			// through TransformString: both must give one text.
			TransformString document = new TransformString("Oak    Street");
			TransformStringNoBackTransform record = new TransformStringNoBackTransform("Oak    Street");
			document.Replace("  ", " ");
			record.Replace("  ", " ");

			Assert.Equal("Oak  Street", document.ToString());
			Assert.Equal(document.ToString(), record.ToString());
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

		[Fact]
		public void DocumentsAdaptionKeepsFeaturesSeenInFiveDocumentsAcrossSaveAndLoad()
		{
			ICoreFactory factory = CoreFactory.Create(VendorColumns());
			IDocumentsAdaption adaption = factory.GetDocumentsAdaptionInterface();
			for (int i = 0; i < 5; i++)
			{
				adaption.AddDocument("Invoice number " + i + " payable within 30 days");
			}
			adaption.AddDocument("Delivery note");
			MemoryStream saved = new MemoryStream();
			adaption.Save(saved);

			IDocumentsAdaption loaded = CoreFactory.Create(VendorColumns()).GetDocumentsAdaptionInterface();
			saved.Position = 0;
			loaded.Load(saved);
			StringWriter stopFeatures = new StringWriter();
			loaded.WriteStopFeatures(stopFeatures);
			saved.Position = 0;

			Assert.Contains("Documents Count 6", loaded.GetTextInformation(saved));
			Assert.Contains("\t5", stopFeatures.ToString());
			Assert.DoesNotContain("\t1", stopFeatures.ToString());
		}

		[Fact]
		public void LoadRefusesAStreamThatIsNoIndex()
		{
			IPersistence persistence = CoreFactory.Create(new CoreParameters()).GetPersistenceInterface();

			MemoryStream otherVersion = new MemoryStream();
			otherVersion.Write(new byte[] { 15, 0, 15, 0 }, 0, 4);
			byte[] header = Encoding.Unicode.GetBytes("IndexVersion199");
			otherVersion.Write(header, 0, header.Length);
			otherVersion.Position = 0;

			Assert.Throws<InvalidDataException>(() => persistence.Load(otherVersion));
			Assert.Throws<InvalidDataException>(() => persistence.Load(new MemoryStream(new byte[] { 3, 0, 0, 0 })));
		}
	}
}

using System.IO;
using System.Linq;
using Bob;
using DalmeVia.Common;
using Repository;
using ZENRATOR.Table;
using Xunit;

namespace Enterprise.Tests
{
	public class TableFunctionTests
	{
		static BobRuntimeDocument Extract(BobApplication application, LocalRepo repo, string request, byte[] page, string dseCacheDir, string resultDir)
		{
			var input = new IXRARIX.Base.Content { Name = "page", FileName = "page.tif", MimeType = "image/tiff", BinaryData = page };
			return application.Extract("Invoice", new[] { input }, repo, "profile", "session", request, resultDir, resultDir, dseCacheDir, null, null, false);
		}

		static BobTableResult.BobTableRow Row(int y, string quantity, string description, string amount)
		{
			return new BobTableResult.BobTableRow { Cells = new BobResult[] {
				new BobStringResult("Quantity", quantity, 0, PlainFieldFunctionTests.Zone(100, y, quantity.Length)),
				new BobStringResult("Description", description, 0, PlainFieldFunctionTests.Zone(300, y, description.Length)),
				new BobStringResult("Amount", amount, 0, PlainFieldFunctionTests.Zone(1100, y, amount.Length)) } };
		}

		static string[][] Rows(BobTableResult table)
		{
			return table.Items.Select(r => new[] { "Quantity", "Description", "Amount" }.Select(c => r.Cells.Single(x => x.Name == c).ToString()).ToArray()).ToArray();
		}

		[Fact]
		public void TableFunctionLearnsTheValidatedItemTableAndReadsTheRowsOfTheNextInvoice()
		{
			// The first invoice's item table is extracted with nothing learned: no rows. Its
			// validated rows are learned, and the next invoice of that layout gives its own rows,
			// also when read back from the written cloud result.
			string cache = TestFiles.NewFolder();
			var application = PlainFieldFunctionTests.Application();
			var table = new TableFunction(application.NormFieldManager, "Items", new Bob.TableParams(), new[] {
				new TableItemParams("Quantity", TableItemType.Decimal), new TableItemParams("Description", TableItemType.Description), new TableItemParams("Amount", TableItemType.Amount) });
			application.BobFunctions = new BobFunction[] { table };
			var repo = new LocalRepo();
			byte[] first = PlainFieldFunctionTests.Page(cache,
				(100, 300, "Qty"), (300, 300, "Description"), (1100, 300, "Amount"),
				(100, 350, "2"), (300, 350, "Office chair black"), (1100, 350, "240,00"),
				(100, 400, "1"), (300, 400, "Desk oak"), (1100, 400, "410,00"),
				(100, 450, "4"), (300, 450, "Shelf white"), (1100, 450, "196,00"),
				(700, 550, "Total: 846,00 EUR"));

			Assert.Empty(((BobTableResult)Extract(application, repo, "request1", first, cache, TestFiles.NewFolder()).BobResultDict[table]).Items);

			var validated = new BobTableResult("Items") { Items = new[] { Row(350, "2", "Office chair black", "240,00"), Row(400, "1", "Desk oak", "410,00"), Row(450, "4", "Shelf white", "196,00") } };
			application.Learn(repo, "profile", "session", "request1", new BobCloudResult(new BobResult[] { validated }, "ValidationResult"));

			byte[] second = PlainFieldFunctionTests.Page(cache,
				(100, 300, "Qty"), (300, 300, "Description"), (1100, 300, "Amount"),
				(100, 350, "3"), (300, 350, "Lamp steel"), (1100, 350, "87,00"),
				(100, 400, "10"), (300, 400, "Folder blue"), (1100, 400, "25,90"),
				(700, 500, "Total: 112,90 EUR"));
			string dir = TestFiles.NewFolder();
			var result = (BobTableResult)Extract(application, repo, "request2", second, cache, dir).BobResultDict[table];

			var expected = new[] { new[] { "3", "Lamp steel", "87,00" }, new[] { "10", "Folder blue", "25,90" } };
			Assert.Equal(expected, Rows(result));
			var cloud = (BobCloudResult)Serializer.DeserializeFromXmlString(File.ReadAllText(Path.Combine(dir, "cloudResult.xml")), typeof(BobCloudResult), null, null);
			Assert.Equal(expected, Rows((BobTableResult)table.ReadCloudResult(cloud.GetResult("Items"))));
		}
	}
}

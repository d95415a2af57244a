using System.IO;
using System.Linq;
using Bob;
using DalmeVia.Common;
using DeliveryApplication = Bob.DeliveryApplication;
using OrderApplication = Bob.OrderApplication;
using Repository;
using Xunit;

namespace Enterprise.Tests
{
	public class DeliveryAndOrderApplicationTests
	{
		/// <summary>
		/// Extracts a document of the one layout, its number in the header line and its item
		/// table's rows under the columns' headings (and a footer line, if any), through the
		/// application; gives the results found and as read back from the written cloud result.
		/// </summary>
		static (BobRuntimeDocument Document, BobCloudResult Cloud) Extract(BobApplication application, LocalRepo repo, string request, string header, string footer, (int X, string Heading)[] columns, params string[][] rows)
		{
			string dir = TestFiles.NewFolder();
			var lines = new[] { (100, 100, header) }.Concat(footer == null ? new (int, int, string)[0] : new[] { (100, 1100, footer) }).Concat(columns.Select(c => (c.X, 300, c.Heading)))
				.Concat(rows.SelectMany((r, i) => r.Select((cell, c) => (columns[c].X, 350 + 50 * i, cell)))).ToArray();
			var input = new IXRARIX.Base.Content { Name = "page", FileName = "page.tif", MimeType = "image/tiff", BinaryData = PlainFieldFunctionTests.Page(dir, lines) };
			BobRuntimeDocument document = application.Extract("Delivery", new[] { input }, repo, "profile", "session", request, dir, dir, dir, null, null, false);
			return (document, (BobCloudResult)Serializer.DeserializeFromXmlString(File.ReadAllText(Path.Combine(dir, "cloudResult.xml")), typeof(BobCloudResult), null, null));
		}

		static BobTableResult Items((int X, string Heading)[] columns, string[] names, params string[][] rows)
		{
			return new BobTableResult("Items") { Items = rows.Select((r, i) => new BobTableResult.BobTableRow { Cells = r.Select((cell, c) =>
				(BobResult)new BobStringResult(names[c], cell, 0, PlainFieldFunctionTests.Zone(columns[c].X, 350 + 50 * i, cell.Length))).ToArray() }).ToArray() };
		}

		static string[][] Rows(BobResult table, string[] names)
		{
			return ((BobTableResult)table).Items.Select(r => names.Select(c => r.Cells.Single(x => x.Name == c).ToString()).ToArray()).ToArray();
		}

		/// <summary>
		/// Learns the validated number, date and items of a first document (of 20.11.2026) and
		/// extracts the next one (of 02.12.2026); checks its number, date and items (as
		/// normalised) read back from the cloud result, the items also as found; gives the next
		/// document.
		/// </summary>
		internal static BobRuntimeDocument LearnAndReadNext(BobApplication application, string numberField, string dateField, string firstNumber, string nextNumber, string header, (int X, string Heading)[] columns, string[] names, string[][] first, string[][] next, string[][] expected, string footer = null)
		{
			var normalisation = new System.Xml.XmlDocument();
			normalisation.Load(Path.Combine(Path.GetDirectoryName(typeof(BobApplication).Assembly.Location), "pluginsBob", "BobTemplates", "configurationBobTemplate.xml"));
			// As the host hands in the template with the project's rules: those that the
			// application's functions installed.
			System.Xml.XmlDocument rules = application.NormFieldManager.CreateConfigurationXml();
			application.InitNormFieldManager(normalisation);
			application.NormFieldManager.Init(rules);
			var repo = new LocalRepo();
			Extract(application, repo, "request1", header + firstNumber + " Date: 20.11.2026", footer, columns, first);
			application.Learn(repo, "profile", "session", "request1", new BobCloudResult(new BobResult[] {
				new BobStringResult(numberField, firstNumber, 0, PlainFieldFunctionTests.Zone(100 + header.Length * 20, 100, firstNumber.Length)),
				new BobDateResult(new BobStringResult(dateField, "20.11.2026", 0, PlainFieldFunctionTests.Zone(100 + (header.Length + firstNumber.Length + 7) * 20, 100, 10)), new System.DateTime(2026, 11, 20), "DMY"),
				Items(columns, names, first) }, "ValidationResult"));

			var result = Extract(application, repo, "request2", header + nextNumber + " Date: 02.12.2026", footer, columns, next);

			BobFunction items = application.BobFunctions.Single(f => f.Name == "Items"), number = application.BobFunctions.Single(f => f.Name == numberField), date = application.BobFunctions.Single(f => f.Name == dateField);
			Assert.Equal(expected, Rows(result.Document.BobResultDict[items], names));
			Assert.Equal(expected, Rows(items.ReadCloudResult(result.Cloud.GetResult("Items")), names));
			Assert.Equal(nextNumber, number.ReadCloudResult(result.Cloud.GetResult(numberField)).ToString());
			Assert.Equal(new System.DateTime(2026, 12, 2), ((BobDateResult)date.ReadCloudResult(result.Cloud.GetResult(dateField))).DateTime);
			return result.Document;
		}

		[Fact]
		public void DeliveryApplicationLearnsTheValidatedDeliveryNoteAndReadsTheNextOnesNumberDateAndItems()
		{
			// The first delivery note's validated number, date and item rows (position, material,
			// quantity, unit) are learned; the next note of the layout gives its own.
			var next = new[] { new[] { "10", "MAT-1234", "5", "PCE" }, new[] { "20", "MAT-5678", "40", "KG" }, new[] { "30", "MAT-9012", "7", "PCE" } };
			LearnAndReadNext(new DeliveryApplication(new[] { "de-DE" }), "DeliveryNumber", "DeliveryDate", "DN-1001", "DN-1002", "Delivery note no. ",
				new[] { (100, "Pos"), (300, "Material"), (700, "Qty"), (900, "Unit") }, new[] { "Position", "MaterialNumber", "Quantity", "Unit" },
				new[] { new[] { "10", "MAT-4711", "12", "PCE" }, new[] { "20", "MAT-0815", "3", "KG" } }, next, next);
		}

		[Fact]
		public void OrderApplicationLearnsTheValidatedOrderAndReadsTheNextOnesNumberDateAndPricedItems()
		{
			// The same through the order application, whose items also carry unit prices and
			// amounts, their decimal separators unified by the document's decimal normaliser.
			LearnAndReadNext(new OrderApplication(new[] { "de-DE" }), "OrderNumber", "DocumentDate", "PO-4711", "PO-4712", "Purchase order no. ",
				new[] { (100, "Pos"), (250, "Material"), (550, "Qty"), (700, "Unit"), (900, "Price"), (1150, "Amount") },
				new[] { "Position", "MaterialNumber", "Quantity", "Unit", "UnitPrice", "Amount" },
				new[] { new[] { "10", "MAT-4711", "12", "PCE", "12,50", "150,00" }, new[] { "20", "MAT-0815", "3", "KG", "4,20", "12,60" } },
				new[] { new[] { "10", "MAT-1234", "5", "PCE", "8,00", "40,00" }, new[] { "20", "MAT-5678", "40", "KG", "1,25", "50,00" }, new[] { "30", "MAT-9012", "7", "PCE", "3,10", "21,70" } },
				new[] { new[] { "10", "MAT-1234", "5", "PCE", "8.00", "40.00" }, new[] { "20", "MAT-5678", "40", "KG", "1.25", "50.00" }, new[] { "30", "MAT-9012", "7", "PCE", "3.10", "21.70" } });
		}
	}
}

using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Bob;
using DalmeVia.Common;
using BobInvoiceApplication = Bob.BobInvoiceApplication;
using Repository;
using Xunit;

namespace Enterprise.Tests
{
	public class InvoiceApplicationTests
	{
		static readonly (int X, string Heading)[] Columns = { (100, "Material"), (500, "Qty"), (700, "Unit"), (900, "Price"), (1150, "Amount") };
		static readonly string[] Names = { "MaterialNumber", "Quantity", "Unit", "UnitPrice", "Amount" };

		static BobInvoiceApplication Application()
		{
			var application = new BobInvoiceApplication(new[] { "de-DE" });
			var normalisation = new System.Xml.XmlDocument();
			normalisation.Load(Path.Combine(Path.GetDirectoryName(typeof(BobApplication).Assembly.Location), "pluginsBob", "BobTemplates", "configurationBobTemplate.xml"));
			// As the host hands in the template with the project's rules: those that the
			// application's functions installed.
			System.Xml.XmlDocument rules = application.NormFieldManager.CreateConfigurationXml();
			application.InitNormFieldManager(normalisation);
			application.NormFieldManager.Init(rules);
			return application;
		}

		/// <summary>
		/// Extracts an invoice page through the application: its number and date in the header
		/// line, its items under the columns' headings, its net, VAT and total lines, and the
		/// fields the recognition kernel found (index); gives the results as read back from the
		/// written cloud result.
		/// </summary>
		static Func<string, BobResult> Extract(BobApplication application, LocalRepo repo, string request, string number, string date, string[][] rows, string net, string vat, string total, XElement index)
		{
			string dir = TestFiles.NewFolder();
			var lines = new[] { (100, 100, "Invoice no. " + number + " Date: " + date) }.Concat(Columns.Select(c => (c.X, 300, c.Heading)))
				.Concat(rows.SelectMany((r, i) => r.Select((cell, c) => (Columns[c].X, 350 + 50 * i, cell))).Where(l => l.Item3 != ""))
				.Concat(new[] { (700, 600, "Net amount EUR " + net), (700, 650, "VAT 19 % " + vat), (700, 700, "Total EUR " + total) }).ToArray();
			var input = new IXRARIX.Base.Content { Name = "page", FileName = "page.tif", MimeType = "image/tiff", BinaryData = PlainFieldFunctionTests.Page(dir, index, lines) };
			application.Extract("Invoice", new[] { input }, repo, "profile", "session", request, dir, dir, dir, null, null, false);
			var cloud = (BobCloudResult)Serializer.DeserializeFromXmlString(File.ReadAllText(Path.Combine(dir, "cloudResult.xml")), typeof(BobCloudResult), null, null);
			return name => application.BobFunctions.Single(f => f.Name == name).ReadCloudResult(cloud.GetResult(name));
		}

		static string[][] Rows(BobResult table, params string[] names)
		{
			return ((BobTableResult)table).Items.Select(r => names.Select(c => r.Cells.SingleOrDefault(x => x.Name == c)?.ToString() ?? "").ToArray()).ToArray();
		}

		static BobStringResult At(string name, string value, int x, int y, int chars)
		{
			return new BobStringResult(name, value, 0, PlainFieldFunctionTests.Zone(x, y, chars));
		}

		/// <summary>A field the recognition kernel found, as its result index holds it.</summary>
		internal static XElement Found(string name, string value, int x, int y)
		{
			return new XElement("regexp", new XElement("name", name), new XElement("value", value), new XElement("state", "ok"), new XElement("confidence", "90"), new XElement("box", x + " " + y + " " + value.Length * 20 + " 30"));
		}

		[Fact]
		public void InvoiceApplicationLearnsTheValidatedInvoiceAndReadsTheNextOnesHeaderAmountsAndItems()
		{
			// The first invoice's validated number, date, amount block (net, total and its one VAT
			// block) and items are learned; the next invoice of the layout gives its own. The
			// kernel found a split-payment note on it (marked X), no tax-invoice note.
			BobInvoiceApplication application = Application();
			var repo = new LocalRepo();
			var first = new[] { new[] { "MAT-4711", "12", "PCE", "12,50", "150,00" }, new[] { "MAT-0815", "3", "KG", "4,20", "12,60" } };
			Extract(application, repo, "request1", "INV-1001", "20.11.2026", first, "162,60", "30,89", "193,49", new XElement("index"));
			application.Learn(repo, "profile", "session", "request1", new BobCloudResult(new BobResult[] {
				At("InvoiceNumber", "INV-1001", 340, 100, 8),
				new BobDateResult(At("InvoiceDate", "20.11.2026", 640, 100, 10), new DateTime(2026, 11, 20), "DMY"),
				new BobAmountBlockResult("InvoiceAmountBlock") {
					TotalAmount = new BobAmountResult(At("Total", "193,49 EUR", 900, 700, 6)),
					NetAmount = new BobAmountResult(At("Net", "162,60 EUR", 1000, 600, 6)),
					TaxBlocks = new[] { new BobTaxBlock(new[] { At("Net", "162,60 EUR", 1000, 600, 6), At("Vat", "30,89 EUR", 880, 650, 5), At("VatRate", "19", 780, 650, 2), At("Total", "193,49 EUR", 900, 700, 6) }) } },
				new BobTableResult("Items") { Items = first.Select((r, i) => new BobTableResult.BobTableRow { Cells = r.Select((cell, c) => (BobResult)At(Names[c], cell, Columns[c].X, 350 + 50 * i, cell.Length)).ToArray() }).ToArray() } },
				"ValidationResult"));

			var next = new[] { new[] { "MAT-1234", "5", "PCE", "8,00", "40,00" }, new[] { "MAT-5678", "40", "KG", "1,25", "50,00" } };
			var read = Extract(application, repo, "request2", "INV-1002", "02.12.2026", next, "90,00", "17,10", "107,10", new XElement("index", Found("SplitPayment", "split payment", 100, 800)));

			Assert.Equal("INV-1002", read("InvoiceNumber").ToString());
			Assert.Equal(new DateTime(2026, 12, 2), ((BobDateResult)read("InvoiceDate")).DateTime);
			var amounts = (BobAmountBlockResult)read("InvoiceAmountBlock");
			Assert.Equal(new[] { 90.00m, 107.10m }, new[] { amounts.NetAmount.DecimalValue, amounts.TotalAmount.DecimalValue });
			Assert.Equal(new[] { 19m, 17.10m }, new[] { amounts.TaxBlocks[0].VatRate.DecimalValue, amounts.TaxBlocks[0].VatAmount.DecimalValue });
			Assert.Equal(new[] { new[] { "MAT-1234", "5", "PCE", "8.00", "40.00" }, new[] { "MAT-5678", "40", "KG", "1.25", "50.00" } }, Rows(read("Items"), Names));
			Assert.Equal("X", read("SplitPayment").ToString());
			Assert.Equal("", read("TaxInvoice").ToString());
		}

		[Fact]
		public void InvoiceTableTakesTheKernelsItemRowsWithTheirQualifiersAndDropsItsInternalRows()
		{
			// With nothing learned, the items are the kernel's invoice item table: its simple row,
			// its discount row (qualifier Discount); its subtotal row is the kernel's own and goes.
			var rows = new[] { new[] { "MAT-4711", "12", "PCE", "12,50", "150,00" }, new[] { "Rabatt", "", "", "", "15,00" }, new[] { "Zwischensumme", "", "", "", "135,00" } };
			var types = new[] { "simple", "discount", "subtotal" };
			var read = Extract(Application(), new LocalRepo(), "request1", "INV-1001", "20.11.2026", rows, "135,00", "25,65", "160,65", new XElement("index",
				new XElement("table", new XElement("name", "InvoiceItems"), new XElement("state", "ok"), new XElement("box", "100 350 1200 150"),
					rows.Select((r, i) => new XElement("row", new XElement("state", "ok"), new XElement("box", "100 " + (350 + 50 * i) + " 1200 30"),
						Found("ItemType", types[i], 0, 350 + 50 * i), Found("ItemMaterialNumber", r[0], 100, 350 + 50 * i), Found("ItemAmount", r[4], 1150, 350 + 50 * i))))));

			Assert.Equal(new[] { new[] { "MAT-4711", "150.00", "" }, new[] { "Rabatt", "15.00", "Discount" } }, Rows(read("Items"), "MaterialNumber", "Amount", "ItemQualifier"));
		}
	}
}

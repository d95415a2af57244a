using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Xml.Linq;
using Bob;
using Repository;
using Xunit;

namespace Enterprise.Tests
{
	public class PlainFieldFunctionTests
	{
		const int CharWidth = 20, LineHeight = 30;

		/// <summary>
		/// A page image and, in the recognition server's cache, its full text: the given lines of
		/// words at their positions (x, y of the line; characters 20 pixels wide), as text lines
		/// and as words.
		/// </summary>
		internal static byte[] Page(string dseCacheDir, params (int X, int Y, string Text)[] lines)
		{
			return Page(dseCacheDir, new XElement("index"), lines);
		}

		/// <param name="index">The fields the recognition kernel's operators found on the page.</param>
		internal static byte[] Page(string dseCacheDir, XElement index, params (int X, int Y, string Text)[] lines)
		{
			// The letterhead and footer that make both pages one layout.
			lines = lines.Concat(new[] {
				(100, 20, "Northwind Office Furniture Limited Harbour Road Portsmouth England"),
				(100, 900, "Please transfer the amount within thirty days to the account named above"),
				(100, 950, "Thank you for your order and kind regards from the whole Northwind team") }).ToArray();
			byte[] image;
			using (var sheet = new Bitmap(1700, 1200))
			using (Graphics g = Graphics.FromImage(sheet))
			using (var stream = new MemoryStream())
			{
				g.Clear(Color.White);
				g.DrawString(string.Join(" ", lines.Select(l => l.Text)), new Font(FontFamily.GenericMonospace, 10), Brushes.Black, 10, 10);
				sheet.Save(stream, ImageFormat.Tiff);
				image = stream.ToArray();
			}
			var characterDetails = new XElement("characterdetails");
			foreach (var line in lines)
			{
				var lineElement = new XElement("line", new XElement("value", line.Text), Box(line.X, line.Y, line.Text.Length * CharWidth));
				int x = line.X;
				foreach (string word in line.Text.Split(' '))
				{
					lineElement.Add(new XElement("geoword", new XElement("value", word), Box(x, line.Y, word.Length * CharWidth),
						new XElement("logword", word.Select((c, i) => new XElement("char", Box(x + i * CharWidth, line.Y, CharWidth), new XElement("choices", "1 " + c + " 100"))))));
					x += (word.Length + 1) * CharWidth;
				}
				characterDetails.Add(lineElement);
			}
			var result = new XElement("drabetix", new XElement("result",
				new XElement("image", new XElement("box", "0 0 1700 1200"), new XElement("resolution", new XElement("x", "1"), new XElement("y", "1")),
					new XElement("transform", new XElement("offset", new XElement("x", "0"), new XElement("y", "0")),
						new XElement("stepx", new XElement("x", "1"), new XElement("y", "0")), new XElement("stepy", new XElement("x", "0"), new XElement("y", "1")))),
				index,
				new XElement("belravel", new XElement("ocr", new XElement("value", string.Join("\n", lines.Select(l => l.Text))),
					lines.Select(l => new XElement("line", new XElement("value", l.Text), Box(l.X, l.Y, l.Text.Length * CharWidth), new XElement("ocrquality", "100"))), characterDetails))));
			using (var md5 = MD5.Create())
				result.Save(Path.Combine(dseCacheDir, BitConverter.ToString(md5.ComputeHash(image)).Replace("-", "") + ".xml"));
			return image;
		}

		static XElement Box(int x, int y, int width)
		{
			return new XElement("box", x + " " + y + " " + width + " " + LineHeight);
		}

		internal static Rectangle Zone(int x, int y, int chars)
		{
			return new Rectangle(x, y, chars * CharWidth, LineHeight);
		}

		static BobRuntimeDocument Extract(BobApplication application, LocalRepo repo, string request, byte[] page, string dseCacheDir)
		{
			string dir = TestFiles.NewFolder();
			var input = new IXRARIX.Base.Content { Name = "page", FileName = "page.tif", MimeType = "image/tiff", BinaryData = page };
			return application.Extract("Invoice", new[] { input }, repo, "profile", "session", request, dir, dir, dseCacheDir, null, null, false);
		}

		internal static BobApplication Application(params BobFunction[] functions)
		{
			var application = new BobApplication(new[] { "de-DE" }) { BobFunctions = functions };
			var normalisation = new System.Xml.XmlDocument();
			normalisation.Load(Path.Combine(Path.GetDirectoryName(typeof(BobApplication).Assembly.Location), "pluginsBob", "BobTemplates", "configurationBobTemplate.xml"));
			application.InitNormFieldManager(normalisation);
			return application;
		}

		static BobStringsResult List(string name, string value, Rectangle zone)
		{
			return new BobStringsResult(name, new[] { new BobStringResult(name, value, 0, zone) });
		}

		static string[] Values(BobResult result)
		{
			return ((BobStringsResult)result).Elements.Select(e => e.ToString()).ToArray();
		}

		/// <summary>A kernel operator's field: its first value and the others as alternatives.</summary>
		static XElement Candidates(string operatorName, params (string Value, int X, int Y)[] values)
		{
			XElement field = Candidate(operatorName, values[0]);
			field.Add(new XElement("alternatives", values.Skip(1).Select(v => Candidate(operatorName, v))));
			return field;
		}

		static XElement Candidate(string operatorName, (string Value, int X, int Y) value)
		{
			return new XElement("regexp", new XElement("name", operatorName), new XElement("value", value.Value), new XElement("state", "ok"), new XElement("confidence", "90"),
				new XElement("box", value.X + " " + value.Y + " " + value.Value.Length * CharWidth + " " + LineHeight));
		}

		[Fact]
		public void IbanUrlAndTaxNumberFunctionsListTheCandidatesOfTheirKernelOperators()
		{
			// The list functions take the candidates that the recognition kernel's operators found
			// on the page; duplicates go, tax numbers are cleaned, and Spanish CIFs are kept only
			// with a valid check digit (A58818501 is, B12345678 is not).
			string cache = TestFiles.NewFolder();
			var iban = new IbanNumberFunction("IBAN", new IbanNumberParams());
			var url = new UrlFunction("Url", new UrlParams());
			var tax = new TaxNumberFunction("VatId", new TaxNumberParams());
			BobApplication application = Application(iban, url, tax);
			byte[] page = Page(cache, new XElement("index",
					Candidates("IBANCandidates", ("DE89370400440532013000", 220, 200), ("DE89370400440532013000", 220, 200), ("GB29NWBK60161331926819", 220, 250)),
					Candidates("URLAddresses", ("www.example.org", 200, 300)),
					Candidates("TaxNumberCandidates", ("DE123456789", 260, 400), (":de987654321", 260, 450), ("CIF_A-58818501", 260, 500), ("CIF_B-12345678", 260, 550))),
				(100, 200, "IBAN: DE89370400440532013000"),
				(100, 250, "IBAN: GB29NWBK60161331926819"),
				(100, 300, "Web: www.example.org"),
				(100, 400, "VAT-ID: DE123456789"),
				(100, 450, "VAT-ID: :de987654321"),
				(100, 500, "CIF: A-58818501"),
				(100, 550, "CIF: B-12345678"));

			var results = Extract(application, new LocalRepo(), "request1", page, cache).BobResultDict;

			Assert.Equal(new[] { "DE89370400440532013000", "GB29NWBK60161331926819" }, Values(results[iban]));
			Assert.Equal(new[] { "www.example.org" }, Values(results[url]));
			Assert.Equal(new[] { "DE123456789", "DE987654321", "A58818501" }, Values(results[tax]));
		}

		[Fact]
		public void DateAmountAndOrderNumberAreLearnedFromTheValidatedPageAndFoundOnTheNext()
		{
			// The first page is extracted with nothing learned: no value. The validated values are
			// learned (the date and amount by their syntax and the keywords around them, the order
			// number by its prefix), and the next page of the same layout gives its own values.
			string cache = TestFiles.NewFolder();
			var application = Application();
			var date = new DateFunction(application.NormFieldManager, "InvoiceDate");
			var amount = new AmountFunction(application.NormFieldManager, "Total");
			var order = new PONumberFunction("OrderNumber", new PONumberParams());
			application.BobFunctions = new BobFunction[] { date, amount, order };
			var repo = new LocalRepo();
			byte[] first = Page(cache,
				(100, 100, "Invoice 4711 Date: 20.11.2026 Delivery: 18.11.2026"),
				(100, 200, "Order: PO-4711 Customer: 20815"),
				(100, 300, "Net 1037,44 VAT 197,12 Total: 1234,56 EUR"));

			var results = Extract(application, repo, "request1", first, cache).BobResultDict;
			Assert.Equal("", results[date].ToString());
			Assert.Equal("", results[amount].ToString());
			Assert.Empty(Values(results[order]));

			application.Learn(repo, "profile", "session", "request1", new BobCloudResult(new BobResult[] {
				new BobDateResult(new BobStringResult("InvoiceDate", "20.11.2026", 0, Zone(380, 100, 10)), new DateTime(2026, 11, 20), "DMY"),
				new BobAmountResult(new BobStringResult("Total", "1234,56 EUR", 0, Zone(700, 300, 7))),
				List("OrderNumber", "PO-4711", Zone(240, 200, 7)) }, "ValidationResult"));

			byte[] second = Page(cache,
				(100, 100, "Invoice 4712 Date: 02.12.2026 Delivery: 28.11.2026"),
				(100, 200, "Order: PO-4712 Customer: 20815"),
				(100, 300, "Net 84,03 VAT 15,97 Total: 100,00 EUR"));
			results = Extract(application, repo, "request2", second, cache).BobResultDict;
			Assert.Equal(new[] { "PO-4712" }, Values(results[order]));
			// The date beside the learned "Date:" passes the date rules, and the amount is found
			// beside the learned "Total:" among the three amounts of its line and normalised.
			Assert.Equal(new DateTime(2026, 12, 2), ((BobDateResult)results[date]).DateTime);
			Assert.Equal("100,00", results[amount].RawResult);
			Assert.Equal(100.00m, ((BobDecimalResult)results[amount]).DecimalValue);
			Assert.Equal(Zone(640, 300, 6), results[amount].Zone);
		}

		[Fact]
		public void OrderNumberLearnedWithoutTheSingleValueFieldIsFoundOnTheNextPage()
		{
			// With the single-value subfield off, the list's own learner gives the order numbers.
			string cache = TestFiles.NewFolder();
			var order = new PONumberFunction("OrderNumber", new PONumberParams { UseSubStringField = false });
			BobApplication application = Application(order);
			var repo = new LocalRepo();
			Extract(application, repo, "request1", Page(cache, (100, 200, "Order: PO-4711 Customer: 20815")), cache);
			application.Learn(repo, "profile", "session", "request1", new BobCloudResult(new BobResult[] { List("OrderNumber", "PO-4711", Zone(240, 200, 7)) }, "ValidationResult"));

			var results = Extract(application, repo, "request2", Page(cache, (100, 200, "Order: PO-4712 Customer: 20815")), cache).BobResultDict;
			Assert.Equal(new[] { "PO-4712" }, Values(results[order]));
		}
	}
}

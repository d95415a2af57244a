using System;
using System.Drawing;
using System.Linq;
using System.Xml;
using Bob;
using DalmeVia.Common;
using DrabeTix.Data.Xml;
using Xunit;

namespace Enterprise.Tests
{
	public class BobResultsTests
	{
		[Fact]
		public void CloudResultSerialisesExtractedFieldsAndReadsThemBack()
		{
			// A date, an amount, an IBAN list and a tax number as the extraction functions give
			// them, gathered in the cloud result the runtime serialises, then read back by name.
			var date = new BobDateResult(new BobStringResult("InvoiceDate", "13.12.2026", 1, new Rectangle(10, 20, 80, 12)), new DateTime(2026, 12, 13), "DMY");
			var amount = new BobDecimalResult("TotalAmount", 1234.56m);
			var ibans = new BobStringsResult("IbanNumbers", new[] { new BobStringResult("0", "DE89370400440532013000", 1, new Rectangle(5, 300, 200, 12)) });
			var taxNumber = new BobStringResult("TaxNumber", "DE123456789", 1, new Rectangle(5, 320, 90, 12));

			XmlDocument xml = Serializer.Serialize(new BobCloudResult(new BobResult[] { date, amount, ibans, taxNumber }, "ExtractionResult"), true);
			var read = (BobCloudResult)Serializer.DeserializeFromXmlString(xml.OuterXml, typeof(BobCloudResult), null, null);

			Assert.Equal("ExtractionResult", read.name);
			Assert.Equal(new DateTime(2026, 12, 13), new BobDateResult((DateSerializationResult)read.GetResult("InvoiceDate")).DateTime);
			Assert.Equal(new Rectangle(10, 20, 80, 12), read.GetResult("InvoiceDate").Zone);
			Assert.Equal("DE123456789", new BobStringResult((StringSerializationResult)read.GetResult("TaxNumber")).Value);
			Assert.Equal(1234.56m, new BobDecimalResult((DecimalSerializationResult)read.GetResult("TotalAmount")).DecimalValue);
			var readIbans = new BobStringsResult((StringsSerializationResult)read.GetResult("IbanNumbers"));
			Assert.Equal("DE89370400440532013000", ((BobStringResult)readIbans.Elements.Single()).Value);
		}

		[Fact]
		public void AListReadBackFromItsCompactFieldsKeepsItsFoundValuesValid()
		{
			// An IBAN list the list function found, stored as the compact fields of the temp data
			// and read back from them as the learning does.
			var ibans = new BobStringsResult("IbanNumbers", new[] { new BobStringResult("0", "DE89370400440532013000", 1, new Rectangle(5, 300, 200, 12)) });

			var read = new BobStringsResult(ibans.ToCompactFields(), "IbanNumbers");

			Assert.Equal(BobResultState.Ok, read.Elements.Single().State);
		}

		[Fact]
		public void AnAmountBlockReadBackFromTheDataPoolDerivesTheRateOfATaxLineWithoutOne()
		{
			// The amount block's tax line as the extraction wrote it to the document (net 100, VAT 19,
			// no rate printed), read back from the data pool as the amount block function does.
			DataPool pool = new DataPool();
			Document invoice = new Document(pool, "Invoice");
			pool.RootNode.Documents.Add(invoice);
			var tax = new BobTaxBlock(new BobAmountResult("Total"), new BobAmountResult(new BobStringResult("Net", "100.00")), new BobAmountResult(new BobStringResult("Vat", "19.00")), null, null);

			Field field = new BobAmountBlockResult(tax, "InvoiceAmountBlock").ToDataPool(invoice).First();

			Assert.Equal(19m, new BobAmountBlockResult(field).TaxBlocks[0].CalculatedVatRate);
		}

		[Fact]
		public void CutOperatorLearnsHowAValueIsCutOutOfItsTableCell()
		{
			// The table function's cut operator, run through the project's own in-memory test
			// operator: the value 4711 stands in the word "Nr.4711", so the prefix is learned and
			// cut from the next cell of the layout.
			var cut = new ZENRATOR_Cut_Op_Test();
			var chars = "Nr.4711".Select((c, i) => new ZENRATOR.Table.Character(c, 90, new ZENRATOR.Table.Rectangle(100 + 10 * i, 100, 10, 12))).ToArray();
			var page = new ZENRATOR.Table.GeowordStore(new[] { new ZENRATOR.Table.Geoword(new ZENRATOR.Table.Rectangle(100, 100, 70, 12), 1, "Nr.4711", chars) }, 1, new ZENRATOR.Table.TableParams());
			var field = new BobStringResult("OrderNumber", "4711", 1, new Rectangle(130, 100, 40, 12));

			cut.Learn(field, page, "layout1");

			Assert.Equal("Nr.4711", field.RawResultUncut);
			cut.Deserialize("layout1").Work("Nr.0815", out int cutLeft, out int cutRight);
			Assert.Equal(3, cutLeft);
			Assert.Equal(0, cutRight);
		}

		[Fact]
		public void TableVoterKeepsEachEnginesLineHistoryPerLayout()
		{
			// The table function's voter, run through the project's own in-memory test operator:
			// one line the layout engine got right and one line the top-down engine added wrongly
			// become that layout's history of good and bad symbols, and the global one's.
			var voter = new ZENRATOR_TableVoting_Op_Test();
			var line = new ZENRATOR.Table.TableLine(new ZENRATOR.Table.TableCell[0]);

			voter.Learn(new[] { new ZENRATOR.Table.TableLinePair(line, line, 1, "zenrator") }, new[] { new ZENRATOR.Table.TableLinePair(line, null, 0, "top") }, null, null, "layout1");

			Assert.Equal(new string('C', 35) + new string('t', 35), voter.Usage("layout1"));
			Assert.Equal(voter.Usage("layout1"), voter.Usage(null));
			Assert.Equal("", voter.Usage("layout2"));
		}
	}
}

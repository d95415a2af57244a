using System.IO;
using DrabeTix.Extraction.Result;
using Xunit;

namespace Enterprise.Tests
{
	public class ExtractionResultTests
	{
		const string Result =
			"<drabetix><result>" +
			"<image><name>page1.tif</name><no>1</no><box>0 0 2480 3508 </box><resolution><x>300</x><y>300</y></resolution></image>" +
			"<classify><state>ok</state><foundclass>Invoices</foundclass><foundtype>Invoice</foundtype><foundtypepath>Types.Invoice</foundtypepath></classify>" +
			"<index><state>ok</state>" +
			"<amount><name>TotalAmount</name><value>119.00</value><state>notsure</state><confidence>71</confidence><box>1800 2900 240 40</box><major>119</major><minor>00</minor></amount>" +
			"<table><name>Items</name><state>ok</state><rowcount>1</rowcount>" +
			"<row><state>ok</state><fieldresult><name>Qty</name><value>2</value><state>ok</state></fieldresult></row></table>" +
			"</index></result></drabetix>";

		[Fact]
		public void ResultIsReadAndItsCorrectionsAreWrittenBack()
		{
			var result = new DResult();
			result.LoadXml(Result);

			Assert.Equal("Invoice", result.Classify.DocType);
			Assert.Equal(2100, result.Image.WidthTmm);
			Assert.Equal(2, result.FieldCount);
			var total = Assert.IsType<DFieldAmount>(result.GetFieldByIndex(1));
			Assert.Equal(DResult.ExtractionState.NotSure, total.State);
			Assert.Equal(71, total.Confidence);
			Assert.Equal(1800, total.Zone.Left);
			var items = Assert.IsType<DFieldTable>(result.GetFieldByName("Items"));
			Assert.Equal("2", ((DField)((DTableRow)items.Rows[1]).Cells[1]).Value);

			total.Value = "191.00";
			total.State = DResult.ExtractionState.Corrected;
			string file = Path.Combine(TestFiles.NewFolder(), "result.xml");
			result.Save(file);

			var reread = new DResult();
			reread.Load(file);
			DField corrected = reread.GetFieldByName("TotalAmount");
			Assert.Equal("191.00", corrected.Value);
			Assert.Equal(DResult.ExtractionState.Corrected, corrected.State);
			Assert.Contains("<state>corrected</state>", reread.Xml);
		}
	}
}

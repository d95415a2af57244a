using System;
using System.Drawing;
using System.Linq;
using System.Xml;
using Bob;
using DalmeVia.Common;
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
	}
}

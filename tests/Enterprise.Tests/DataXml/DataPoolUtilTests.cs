using System.IO;
using DrabeTix.Data.Xml;
using DrabeTix.Data.Xml.Design;
using DrabeTix.Data.Xml.Schema;
using Xunit;

namespace Enterprise.Tests
{
	public class DataPoolUtilTests
	{
		[Fact]
		public void DocumentTypeChangeMakesTheNewTypesFieldsAndKeepsThoseItDeclares()
		{
			string xsd = Path.Combine(TestFiles.NewFolder(), "schema.xsd");
			File.WriteAllText(xsd, "<xs:schema xmlns:xs=\"http://www.w3.org/2001/XMLSchema\">" +
				"<xs:element name=\"drabetix\" type=\"rootType\"/>" +
				"<xs:complexType name=\"rootType\"><xs:sequence><xs:element name=\"Unknown\" type=\"documentType\"/><xs:element name=\"Invoice\" type=\"invoiceType\"/></xs:sequence></xs:complexType>" +
				"<xs:complexType name=\"invoiceType\"><xs:complexContent><xs:extension base=\"documentType\"><xs:sequence>" +
				"<xs:element name=\"Number\" type=\"fieldType\"/><xs:element name=\"Total\" type=\"amountType\"/><xs:element name=\"Items\" type=\"fieldType\" maxOccurs=\"unbounded\"/>" +
				"</xs:sequence></xs:extension></xs:complexContent></xs:complexType></xs:schema>");
			DataSchema schema = new DataSchema(xsd);
			DataPool pool = new DataPool();
			Document unknown = new Document(pool, "Unknown");
			pool.RootNode.Documents.Add(unknown);
			unknown.Fields.Add(new Field(pool, "Number", "R-4711"));

			DataPool changed = DataPoolUtil.ChangeDocumentType(schema, pool, "invoiceType", "Invoice");

			Document invoice = changed.RootNode.Documents[0];
			Assert.Equal("Invoice", invoice.Name);
			Assert.Equal("R-4711", invoice.Fields["Number"].Value);
			Assert.IsType<Amount>(invoice.Fields["Total"]);
			Assert.Equal(DataState.New, invoice.Fields["Total"].State);
			Assert.Null(invoice.Fields["Items"]);
		}
	}
}

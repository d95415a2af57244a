using System.IO;
using DrabeTix.Data.Xml.Schema;
using DrabeTix.Data.Xml.Schema.Design;
using Xunit;

namespace Enterprise.Tests
{
	public class SchemaProxyTests
	{
		// A bound path follows a renamed element; the path of a sibling whose name starts with the
		// old name stays as it is.
		[Fact]
		public void RenamingAnElementMovesOnlyThePathsOfThatElement()
		{
			string xsd = Path.Combine(TestFiles.NewFolder(), "schema.xsd");
			File.WriteAllText(xsd, "<xs:schema xmlns:xs=\"http://www.w3.org/2001/XMLSchema\">" +
				"<xs:complexType name=\"docType\"><xs:sequence>" +
				"<xs:element name=\"Total\" type=\"fieldType\"/><xs:element name=\"TotalNet\" type=\"fieldType\"/>" +
				"</xs:sequence></xs:complexType><xs:element name=\"doc\" type=\"docType\"/></xs:schema>");
			DataSchema schema = new DataSchema(xsd);
			SchemaProxy total = new SchemaProxy(schema, "/doc/Total");
			SchemaProxy net = new SchemaProxy(schema, "/doc/TotalNet");

			schema.GetElementByPath("/doc/Total").Name = "Gross";

			Assert.Equal("/doc/Gross", total.Path);
			Assert.Equal("/doc/TotalNet", net.Path);
		}
	}
}

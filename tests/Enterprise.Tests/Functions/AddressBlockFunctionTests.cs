using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Bob;
using DalmeVia.Common;
using Repository;
using Xunit;

namespace Enterprise.Tests
{
	public class AddressBlockFunctionTests
	{
		/// <summary>An address that the recognition kernel's address operator found, with the others as its alternatives.</summary>
		static XElement KernelAddress(string name, string street, string number, string zip, string city, string box, params XElement[] alternatives)
		{
			return new XElement("address", new XElement("name", "AllAddresses"), new XElement("alternatives", alternatives), new XElement("state", "ok"), new XElement("confidence", "80"), new XElement("box", box),
				new XElement("nameline", name), new XElement("streetname", street), new XElement("streetnumber", number), new XElement("zipcode", zip), new XElement("city", city));
		}

		[Fact]
		public void AddressBlockFunctionJoinsTheKernelsAndTheAddressEnginesAddresses()
		{
			// The kernel finds the recipient and a PO box in the footer line; the address engine
			// finds the sender's and the recipient's blocks. The recipient, found twice, is kept
			// once, as the engine's longer address; the three come in the order of the page.
			string dir = TestFiles.NewFolder();
			var function = new AddressBlockFunction("Custom_Addresses", new AddressBlockParams());
			BobApplication application = PlainFieldFunctionTests.Application(function);
			var profile = new XmlDocument();
			profile.LoadXml("<profile><custom_operator_set><custom_operator><operator_name>Addresses</operator_name><operator_parameter_set>"
				+ "<boolean name=\"EnableEngineName\">true</boolean></operator_parameter_set></custom_operator></custom_operator_set></profile>");
			application.Configure(profile);
			byte[] page = PlainFieldFunctionTests.Page(dir, new XElement("index",
					KernelAddress("Contoso Retail AG", "Marktplatz", "5", "80331", "Muenchen", "900 300 340 120",
						KernelAddress("Northwind Traders GmbH", "Postfach", "1234", "20001", "Hamburg", "100 700 540 30"))),
				(100, 150, "Northwind Traders GmbH"), (100, 180, "Hafenstrasse 12"), (100, 210, "20457 Hamburg"), (100, 240, "Germany"),
				(900, 300, "Contoso Retail AG"), (900, 330, "Abteilung Einkauf"), (900, 360, "Marktplatz 5"), (900, 390, "80331 Muenchen"),
				(100, 500, "Invoice 4711 of 20.11.2026 Total 1234,56 EUR"),
				(100, 700, "Postfach 1234 20001 Hamburg"));
			var input = new IXRARIX.Base.Content { Name = "page", FileName = "page.tif", MimeType = "image/tiff", BinaryData = page };

			BobRuntimeDocument extracted = application.Extract("Invoice", new[] { input }, new LocalRepo(), "profile", "session", "request", dir, dir, dir, null, null, false);

			var found = ((BobAddressesResult)extracted.BobResultDict[function]).Elements.Cast<BobAddressResult>().ToArray();
			var cloud = (BobCloudResult)Serializer.DeserializeFromXmlString(File.ReadAllText(Path.Combine(dir, "cloudResult.xml")), typeof(BobCloudResult), null, null);
			var read = ((BobAddressesResult)function.ReadCloudResult(cloud.GetResult(function.Name))).Elements;
			var expected = new[] {
				"Northwind Traders GmbH, Hafenstrasse, 12, 20457, Hamburg, Germany",
				"Contoso Retail AG Abteilung Einkauf, Marktplatz, 5, 80331, Muenchen",
				"Northwind Traders GmbH, 20001, 1234, Hamburg" };
			Assert.Equal(expected, found.Select(a => a.ToString()));
			Assert.Equal(new[] { "ARE", "ARE", "DSE" }, found.Select(a => a.GetAddressComponent("Engine")));
			Assert.Equal(new System.Drawing.Rectangle(900, 300, 340, 120), found[1].Zone);
			Assert.Equal(expected, read.Select(a => a.ToString()));
		}
	}
}

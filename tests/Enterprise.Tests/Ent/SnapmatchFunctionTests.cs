using System.IO;
using System.Linq;
using System.Xml;
using Bob;
using DalmeVia.Common;
using Repository;
using Xunit;

namespace Enterprise.Tests
{
	public class SnapmatchFunctionTests
	{
		static string Record(string id, string name, string street, string zip, string city)
		{
			return "<struct><string name=\"ID\">" + id + "</string><string name=\"NAME1\">" + name + "</string><string name=\"STRAS\">" + street
				+ "</string><string name=\"PSTLZ\">" + zip + "</string><string name=\"ORT01\">" + city + "</string></struct>";
		}

		[Fact]
		public void SnapmatchFunctionFindsTheMasterDataRecordsOfThePage()
		{
			// The document's parameters hand the function its partners' master data; the partner
			// whose name, street and place stand on the page is found, with the zones of its cells.
			string dir = TestFiles.NewFolder();
			var function = new SnapmatchFunction("Custom_Partner", new SnapmatchParams());
			BobApplication application = PlainFieldFunctionTests.Application(function);
			var document = new XmlDocument();
			document.LoadXml("<extract><custom_operator_set><custom_operator><operator_name>Partner</operator_name><operator_parameter_set><list name=\"master_data\">"
				+ Record("1", "Contoso Retail AG", "Marktplatz 5", "80331", "Muenchen") + Record("2", "Fabrikam Moebel KG", "Ringstrasse 7", "50667", "Koeln")
				+ "</list></operator_parameter_set></custom_operator></custom_operator_set></extract>");
			byte[] page = PlainFieldFunctionTests.Page(dir,
				(900, 300, "Contoso Retail AG"), (900, 330, "Marktplatz 5"), (900, 360, "80331 Muenchen"),
				(100, 500, "Invoice 4711 of 20.11.2026 Total 1234,56 EUR"));
			var input = new IXRARIX.Base.Content { Name = "page", FileName = "page.tif", MimeType = "image/tiff", BinaryData = page };

			BobRuntimeDocument extracted = application.Extract("Invoice", new[] { input }, new LocalRepo(), "profile", "session", "request", dir, dir, dir, null, document, false);

			var found = ((BobStringSetsResult)extracted.BobResultDict[function]).Elements.Cast<BobStringSetResult>().ToArray();
			var cloud = (BobCloudResult)Serializer.DeserializeFromXmlString(File.ReadAllText(Path.Combine(dir, "cloudResult.xml")), typeof(BobCloudResult), null, null);
			var read = ((BobStringSetsResult)function.ReadCloudResult(cloud.GetResult(function.Name))).Elements.Cast<BobStringSetResult>().ToArray();
			foreach (BobStringSetResult[] results in new[] { found, read })
			{
				BobStringSetResult partner = Assert.Single(results);
				Assert.Equal(new[] { "ID=1", "NAME1=Contoso Retail AG", "STRAS=Marktplatz 5", "PSTLZ=80331", "ORT01=Muenchen" }, partner.Components.Select(c => c.Name + "=" + c.Value));
				Assert.Equal(PlainFieldFunctionTests.Zone(900, 330, 12), partner.Components[2].Zone);
			}
		}
	}
}

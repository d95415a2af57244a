using System.IO;
using System.Linq;
using System.Xml;
using Bob;
using DalmeVia.Common;
using BobInvoicePartnersApplication = Bob.BobInvoicePartnersApplication;
using Repository;
using Xunit;

namespace Enterprise.Tests
{
	public class EntityFunctionTests
	{
		static string MasterData()
		{
			return "<list name=\"master_data\">" + Record("1", "Contoso Retail AG", "Marktplatz 5", "80331", "Muenchen")
				+ Record("2", "Fabrikam Moebel KG", "Ringstrasse 7", "50667", "Koeln") + "</list>";
		}

		static string Record(string id, string name, string street, string zip, string city)
		{
			return "<struct><string name=\"ID\">" + id + "</string><string name=\"NAME1\">" + name + "</string><string name=\"STRAS\">" + street
				+ "</string><string name=\"PSTLZ\">" + zip + "</string><string name=\"ORT01\">" + city + "</string></struct>";
		}

		/// <summary>
		/// Extracts a page with both partners' addresses, each under its heading, through the
		/// application; gives each function's partners (id:confidence) as found and as read back
		/// from the written cloud result, and the results found.
		/// </summary>
		static (string[] Found, string[] Read, BobResult Result)[] Extract(BobApplication application, LocalRepo repo, string request, string documentParameters, string contosoHeading, string fabrikamHeading, params string[] functions)
		{
			string dir = TestFiles.NewFolder();
			var normalisation = new XmlDocument();
			normalisation.Load(Path.Combine(Path.GetDirectoryName(typeof(BobApplication).Assembly.Location), "pluginsBob", "BobTemplates", "configurationBobTemplate.xml"));
			application.InitNormFieldManager(normalisation);
			var document = new XmlDocument();
			document.LoadXml("<extract>" + documentParameters + "</extract>");
			byte[] page = PlainFieldFunctionTests.Page(dir,
				(100, 120, fabrikamHeading), (100, 150, "Fabrikam Moebel KG"), (100, 180, "Ringstrasse 7"), (100, 210, "50667 Koeln"),
				(900, 270, contosoHeading), (900, 300, "Contoso Retail AG"), (900, 330, "Marktplatz 5"), (900, 360, "80331 Muenchen"),
				(100, 500, "Document " + request + " of 20.11.2026 Total 1234,56 EUR"));
			var input = new IXRARIX.Base.Content { Name = "page", FileName = "page.tif", MimeType = "image/tiff", BinaryData = page };

			BobRuntimeDocument extracted = application.Extract("Invoice", new[] { input }, repo, "profile", "session", request, dir, dir, dir, null, document, false);

			var cloud = (BobCloudResult)Serializer.DeserializeFromXmlString(File.ReadAllText(Path.Combine(dir, "cloudResult.xml")), typeof(BobCloudResult), null, null);
			return functions.Select(name =>
			{
				BobFunction function = application.BobFunctions.Single(f => f.Name == name);
				return (Partners(extracted.BobResultDict[function]), Partners(function.ReadCloudResult(cloud.GetResult(name))), extracted.BobResultDict[function]);
			}).ToArray();
		}

		static string[] Partners(BobResult result)
		{
			return ((BobStringSetsResult)result).Elements.Cast<BobStringSetResult>().Select(p => p.Components.Single(c => c.Name == "ID").Value + ":" + p.Confidence).ToArray();
		}

		[Fact]
		public void SnapmatchFunctionFindsTheMasterDataRecordsStandingOnThePage()
		{
			// The document's parameters hand the function its partners' master data; each record
			// whose cells stand on the page is found, with the zones of its cells.
			var function = new SnapmatchFunction("Custom_Partner", new SnapmatchParams());
			var results = Extract(PlainFieldFunctionTests.Application(function), new LocalRepo(), "request",
				"<custom_operator_set><custom_operator><operator_name>Partner</operator_name><operator_parameter_set>" + MasterData() + "</operator_parameter_set></custom_operator></custom_operator_set>",
				"Remittance advice", "Payment details", "Custom_Partner");

			Assert.Equal(new[] { "1:99", "2:99" }, results[0].Found);
			Assert.Equal(new[] { "1:99", "2:99" }, results[0].Read);
			var contoso = (BobStringSetResult)((BobStringSetsResult)results[0].Result).Elements[0];
			Assert.Equal(new[] { "ID=1", "NAME1=Contoso Retail AG", "STRAS=Marktplatz 5", "PSTLZ=80331", "ORT01=Muenchen" }, contoso.Components.Select(c => c.Name + "=" + c.Value));
			Assert.Equal(PlainFieldFunctionTests.Zone(900, 330, 12), contoso.Components[2].Zone);
		}

		[Fact]
		public void PartnersApplicationsAttributeFunctionsPreferThePartnerUnderTheirCategorysHeading()
		{
			// Both partners of the master data stand on the page; the supplier's function halves
			// the one away from "Supplier:", the recipient's the one away from "Bill To:".
			var results = Extract(new BobInvoicePartnersApplication(new[] { "de-DE" }), new LocalRepo(), "request",
				"<custom_operator_set><custom_operator><operator_name>SupplierAttributes</operator_name><operator_parameter_set>" + MasterData() + "</operator_parameter_set></custom_operator>"
				+ "<custom_operator><operator_name>RecipientAttributes</operator_name><operator_parameter_set>" + MasterData() + "</operator_parameter_set></custom_operator></custom_operator_set>",
				"Supplier:", "Bill To:", "SupplierAttributes", "RecipientAttributes");

			Assert.Equal(new[] { "1:99", "2:49" }, results[0].Found);
			Assert.Equal(new[] { "1:99", "2:49" }, results[0].Read);
			Assert.Equal(new[] { "2:99", "1:49" }, results[1].Found);
			Assert.Equal(new[] { "2:99", "1:49" }, results[1].Read);
		}

		[Fact]
		public void DeliveryStep2ApplicationsPlantMatcherPrefersThePartnerUnderTheDeliveryAddress()
		{
			// The scenario's master data reaches the plant matcher; with nothing learned yet its
			// snapMatch alternatives stand, the one under the delivery address heading first.
			var results = Extract(new DeliveryStep2Application(new[] { "de-DE" }), new LocalRepo(), "request",
				"<custom_operator_set /><scenario_parameter_set><struct name=\"PlantMatcher\">" + MasterData() + "</struct></scenario_parameter_set>",
				"Delivery Address:", "Customer:", "PlantMatcher");

			Assert.Equal(new[] { "1:99", "2:49" }, results[0].Found);
			Assert.Equal(new[] { "1:99", "2:49" }, results[0].Read);
		}

		[Fact]
		public void RemittanceStep2ApplicationsPayerMatcherLearnsTheValidatedPayerOfTheLayout()
		{
			// Without a category, both partners stand alike until the payer is validated; the
			// next document of the layout gives the learned payer first.
			var application = new RemittanceAdviceStep2Application(new[] { "de-DE" });
			var repo = new LocalRepo();
			string parameters = "<custom_operator_set /><scenario_parameter_set><struct name=\"PayerMatcher\">" + MasterData() + "</struct></scenario_parameter_set>";
			var first = Extract(application, repo, "request1", parameters, "Remittance advice", "Payment details", "PayerMatcher");

			var payer = ((BobStringSetsResult)first[0].Result).Elements.Cast<BobStringSetResult>().Single(p => p.Components[0].Value == "2");

			application.Learn(repo, "profile", "session", "request1", new BobCloudResult(new BobResult[] { new BobStringSetsResult("PayerMatcher", new[] { payer }) }, "ValidationResult"));
			var next = Extract(application, repo, "request2", parameters, "Remittance advice", "Payment details", "PayerMatcher");

			Assert.Equal(new[] { "1:99", "2:99" }, first[0].Found);
			Assert.Equal(new[] { "2:99", "1:2" }, next[0].Found);
			Assert.Equal(new[] { "2:99", "1:2" }, next[0].Read);
		}
	}
}

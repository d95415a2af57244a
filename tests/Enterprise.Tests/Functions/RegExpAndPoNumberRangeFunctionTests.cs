using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Xml;
using Bob;
using DalmeVia.Common;
using Repository;
using Xunit;

namespace Enterprise.Tests
{
	public class RegExpAndPoNumberRangeFunctionTests
	{
		const int CharWidth = 20, LineHeight = 30;

		/// <summary>
		/// Runs the function through the application as the extraction service sets it up: its
		/// profile's custom operator parameters configure it, the document's parameters reach its
		/// InitDocument. Gives the strings found and those read back from the written cloud result.
		/// </summary>
		static (BobResult[] Found, BobResult[] Read) Extract(BobFunction function, string profileParameters, string documentParameters, params string[] lines)
		{
			string dir = TestFiles.NewFolder();
			var application = new BobApplication(new[] { "en-US" }) { BobFunctions = new[] { function } };
			var normalisation = new XmlDocument();
			normalisation.LoadXml("<components />");
			application.InitNormFieldManager(normalisation);
			var profile = new XmlDocument();
			profile.LoadXml("<profile><custom_operator_set>" + profileParameters + "</custom_operator_set></profile>");
			application.Configure(profile);
			var document = new XmlDocument();
			document.LoadXml("<extract><custom_operator_set>" + documentParameters + "</custom_operator_set></extract>");
			var input = new IXRARIX.Base.Content { Name = "page", FileName = "page.tif", MimeType = "image/tiff", BinaryData = PlainFieldFunctionTests.Page(dir, lines.Select((text, l) => (100, 100 + 50 * l, text)).ToArray()) };

			BobRuntimeDocument extracted = application.Extract("Invoice", new[] { input }, new LocalRepo(), "profile", "session", "request", dir, dir, dir, null, document, false);

			var cloud = (BobCloudResult)Serializer.DeserializeFromXmlString(File.ReadAllText(Path.Combine(dir, "cloudResult.xml")), typeof(BobCloudResult), null, null);
			return (((BobStringsResult)extracted.BobResultDict[function]).Elements, ((BobStringsResult)function.ReadCloudResult(cloud.GetResult(function.Name))).Elements);
		}

		[Fact]
		public void RegExpFunctionGivesEachMatchOfItsPatternWithTheReplacementApplied()
		{
			// The pattern finds the two order references (not the one in lower case); the
			// replacement keeps their number only.
			var function = new RegExpFunction("Custom_Reference", new RegExpParams());

			var (found, read) = Extract(function,
				"<custom_operator><operator_name>Reference</operator_name><operator_type>regex</operator_type><operator_parameter_set>"
				+ "<string name=\"pattern\">[A-Z]{2}-(\\d{4})-[A-Z]{2}</string><string name=\"replacement\">$1</string></operator_parameter_set></custom_operator>", "",
				"Invoice 815 Reference: AB-1234-XY Customer 20815",
				"Your sign ab-5555-cd our sign KL-9876-ZZ");

			foreach (BobResult[] results in new[] { found, read })
			{
				Assert.Equal(new[] { "1234", "9876" }, results.Select(r => r.ToString()));
				Assert.Equal(new[] { "AB-1234-XY", "KL-9876-ZZ" }, results.Select(r => r.RawResult));
				Assert.Equal(new Rectangle(560, 100, 10 * CharWidth, LineHeight), results[0].Zone);
			}
		}

		[Fact]
		public void PoNumberRangeFunctionFindsTheOrderNumbersWithinItsRangesAsCandidates()
		{
			// The range 4500150000-4500249999 is searched as "4500[1-2]" and five digits, so
			// 4500100000 matches the pattern and is dropped by the exact check; 4600000000 and the
			// number glued to a letter do not match at all.
			var function = new PoNumberRangeFunction("Custom_PO", new PoNumberRangeParams());

			var (found, read) = Extract(function, "",
				"<custom_operator><operator_name>PO</operator_name><operator_parameter_set><list name=\"PONumberRanges\"><struct>"
				+ "<string name=\"PO_FROM\">4500150000</string><string name=\"PO_TO\">4500249999</string></struct></list></operator_parameter_set></custom_operator>",
				"Order: 4500200000 of 01.12.2026",
				"Earlier orders 4500100000 4600000000 X4500160000",
				"Delivery 4500160000-01 Customer 20815");

			Assert.Equal(new[] { "4500200000", "4500160000" }, found.Select(r => r.ToString()));
			Assert.Equal(new Rectangle(280, 200, 10 * CharWidth, LineHeight), found[1].Zone);
			// They are candidates, not values: the cloud result carries each with its zone as a raw
			// value that was not found.
			Assert.Equal(new[] { "4500200000", "4500160000" }, read.Select(r => r.RawResult));
			Assert.Equal(new[] { "", "" }, read.Select(r => r.ToString()));
			Assert.Equal(found[1].Zone, read[1].Zone);
		}
	}
}

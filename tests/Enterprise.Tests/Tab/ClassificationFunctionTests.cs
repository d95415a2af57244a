using System.IO;
using Bob;
using DalmeVia.Common;
using Repository;
using Xunit;

namespace Enterprise.Tests
{
	public class ClassificationFunctionTests
	{
		static BobStringResult Classify(BobApplication application, ClassificationFunction function, LocalRepo repo, string request, string cache, string dir, params string[] lines)
		{
			byte[] page = PlainFieldFunctionTests.Page(cache, System.Array.ConvertAll(lines, l => (100, 200 + 50 * System.Array.IndexOf(lines, l), l)));
			var input = new IXRARIX.Base.Content { Name = "page", FileName = "page.tif", MimeType = "image/tiff", BinaryData = page };
			return (BobStringResult)application.Extract("Document", new[] { input }, repo, "profile", "session", request, dir, dir, cache, null, null, false).BobResultDict[function];
		}

		static void Learn(BobApplication application, LocalRepo repo, string request, string documentClass)
		{
			application.Learn(repo, "profile", "session", request, new BobCloudResult(new BobResult[] { new BobStringResult("DocumentType", documentClass) }, "ValidationResult"));
		}

		[Fact]
		public void ClassificationFunctionLearnsTheValidatedClassesAndClassifiesTheNextDocuments()
		{
			// With nothing learned the first class is given as the default. An invoice and
			// a delivery note are learned with their validated classes; the next delivery note
			// is classified as one, also when read back from the written cloud result.
			string cache = TestFiles.NewFolder();
			var application = PlainFieldFunctionTests.Application();
			var function = new ClassificationFunction("DocumentType", new ClassificationParams { Classes = new[] { "Invoice", "DeliveryNote" }, ClassesDisplay = new[] { "Invoice", "Delivery note" } });
			application.BobFunctions = new BobFunction[] { function };
			var repo = new LocalRepo();

			BobStringResult first = Classify(application, function, repo, "request1", cache, TestFiles.NewFolder(),
				"Invoice number 4711 invoice date 20.11.2026", "Net amount VAT amount total amount due", "Payment terms thirty days net invoice");
			Assert.Equal("Invoice", first.Value);
			Learn(application, repo, "request1", "Invoice");
			Classify(application, function, repo, "request2", cache, TestFiles.NewFolder(),
				"Delivery note 815 delivery date 18.11.2026", "Shipped goods packages weight carrier", "Received by signature of the consignee");
			Learn(application, repo, "request2", "DeliveryNote");

			string dir = TestFiles.NewFolder();
			BobStringResult next = Classify(application, function, repo, "request3", cache, dir,
				"Delivery note 816 delivery date 02.12.2026", "Shipped goods packages carrier parcel", "Received by signature consignee");
			Assert.Equal("DeliveryNote", next.Value);
			var cloud = (BobCloudResult)Serializer.DeserializeFromXmlString(File.ReadAllText(Path.Combine(dir, "cloudResult.xml")), typeof(BobCloudResult), null, null);
			Assert.Equal("DeliveryNote", ((BobStringResult)function.ReadCloudResult(cloud.GetResult("DocumentType"))).Value);
		}
	}
}

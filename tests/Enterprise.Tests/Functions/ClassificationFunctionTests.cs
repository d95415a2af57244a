using System.IO;
using Bob;
using DalmeVia.Common;
using HRClassificationApplication = Bob.HRClassificationApplication;
using Repository;
using Xunit;

namespace Enterprise.Tests
{
	public class ClassificationFunctionTests
	{
		static BobStringResult Classify(BobApplication application, LocalRepo repo, string request, string cache, string dir, params string[] lines)
		{
			byte[] page = PlainFieldFunctionTests.Page(cache, System.Array.ConvertAll(lines, l => (100, 200 + 50 * System.Array.IndexOf(lines, l), l)));
			var input = new IXRARIX.Base.Content { Name = "page", FileName = "page.tif", MimeType = "image/tiff", BinaryData = page };
			return (BobStringResult)application.Extract("Document", new[] { input }, repo, "profile", "session", request, dir, dir, cache, null, null, false).BobResultDict[application.BobFunctions[0]];
		}

		static void Learn(BobApplication application, LocalRepo repo, string request, string documentClass)
		{
			application.Learn(repo, "profile", "session", request, new BobCloudResult(new BobResult[] { new BobStringResult("Classification", documentClass) }, "ValidationResult"));
		}

		[Fact]
		public void HRClassificationLearnsTheValidatedClassesAndClassifiesTheNextDocument()
		{
			// The HR application's classification function: with nothing learned it gives its
			// first class, "Unclassified". A letter validated as unclassified (that default class)
			// and a resume are learned; the next resume is classified as one, also when read back
			// from the written cloud result.
			string cache = TestFiles.NewFolder();
			var application = new HRClassificationApplication(new[] { "en-US" });
			var normalisation = new System.Xml.XmlDocument();
			normalisation.Load(Path.Combine(Path.GetDirectoryName(typeof(BobApplication).Assembly.Location), "pluginsBob", "BobTemplates", "configurationBobTemplate.xml"));
			application.InitNormFieldManager(normalisation);
			var repo = new LocalRepo();

			BobStringResult first = Classify(application, repo, "request1", cache, TestFiles.NewFolder(),
				"Canteen menu for the week", "Monday soup Tuesday pasta Wednesday fish", "Opening hours of the canteen");
			Assert.Equal("/OTBC/5CL2", first.Value);
			Learn(application, repo, "request1", "/OTBC/5CL2");
			Classify(application, repo, "request2", cache, TestFiles.NewFolder(),
				"Curriculum vitae Jane Miller", "Work experience: accountant since 2019", "Education skills languages references");
			Learn(application, repo, "request2", "/OTBC/5RE2");

			string dir = TestFiles.NewFolder();
			BobStringResult next = Classify(application, repo, "request3", cache, dir,
				"Curriculum vitae John Baker", "Work experience: engineer since 2015", "Education skills references");
			Assert.Equal("/OTBC/5RE2", next.Value);
			var cloud = (BobCloudResult)Serializer.DeserializeFromXmlString(File.ReadAllText(Path.Combine(dir, "cloudResult.xml")), typeof(BobCloudResult), null, null);
			Assert.Equal("/OTBC/5RE2", ((BobStringResult)application.BobFunctions[0].ReadCloudResult(cloud.GetResult("Classification"))).Value);
		}
	}
}

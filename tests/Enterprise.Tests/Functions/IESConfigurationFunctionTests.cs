using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using CaptureEngines.MagellanEngine;
using Bob;
using DalmeVia.Common;
using IXRARIX.Runtime;
using Repository;
using Xunit;

namespace Enterprise.Tests
{
	public class IESConfigurationFunctionTests
	{
		static string Operator(string name, string type, string inner = "")
		{
			return "<custom_operator><operator_name>" + name + "</operator_name><operator_type>" + type + "</operator_type>" + inner + "</custom_operator>";
		}

		static BobApplication Customized(string profile)
		{
			var document = new XmlDocument();
			document.LoadXml(profile);
			var application = new BobApplication(new[] { "en-US" });
			var normalisation = new XmlDocument();
			normalisation.LoadXml("<components />");
			application.InitNormFieldManager(normalisation);
			new IESConfiguration().CustomizeApplication(document, null, application);
			return application;
		}

		static BobRuntimeDocument Extract(BobApplication application, LocalRepo repo, string request, string cache, params (int X, int Y, string Text)[][] pages)
		{
			string dir = TestFiles.NewFolder();
			var inputs = pages.Select((lines, i) => new IXRARIX.Base.Content { Name = "page" + i, FileName = "page" + i + ".tif", MimeType = "image/tiff",
				BinaryData = PlainFieldFunctionTests.Page(cache, lines) }).ToArray();
			return application.Extract("Document", inputs, repo, "profile", "session", request, dir, dir, cache, null, null, false);
		}

		static BobResult Result(BobRuntimeDocument document, BobApplication application, string name)
		{
			return document.BobResultDict[application.BobFunctions.Single(f => f.Name == name)];
		}

		/// <summary>
		/// A custom profile's sentiment, subjectivity, named-entity, summary and cheque code-line
		/// operators, created by the configuration as the project manager customises a profile's
		/// application, read a customer's letter.
		/// </summary>
		[Fact]
		public void ProfileOperatorsReadTheLettersSentimentEntitiesSummaryAndChequeCodeLine()
		{
			string profile = "<create_profile><scenario_id>pf11_custom</scenario_id><custom_operator_set>"
				+ Operator("Mood", "sentiment") + Operator("Tone", "subjectivity") + Operator("Cheque", "micr")
				+ Operator("Entities", "namedentityrecognition", "<custom_operator_set>" + Operator("Company", "organisationnames")
					+ Operator("Mail", "email") + Operator("Day", "date") + "</custom_operator_set>")
				+ Operator("Summary", "contentsummery", "<custom_operator_set>"
					+ Operator("Brief", "internationalpresstelecommunicationscouncil", "<no_of_sentences>1</no_of_sentences><percentage>0</percentage>") + "</custom_operator_set>")
				+ "</custom_operator_set></create_profile>";
			BobApplication application = Customized(profile);
			Assert.Equal(new[] { typeof(SentimentFunction), typeof(SubjectivityFunction), typeof(UsChecksMICRFunction), typeof(NERFunction), typeof(SummaryFunction) },
				application.BobFunctions.Select(f => f.GetType()));

			string cache = TestFiles.NewFolder();
			BobRuntimeDocument letter = Extract(application, new LocalRepo(), "request", cache, new[] {
				(100, 200, "Order confirmation from Contoso Retail GmbH dated 12.03.2024 by sales@contoso.example"),
				(100, 250, "We are very happy with the excellent service and the friendly staff."),
				(100, 300, "The desk was delivered on time."),
				(100, 700, ":021000021: 123456789< 0815") });

			// each function hands on what the text-analytics engine gives for the page's recognised text
			string text = XDocument.Load(Directory.GetFiles(cache, "*.xml").Single()).Descendants("ocr").Single().Element("value").Value + " ";
			var engine = new MagellanEngine();
			var sentiment = engine.PerformSentimentAnalysis(text, "en").DocumentResult;
			Assert.Equal(sentiment.TypeValue, ((BobStringResult)Result(letter, application, "Custom_Mood")).Value);
			Assert.Equal(sentiment.Subjectivity, ((BobStringResult)Result(letter, application, "Custom_Tone")).Value);
			Assert.Equal(":021000021: 123456789< 0815", ((BobStringResult)Result(letter, application, "Custom_Cheque")).Value);
			var names = new System.Collections.Generic.Dictionary<string, string> { { "ON", "Company" }, { "Email", "Mail" }, { "DT", "Day" } };
			var entities = (BobTableResult)Result(letter, application, "Custom_Entities");
			Assert.Equal(engine.PerformNER(text, names.Keys.ToArray(), "en").ExtractedTerms.Select(t => names[t.CartridgeID] + ":" + t.MainTerm),
				entities.Items.Select(r => r.Cells.Cast<BobStringResult>().Single(c => !string.IsNullOrEmpty(c.Value))).Select(c => c.Name + ":" + c.Value));
			var summary = (BobTableResult)Result(letter, application, "Custom_Summary");
			Assert.Equal(engine.PerformSummary(text, "IPTC", "1", "0", "en").Summary, ((BobStringResult)summary.Items.Single().Cells.Single()).Value);
		}

		/// <summary>
		/// A summary operator's table, handed back as the table's compact fields, is read by the
		/// application as the table it is.
		/// </summary>
		[Fact]
		public void SummaryTableIsReadBackFromItsCompactFields()
		{
			BobApplication application = Customized("<create_profile><scenario_id>pf11_custom</scenario_id><custom_operator_set>"
				+ Operator("Summary", "contentsummery", "<custom_operator_set>"
					+ Operator("Brief", "internationalpresstelecommunicationscouncil", "<no_of_sentences>1</no_of_sentences><percentage>0</percentage>") + "</custom_operator_set>")
				+ "</custom_operator_set></create_profile>");
			BobRuntimeDocument letter = Extract(application, new LocalRepo(), "request", TestFiles.NewFolder(), new[] {
				(100, 200, "We are very happy with the excellent service and the friendly staff."),
				(100, 250, "The desk was delivered on time.") });
			var summary = (BobTableResult)Result(letter, application, "Custom_Summary");

			var read = Assert.IsType<BobTableResult>(application.ConvertToBobResults(summary.ToCompactFields()).Single());
			Assert.Equal(((BobStringResult)summary.Items.Single().Cells.Single()).Value, ((BobStringResult)read.Items.Single().Cells.Single()).Value);
		}

		/// <summary>
		/// A document-separation operator separates a scanned batch after its pages were learned
		/// with their validated document numbers: before learning all pages are one document.
		/// </summary>
		[Fact]
		public void DocumentSeparationLearnsWhereTheValidatedDocumentsStartAndSeparatesTheNextBatch()
		{
			BobApplication application = Customized("<create_profile><scenario_id>pf11_custom</scenario_id><custom_operator_set>"
				+ Operator("Documents", "document_separation") + "</custom_operator_set></create_profile>");
			var repo = new LocalRepo();
			string cache = TestFiles.NewFolder();
			var first = new[] { (100, 250, "Invoice 4711 to Contoso Retail"), (100, 300, "Marktplatz 5 80331 Muenchen") };
			var following = new[] { (100, 650, "Continued item list desks chairs lamps"), (100, 700, "Total carried over") };

			var batch = Extract(application, repo, "request1", cache, first, following, first, following);
			Assert.Equal("1111", ((BobStringResult)Result(batch, application, "Custom_Documents")).Value);
			application.Learn(repo, "profile", "session", "request1", new BobCloudResult(new BobResult[] { new BobStringResult("Custom_Documents", "1122") }, "ValidationResult"));

			var next = Extract(application, repo, "request2", cache, first, following, following, first);
			Assert.Equal("1112", ((BobStringResult)Result(next, application, "Custom_Documents")).Value);
		}
			/// <summary>
		/// The knowledge service's strong-indicator scenario: the configuration loads its
		/// application from the profile, the model set as the engine sets a profile's model names
		/// the indicators, and the letter's text gives the one it holds.
		/// </summary>
		[Fact]
		public void StrongIndicatorScenarioGivesTheIndicatorsOfItsModelThatTheTextHolds()
		{
			var profile = new XmlDocument();
			profile.LoadXml("<create_profile><scenario_id>ks_strongindicator_extractor</scenario_id></create_profile>");
			BobApplication application = new IESConfiguration().Load(profile, null);
			Assert.IsType<KnowledgeService_SE_Application>(application);
			var normalisation = new XmlDocument();
			normalisation.Load(Path.Combine(Path.GetDirectoryName(typeof(BobApplication).Assembly.Location), "pluginsBob", "BobTemplates", "configurationBobTemplate.xml"));
			application.InitNormFieldManager(normalisation);
			var repo = new LocalRepo();
			var model = new XmlDocument();
			model.LoadXml("<set_profile_model><custom_operator_set><scenario_operator><operator_name>StrongIndicatorExtractor</operator_name><model><ExtractorSetup><Indicators>"
				+ "<Indicator><Name>Reminder</Name><Pattern>final notice|last reminder</Pattern></Indicator>"
				+ "<Indicator><Name>Cancellation</Name><Pattern>we cancel</Pattern></Indicator></Indicators></ExtractorSetup></model></scenario_operator></custom_operator_set></set_profile_model>");
			repo.LoadModelCache("profile", "request", RepoCacheState.ReadWrite, "");
			application.SetProfileModel(model);
			BobApplication.SaveModelCache(repo, "profile", "request", "");

			var input = new IXRARIX.Base.Content { Name = "letter", MimeType = "text/plain",
				BinaryData = System.Text.Encoding.UTF8.GetBytes("Invoice 4711 of 1 March\nFINAL NOTICE: this is our final notice before collection\n") };
			BobRuntimeDocument extracted = application.Extract("Document", new[] { input }, repo, "profile", "session", "request", TestFiles.NewFolder(), TestFiles.NewFolder(), TestFiles.NewFolder(), null, null, false);

			var indicators = System.Xml.Linq.XElement.Parse(((BobStringResult)extracted.BobResultDict[application.BobFunctions.Single(f => f is StrongIndicatorExtractorFunction)]).Value);
			Assert.Equal(new[] { "Reminder:final notice:100" }, indicators.Elements("StrongIndicator")
				.Select(e => e.Element("Name").Value + ":" + e.Element("Value").Value + ":" + e.Element("Confidence").Value));
		}
	}
}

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
	public class KnowledgeServiceTests
	{
		static string Candidate(string id, string doctype, params string[] values)
		{
			return "<Candidate><Id>" + id + "</Id><Doctype>" + doctype + "</Doctype>" + string.Concat(values.Select(v => "<Value>" + v + "</Value>")) + "</Candidate>";
		}

		[Fact]
		public void EntityLinkerApplicationLinksTheCandidatesWhoseValuesStandInTheDocumentText()
		{
			// The model (set as the engine's set_profile_model sets it) drops links under 50; the
			// document's parameters give its doctype and the candidates: the third names another
			// doctype, the fourth has one value of three in the letter's text.
			var application = new KnowledgeService_EL_Application();
			var normalisation = new XmlDocument();
			normalisation.Load(Path.Combine(Path.GetDirectoryName(typeof(BobApplication).Assembly.Location), "pluginsBob", "BobTemplates", "configurationBobTemplate.xml"));
			application.InitNormFieldManager(normalisation);
			var repo = new LocalRepo();
			var model = new XmlDocument();
			model.LoadXml("<set_profile_model><custom_operator_set><scenario_operator><operator_name>EntityLinker</operator_name>"
				+ "<model><EntityLinkerSetup><MinimumConfidence>50</MinimumConfidence></EntityLinkerSetup></model></scenario_operator></custom_operator_set></set_profile_model>");
			repo.LoadModelCache("profile", "request", RepoCacheState.ReadWrite, "");
			application.SetProfileModel(model);
			BobApplication.SaveModelCache(repo, "profile", "request", "");

			var parameters = new XmlDocument();
			parameters.LoadXml("<extract><custom_operator_set><custom_operator><operator_name>EntityLinker</operator_name><operator_parameter_set>"
				+ "<ArrayOfDoctypeInfo><DoctypeInfo><Doctype>Invoice</Doctype><Confidence>90</Confidence></DoctypeInfo></ArrayOfDoctypeInfo><ArrayOfCandidate>"
				+ Candidate("1", "", "Contoso Retail AG", "Marktplatz 5", "80331") + Candidate("2", "Invoice", "Fabrikam Moebel KG", "Ringstrasse 7", "99999")
				+ Candidate("3", "Contract", "Contoso Retail AG") + Candidate("4", "", "Fabrikam Moebel KG", "Hafenweg 1", "20095")
				+ "</ArrayOfCandidate></operator_parameter_set></custom_operator></custom_operator_set></extract>");
			string dir = TestFiles.NewFolder();
			var input = new IXRARIX.Base.Content { Name = "letter", MimeType = "text/plain",
				BinaryData = System.Text.Encoding.UTF8.GetBytes("Fabrikam Moebel KG\nRingstrasse 7\n\nContoso Retail AG\nMarktplatz 5\n80331   Muenchen\n") };

			BobRuntimeDocument extracted = application.Extract("Invoice", new[] { input }, repo, "profile", "session", "request", dir, dir, dir, null, parameters, false);

			BobFunction linker = application.BobFunctions.Single();
			var cloud = (BobCloudResult)Serializer.DeserializeFromXmlString(File.ReadAllText(Path.Combine(dir, "cloudResult.xml")), typeof(BobCloudResult), null, null);
			// the function reads no cloud result back, so the written string result is read as it stands
			foreach (var result in new[] { extracted.BobResultDict[linker], new BobStringResult((StringSerializationResult)cloud.GetResult("EntityLinker")) })
				Assert.Equal(new[] { "1:100", "2:66" }, XElement.Parse(((BobStringResult)result).Value).Elements("EntityLink")
					.Select(l => l.Element("CandidateId").Value + ":" + l.Element("Confidence").Value));
		}
	}
}

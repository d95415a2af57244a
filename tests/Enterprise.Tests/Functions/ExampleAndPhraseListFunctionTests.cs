using System.IO;
using System.Linq;
using System.Xml;
using Bob;
using DalmeVia.Common;
using Repository;
using Xunit;

namespace Enterprise.Tests
{
	public class ExampleAndPhraseListFunctionTests
	{
		/// <summary>
		/// Runs the function through the application on a page of the given lines; the profile's
		/// model, if any, is set as the extraction service sets it (model cache loaded, set, saved).
		/// Gives the result found and the serialised one read back from the written cloud result
		/// (neither function reads its own cloud result back: it learns nothing).
		/// </summary>
		static (BobResult Found, SerializationResult Read) Extract(BobFunction function, string model, params string[] lines)
		{
			return Extract(function, model, new[] { lines });
		}

		/// <summary>As above, on a document of one page for each set of lines.</summary>
		static (BobResult Found, SerializationResult Read) Extract(BobFunction function, string model, string[][] pages)
		{
			string dir = TestFiles.NewFolder();
			var application = new BobApplication(new[] { "en-US" }) { BobFunctions = new[] { function } };
			var normalisation = new XmlDocument();
			normalisation.LoadXml("<components />");
			application.InitNormFieldManager(normalisation);
			var repo = new LocalRepo();
			if (model != null)
			{
				var modelData = new XmlDocument();
				modelData.LoadXml("<profile><custom_operator_set><scenario_operator><operator_name>" + function.Name + "</operator_name><model>" + model + "</model></scenario_operator></custom_operator_set></profile>");
				repo.LoadModelCache("profile", "model", RepoCacheState.ReadWrite, "");
				application.SetProfileModel(modelData);
				BobApplication.SaveModelCache(repo, "profile", "model", "");
			}
			var inputs = pages.Select(lines => new IXRARIX.Base.Content { Name = "page", FileName = "page.tif", MimeType = "image/tiff",
				BinaryData = PlainFieldFunctionTests.Page(dir, lines.Select((l, i) => (100, 100 + 50 * i, l)).ToArray()) }).ToArray();

			BobRuntimeDocument extracted = application.Extract("Invoice", inputs, repo, "profile", "session", "request", dir, dir, dir, null, null, false);

			var cloud = (BobCloudResult)Serializer.DeserializeFromXmlString(File.ReadAllText(Path.Combine(dir, "cloudResult.xml")), typeof(BobCloudResult), null, null);
			return (extracted.BobResultDict[function], cloud.GetResult(function.Name));
		}

		[Fact]
		public void ExampleFunctionGivesTheFirstPagesRecognisedText()
		{
			var (found, read) = Extract(new ExampleFunction("Custom_Text"), null, "Invoice 815", "Total EUR 12,50");

			Assert.StartsWith("Invoice 815\nTotal EUR 12,50\nNorthwind Office Furniture", found.ToString());
			Assert.Equal(found.ToString(), new BobStringResult((StringSerializationResult)read).ToString());
		}

		[Fact]
		public void PhraseListFunctionGivesThePhrasesOfTheProfilesModelThatStandOnThePage()
		{
			// "credit note" is not on the page; the match is case-sensitive, so "INVOICE" is not either.
			var (found, read) = Extract(new PhraseListFunction("Custom_Phrases"), "Reminder;credit note;INVOICE;Total EUR", "Reminder of invoice 815", "Total EUR 12,50");

			foreach (BobResult result in new[] { found, new BobStringsResult((StringsSerializationResult)read) })
				Assert.Equal(new[] { "Reminder", "Total EUR" }, ((BobStringsResult)result).Elements.Select(r => r.ToString()));
		}

		[Fact]
		public void PhraseListFunctionFindsEachPhraseOnItsOwnPage()
		{
			var (found, _) = Extract(new PhraseListFunction("Custom_Phrases"), "Reminder;Total EUR", new[] { new[] { "Reminder of invoice 815" }, new[] { "Total EUR 12,50" } });

			Assert.Equal(new[] { "Reminder 0", "Total EUR 1" }, ((BobStringsResult)found).Elements.Select(r => r + " " + r.PageNumber));
		}
	}
}

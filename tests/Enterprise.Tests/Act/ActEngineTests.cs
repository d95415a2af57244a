using System.ComponentModel;
using System.IO;
using System.Xml.Serialization;
using DrabeTix.Act.Core;
using DrabeTix.Act.Engine;
using DrabeTix.Data.Xml;
using Xunit;

namespace Enterprise.Tests
{
	public class ActEngineTests
	{
		private static Document NewDocument(string text)
		{
			DataPool pool = new DataPool();
			Document document = new Document(pool, "Unknown");
			pool.RootNode.Documents.Add(document);
			document.Fields.Add(new Field(pool, "ACTInput", text));
			return document;
		}

		// The engine reads each document's text as its content provider gives it (here the
		// "ACTInput" field of the data pool document), trains its classifier with one category per
		// class, and classifies a new document's text; the repository in SQL Server that feeds
		// the training in the designer is not on this machine.
		[Fact]
		public void TheEngineTrainedOnDocumentsClassifiesANewOne()
		{
			ActEngine engine = ActEngine.CreateEngine();
			engine.IndexHolder.Parameters = new ParameterSerializer();
			ClassifyEngine classifier = engine.ClassifyEngine;
			classifier.StartTraining();
			string[][] samples =
			{
				new[] { "Invoice", "Invoice number 4711 amount due total VAT payable bank account" },
				new[] { "Invoice", "Invoice number 0815 net amount VAT total due date payable" },
				new[] { "Letter", "Dear Sir we thank you for your kind letter and remain yours sincerely" },
				new[] { "Letter", "Dear Madam thank you for your letter yours faithfully" },
			};
			for (int i = 0; i < samples.Length; i++)
			{
				classifier.AddCategory(samples[i][0]);
				classifier.AddDocument(samples[i][0], i.ToString(), engine.GetContent(NewDocument(samples[i][1])), false);
			}
			classifier.FinishTraining();

			DocumentResult result = engine.ClassifyText(engine.GetContent(NewDocument("Invoice 1234 total amount VAT due")), new ClassifySettings());

			Assert.Equal(4, engine.NoOfDocuments);
			Assert.Equal("Invoice", result.ClassificationResults[0].CategoryName);
		}

		// Per-class thresholds read from their XML and saved again, before any classification has
		// looked one up, are saved again.
		[Fact]
		public void PerClassThresholdsReadFromXmlAreSavedAgain()
		{
			Thresholds thresholds = new Thresholds(0.5f, 0.1f);
			thresholds.SelectedClass = "Invoice";
			thresholds.CreateSelectedThresholdPair();
			XmlSerializer serializer = new XmlSerializer(typeof(Thresholds));
			StringWriter saved = new StringWriter();
			serializer.Serialize(saved, thresholds);
			Thresholds read = (Thresholds)serializer.Deserialize(new StringReader(saved.ToString()));
			StringWriter savedAgain = new StringWriter();
			serializer.Serialize(savedAgain, read);

			Assert.Contains("Invoice", savedAgain.ToString());
		}

		// A subscriber that cancels the repository reduction at its first deactivated sample stops
		// it there: the reduction ends without its later analyses, every sample is active again and
		// none is left to delete.
		[Fact]
		public void ACancelledRepositoryReductionStopsAndLeavesNoSampleToDelete()
		{
			using (SqlServerStandIn server = SqlServerStandIn.Start())
			{
				string folder = TestFiles.NewFolder();
				string settingsXml = ActModuleTests.TrainedRepository(server, "Reduce", folder);
				ParameterSerializer settings = (ParameterSerializer)new XmlSerializer(typeof(ParameterSerializer)).Deserialize(new StringReader(settingsXml));
				settings.Initialize("Reduce", folder);
				ActEngine engine = new ActEngine();
				engine.SetParameters(settings, new ParameterEventArgs());
				RepositorySizeReducer reducer = new RepositorySizeReducer(engine);
				reducer.ReduceStepPerformed += delegate(object sender, CancelEventArgs e) { e.Cancel = reducer.ReduceProtocoll[reducer.ReduceProtocoll.Count - 1].Contains("deactivated sample"); };

				reducer.DetermineSamplesToDelete(0);

				Assert.Contains(reducer.ReduceProtocoll, line => line.Contains("deactivated sample"));
				Assert.DoesNotContain(reducer.ReduceProtocoll, line => line.StartsWith("Classifier Analyzed, Original"));
				Assert.Empty(reducer.DeactivatedSampleIds);
				Assert.Equal(4, engine.GetActiveDocuments().Length);
			}
		}
	}
}

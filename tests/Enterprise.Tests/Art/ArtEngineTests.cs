using System.Drawing;
using DrabeTix.Art.Engine;
using DrabeTix.Art.Engine.Interface;
using DrabeTix.Data.Xml;
using Xunit;

namespace Enterprise.Tests
{
	public class ArtEngineTests
	{
		// The engine learns a labelled invoice and a letter into its index, classifies a new
		// invoice as the learnt invoice and extracts its number where the sample had its number;
		// the key-based extension then finds the number beside the sample's key word.
		[Fact]
		public void LearnsSamplesClassifiesAndExtractsANewDocument()
		{
			Document sample = ArtKernelTests.NewDocument("Invoice", "Invoice", 20, 20, "Number:", 20, 100, "R-4711", 300, 100, "Acme", 20, 400);
			Field number = new Field(sample.OwnerDataPool, "Number", "R-4711", new Rectangle(290, 95, 80, 30));
			number.Sources.Add((ImageSource)sample.Sources[0].Clone());
			sample.Fields.Add(number);
			ArtDataPoolHelper.SetDocumentId(sample, 7, true);
			Document letter = ArtKernelTests.NewDocument("Letter", "Dear", 20, 20, "Sir", 100, 20);
			ArtDataPoolHelper.SetDocumentId(letter, 8, true);
			// The new invoice is scanned 150 pixels further right and 50 lower.
			Document invoice = ArtKernelTests.NewDocument("Scan", "Invoice", 170, 70, "Number:", 170, 150, "R-5000", 450, 152, "Acme", 170, 450);

			using (Engine engine = Engine.CreateEngine())
			using (IInvertedIndex index = engine.GetInvertedIndexInterface())
			using (IExtraction extraction = engine.GetExtractionInterface())
			{
				byte[] compiledSample = engine.CompileDocument(sample);
				index.AddDocument(sample, compiledSample);
				index.AddDocument(letter, engine.CompileDocument(letter));
				byte[] compiled = engine.CompileDocument(invoice);

				ISampleCandidate best = index.FindSampleCandidates(invoice, compiled)[0];
				Assert.Equal(7, best.DocId);

				int sampleConfidence = 0, extractedFields = 0;
				DataPool result = extraction.ExtractDocument(invoice, compiled, sample, compiledSample, best.InvIndexConfidence, ref sampleConfidence, ref extractedFields);
				Document extracted = result.RootNode.Documents[0];
				Assert.Equal("Invoice", extracted.Name);
				Assert.Equal("", extracted.Fields["Number"].Value);

				DataPool extended = new DrabeTix.Art.Engine.Extension.ArtEngine2().ExtractDocument(
					new DocumentData(extracted, compiled), new DocumentData(sample, compiledSample), best.InvIndexConfidence);
				Assert.Equal("R-5000", extended.RootNode.Documents[0].Fields["Number"].Value);
			}
		}

		// The table vote keeps the ART rows of a table that the IEE reading found no rows of.
		[Fact]
		public void VotingKeepsTheRowsOfATableTheOtherReadingFoundEmpty()
		{
			Document doc = ArtKernelTests.NewDocument("Invoice", "Item", 20, 100);
			Table art = new Table(doc.OwnerDataPool, "Items");
			doc.Fields.Add(art);
			TableRow row = new TableRow(doc.OwnerDataPool);
			row.Zone = new Rectangle(20, 100, 60, 20);
			art.Rows.Add(row);
			Field cell = new Field(doc.OwnerDataPool, "Name", "Item", new Rectangle(20, 100, 60, 20));
			cell.Sources.Add((ImageSource)doc.Sources[0].Clone());
			row.Fields.Add(cell);

			Table voted = new TableVoter().Vote(art, new Table(doc.OwnerDataPool, "Items"));

			Assert.Equal("Item", ((TableRow)Assert.Single(voted.Rows)).Fields["Name"].Value);
		}

		// Learning drops the inner pages that hold no field: of four pages with fields on the
		// first and the third, the empty second goes and the third stays.
		[Fact]
		public void LearningRemovesOnlyTheInnerPagesWithoutFields()
		{
			DataPool pool = new DataPool();
			ImageSourceInstance image = new ImageSourceInstance(pool, "scan.tif");
			pool.RootNode.SourceInstances.Add(image);
			Document doc = new Document(pool, "Invoice");
			pool.RootNode.Documents.Add(doc);
			for (int page = 1; page <= 4; page++)
				doc.Sources.Add(image.CreatePageInstance(page).GetSource());
			foreach (int page in new[] { 0, 2 })
			{
				Field field = new Field(pool, "Field" + page, "x", new Rectangle(10, 10, 50, 20));
				field.Sources.Add((ImageSource)doc.Sources[page].Clone());
				doc.Fields.Add(field);
			}
			System.Guid third = doc.Sources[2].Guid;

			new TrainDocumentOptimizer(null).TryRemovePureTablePages(new DocumentData(doc));

			Assert.Equal(3, doc.Sources.Count);
			Assert.Equal(third, doc.Sources[1].Guid);
		}
	}
}

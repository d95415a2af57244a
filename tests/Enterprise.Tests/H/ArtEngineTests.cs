using System.Drawing;
using System.Text;
using DrabeTix.Art.Engine;
using DrabeTix.Art.Engine.Interface;
using DrabeTix.Data.Xml;
using Xunit;

namespace Enterprise.Tests
{
	public class ArtEngineTests
	{
		// A one-page document whose full text holds these words (text, x, y), each 20 pixels a
		// character wide and 20 high, with its character boxes.
		static Document NewDocument(string name, params object[] words)
		{
			StringBuilder geowords = new StringBuilder();
			for (int i = 0; i < words.Length; i += 3)
			{
				string text = (string)words[i];
				int x = (int)words[i + 1], y = (int)words[i + 2];
				StringBuilder chars = new StringBuilder();
				for (int c = 0; c < text.Length; c++)
					chars.AppendFormat("<char><box>{0} {1} 20 20</box><choices>1 {2} 95</choices></char>", x + 20 * c, y, text[c]);
				geowords.AppendFormat("<geoword><value>{0}</value><box>{1} {2} {3} 20</box><logword>{4}</logword></geoword>", text, x, y, 20 * text.Length, chars);
			}
			string fulltext = "<drabetix><result><image><pagenumber>1</pagenumber></image><belravel><ocr><characterdetails><line>"
				+ geowords + "</line></characterdetails></ocr></belravel></result></drabetix>";
			DataPool pool = new DataPool();
			ImageSourceInstance source = new ImageSourceInstance(pool, name + ".tif");
			pool.RootNode.SourceInstances.Add(source);
			PageInstance page = source.CreatePageInstance(1);
			page.Variants.Add(new FullTextVariantInstance(pool, name + ".xml", Encoding.UTF8.GetBytes(fulltext), false));
			Document doc = new Document(pool, name);
			pool.RootNode.Documents.Add(doc);
			doc.Sources.Add(page.GetSource());
			return doc;
		}

		// The engine learns a labelled invoice and a letter into its index, classifies a new
		// invoice as the learnt invoice and extracts its number where the sample had its number;
		// the key-based extension then finds the number beside the sample's key word.
		[Fact]
		public void LearnsSamplesClassifiesAndExtractsANewDocument()
		{
			Document sample = NewDocument("Invoice", "Invoice", 20, 20, "Number:", 20, 100, "R-4711", 300, 100, "Acme", 20, 400);
			Field number = new Field(sample.OwnerDataPool, "Number", "R-4711", new Rectangle(290, 95, 140, 30));
			number.Sources.Add((ImageSource)sample.Sources[0].Clone());
			sample.Fields.Add(number);
			ArtDataPoolHelper.SetDocumentId(sample, 7, true);
			Document letter = NewDocument("Letter", "Dear", 20, 20, "Sir", 100, 20);
			ArtDataPoolHelper.SetDocumentId(letter, 8, true);
			// The new invoice is scanned 150 pixels further right and 50 lower.
			Document invoice = NewDocument("Scan", "Invoice", 170, 70, "Number:", 170, 150, "R-5000", 450, 152, "Acme", 170, 450);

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
	}
}

using System.Drawing;
using System.Linq;
using System.Text;
using DrabeTix.Art.Kernel;
using DrabeTix.Data.Xml;
using Xunit;

namespace Enterprise.Tests
{
	public class ArtKernelTests
	{
		// A one-page document whose page carries a full text with these words (text, x, y), each 60
		// pixels wide and 20 high, with the boxes of its characters.
		internal static Document NewDocument(string name, params object[] words)
		{
			StringBuilder geowords = new StringBuilder();
			for (int i = 0; i < words.Length; i += 3)
			{
				string text = (string)words[i];
				int x = (int)words[i + 1], y = (int)words[i + 2], width = 60 / text.Length;
				StringBuilder chars = new StringBuilder();
				for (int c = 0; c < text.Length; c++)
					chars.AppendFormat("<char><box>{0} {1} {2} 20</box><choices>1 {3} 95</choices></char>", x + width * c, y, width, text[c]);
				geowords.AppendFormat("<geoword><value>{0}</value><box>{1} {2} 60 20</box><logword>{3}</logword></geoword>", text, x, y, chars);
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

		// The engine learns a labelled invoice as sample 7, finds it for a new invoice of the same
		// layout and reads the new invoice's number where the sample had its number.
		[Fact]
		public void LearnsASampleAndExtractsADocumentOfItsLayout()
		{
			Document sample = NewDocument("Invoice", "Invoice", 20, 20, "Number:", 20, 100, "R-4711", 300, 100, "Acme", 20, 400);
			Field number = new Field(sample.OwnerDataPool, "Number", "R-4711", new Rectangle(290, 95, 80, 30));
			number.Sources.Add((ImageSource)sample.Sources[0].Clone());
			sample.Fields.Add(number);
			ArtDataHelper.SetArtSubNodeText("DocumentId", sample, "7", true);
			Document letter = NewDocument("Letter", "Dear", 20, 20, "Sir", 100, 20);
			ArtDataHelper.SetArtSubNodeText("DocumentId", letter, "8", true);
			Document invoice = NewDocument("Scan", "Invoice", 20, 20, "Number:", 20, 100, "R-5000", 300, 102, "Acme", 20, 400);

			using (IEngine engine = Engine.CreateEngine())
			using (IBaseMethods baseMethods = engine.GetBaseMethodsInterface())
			using (IInvertedIndex index = engine.GetInvertedIndexInterface())
			using (IExtraction extraction = engine.GetExtractionInterface())
			{
				byte[] compiledSample = baseMethods.CompileDocument(sample);
				index.AddDocument(sample, compiledSample);
				index.AddDocument(letter, baseMethods.CompileDocument(letter));
				byte[] compiled = baseMethods.CompileDocument(invoice);

				SampleCandidate best = index.FindSampleCandidates(invoice, compiled).First();
				Assert.Equal(7, best.DocId);
				Assert.Equal(0.6, best.Confidence, 3);

				Document result = extraction.ExtractDocument(invoice, compiled, sample, compiledSample, best.Confidence).RootNode.Documents[0];
				Assert.Equal("Invoice", result.Name);
				Field extracted = result.Fields["Number"];
				Assert.Equal("R-5000", extracted.Value);
				Assert.Equal(new Rectangle(300, 102, 60, 20), extracted.Zone);
			}
		}

		// A document without full texts cannot be compiled.
		[Fact]
		public void ADocumentWithoutFullTextIsRefused()
		{
			DataPool pool = new DataPool();
			Document doc = new Document(pool, "Empty");
			pool.RootNode.Documents.Add(doc);
			using (IEngine engine = Engine.CreateEngine())
			using (IBaseMethods baseMethods = engine.GetBaseMethodsInterface())
				Assert.Throws<System.ArgumentOutOfRangeException>(() => baseMethods.CompileDocument(doc));
		}
	}
}

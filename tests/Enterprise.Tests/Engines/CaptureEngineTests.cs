using System.Collections.Generic;
using System.Drawing;
using System.IO;
using CaptureEngines.NLPClassification;
using CaptureEngines.TiffText;
using CymeVio;
using DrabeTix.Data.Xml;
using Xunit;
using ZENRATOR.IntelligentNormalization;

namespace Enterprise.Tests
{
	public class CaptureEngineTests
	{
		[Fact]
		public void TiffPageWritesItsTextIntoTheTiffTagsAndReadsItBack()
		{
			string dir = TestFiles.NewFolder();
			string scan = Path.Combine(dir, "scan.tif");
			using (Bitmap image = new Bitmap(200, 80))
			{
				using (Graphics g = Graphics.FromImage(image))
					g.DrawString("Total 42", new Font(FontFamily.GenericMonospace, 12), Brushes.Black, 10, 30);
				image.Save(scan, System.Drawing.Imaging.ImageFormat.Tiff);
			}
			TiffText text = new TiffText();
			text.Clear();
			text.Fonts.Add(new TiffFont { Name = "Mono", AscenderHeight = 20, DescenderHeight = 5, Weight = 400 });
			int x = 10;
			foreach (char c in "Total 42")
				text.Characters.Add(new TiffCharacter { CharacterCode = c, X = x += 12, Y = 40, Width = 10 });
			// libgdiplus keeps the tags on the bitmap but writes only the baseline tags into the
			// file, so the page is read back from the bitmap that carries them.
			TiffPage page = new TiffPage();
			page.LoadPageImage(scan);
			Assert.False(page.HasText);
			page.PutTextIntoTiffTags(text);
			page.StoreTextInTiffTags(page.PageImage);

			TiffPage read = new TiffPage();
			read.SetPageImage(page.PageImage);
			Assert.True(read.HasText);
			TiffText back = read.GetTextFromTiffTags();
			Assert.True(back.IsValid, back.Error?.ToString());
			Assert.Equal("Total 42", back.GetPlainText());
			Assert.Equal("Mono", back.Fonts[0].Name);
			Assert.Equal(x, back.Characters[7].X);
		}

		[Fact]
		public void DecimalNormalizerLearnsTheDelimitersOfItsCandidates()
		{
			DecimalNormalizer normalizer = new DecimalNormalizer(new[] {
				new DecimalCandidate("1.234,50"), new DecimalCandidate("17,30"), new DecimalCandidate("2.000,00") });
			Assert.Equal(',', normalizer.DecimalDelimiter);
			Assert.Equal('.', normalizer.ThousandDelimiter);
			Assert.Equal("12345.67", normalizer.Work("12.345,67"));
			Assert.Equal("99.90€", normalizer.Work("99,90€"));
		}

		[Fact]
		public void NormOpsNormalizesAmountsByCultureAndMarksWhatItCannot()
		{
			NormOps norm = new NormOps();
			norm.setCultureList(norm.AmountType, "de-DE");
			string normed = "";
			Assert.Equal(DataState.dsDone, norm.normalize(norm.AmountType, "1.234,50", ref normed));
			Assert.Equal("1234.50", normed);
			Assert.Equal(DataState.dsDirty, norm.normalize(norm.AmountType, "abc", ref normed));
			// Cultures passed with the call serve a datatype that has none configured yet.
			Assert.Equal(DataState.dsDone, new NormOps().normalize2(norm.AmountType, "2.000,25", ref normed, "de-DE", out _));
			Assert.Equal("2000.25", normed);
		}

		[Fact]
		public void NormOpsReadsATaiwaneseEraYearDate()
		{
			NormOps norm = new NormOps();
			norm.setCultureList(norm.DateType, "zh-TW");
			string normed = "";
			Assert.Equal(DataState.dsDone, norm.normalize(norm.DateType, "113/05/01", ref normed));
			Assert.Equal("2024-05-01", normed);
		}

		[Fact]
		public void NlpEngineRanksTheClassWhoseTextIsMostAlike()
		{
			NLPClassificationEngine engine = new NLPClassificationEngine();
			Dictionary<string, byte[]> models = new Dictionary<string, byte[]> {
				{ "Invoice", engine.Train(new[] { "invoice number total amount due vat", "invoice date total net amount" }) },
				{ "Letter", engine.Train(new[] { "dear sir we write to inform you", "kind regards yours sincerely" }) } };
			List<NLPClassificationResult> results = engine.SimilarityClassification(models, "invoice total amount vat due");
			Assert.Equal("Invoice", results[0].ClassLabel);
			Assert.True(results[0].Score > results[1].Score);
		}
	}
}

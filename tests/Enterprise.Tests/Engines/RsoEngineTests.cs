using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using CaptureEngines.TiffText;
using RecoStar;
using RecoStar.Result.Parser;
using RsoApi;
using Xunit;

namespace Enterprise.Tests
{
	public class RsoEngineTests
	{
		[Fact]
		public void TextFieldReadsTheWordsInItsZoneAndTheLinesSortLeftToRight()
		{
			// A 300 dpi page carrying electronic text: one line at the top, and at the bottom a line
			// whose right part comes first in the text.
			string scan = System.IO.Path.Combine(TestFiles.NewFolder(), "page.tif");
			using (Bitmap blank = new Bitmap(1200, 600))
			{
				blank.SetResolution(300, 300);
				blank.Save(scan, System.Drawing.Imaging.ImageFormat.Tiff);
			}
			TiffText text = new TiffText();
			text.Clear();
			text.Fonts.Add(new TiffFont { Name = "Mono", AscenderHeight = 40, DescenderHeight = 10, Weight = 400 });
			AddText(text, "Invoice 4711", 100, 60);
			AddText(text, "12.50", 700, 400);
			AddText(text, "Total", 100, 400);
			// libgdiplus writes no text tags into a file, so the page goes on as the bitmap that carries them.
			TiffPage tiff = new TiffPage();
			tiff.LoadPageImage(scan);
			tiff.PutTextIntoTiffTags(text);
			tiff.StoreTextInTiffTags(tiff.PageImage);
			tiff.PageImage.SetResolution(300, 300);
			PImageWorkItem image = new PImageWorkItem(tiff.PageImage);

			// The lower half of the page, in millimetres.
			RsoTextFieldDescription field = new RsoTextFieldDescription { Country = "GERMANY", Zone = new RectangleF(0, 25, 100, 25) };

			// The engine holds no licence, so the engine run stops at the project's requirements.
			Exception refused = Assert.ThrowsAny<Exception>(() => new RsoEngine().Work(image, field));
			Assert.Contains("License is invalid", refused.Message);

			// Behind the licence: the project as the pool has it made, run on the image.
			PProject project = new RsoTextProjectCreator().CreateProject(field);
			Assert.True(project.Work(image), RsoMessageHandler.Instance.LastErrorMessage);
			PTagWorkItem result = (PTagWorkItem)project.OutputWorkItem.CloneManagedOnly();
			project.ClearIntermediateResult();

			List<TextLineParser> lines;
			using (DocumentParser document = DocumentParser.LoadFromTagWorkItem(result))
				lines = RsoResLineSorter.GetAllValidRsoLines(document.ReadAreas[0].TextLines);
			List<List<TextLineParser>> rows = RsoResLineSorter.CollectOverlappingLines(lines);

			Assert.Single(rows);
			Assert.Equal(new[] { "Total", "12.50" },
				rows[0].SelectMany(l => l.Words).Select(w => new string(w.Characters.Select(c => c.UnicodeChar).ToArray())));
			// Coordinates are relative to the field's zone (25 mm = 295 pixels from the top).
			Assert.Equal(new Rectangle(100, 105, 150, 60), rows[0][0].Geometry.ToRectangle());
		}

		[Fact]
		public void AReusedBoxReadProjectSearchesTheZoneOfTheNextField()
		{
			RsoBoxReadProjectCreator creator = new RsoBoxReadProjectCreator();
			PProject project = creator.CreateProject(new RsoBoxReadFieldDescription { Country = "GERMANY", Zone = new RectangleF(0, 25, 100, 25) });

			creator.SetRuntimeParameter(new RsoBoxReadFieldDescription { Country = "GERMANY", Zone = new RectangleF(10, 50, 80, 20) }, project);

			RecoStar.Parameter.PZone zone = ((RecoStar.Parameter.Recognition.BoxSearchField)((RecoStar.Parameter.Recognition.FormOperator)project.Operator).Forms.FormRecoOperator("Unknown").FieldRegistration).Zone;
			Assert.Equal(new[] { 1000, 5000, 8000, 2000 }, new[] { zone.Left, zone.Top, zone.Width, zone.Height });
		}

		static void AddText(TiffText text, string s, int x, int y)
		{
			foreach (char c in s)
			{
				text.Characters.Add(new TiffCharacter { CharacterCode = c, X = x, Y = y, Width = 30 });
				x += 30;
			}
		}
	}
}

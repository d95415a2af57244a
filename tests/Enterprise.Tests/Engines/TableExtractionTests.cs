using System.Collections.Generic;
using System.Linq;
using Xunit;
using ZENRATOR.Table;

namespace Enterprise.Tests
{
	public class TableExtractionTests
	{
		static readonly string[][] Items1 = { new[] { "2", "Screws", "4.50" }, new[] { "10", "Nuts", "1.20" }, new[] { "1", "Hammer", "19.90" }, new[] { "5", "Washers", "0.75" } };
		static readonly string[][] Items2 = { new[] { "3", "Bolts", "7.10" }, new[] { "12", "Hinges", "3.35" }, new[] { "4", "Drills", "24.00" } };
		static readonly int[] Left = { 200, 500, 1600 };
		static readonly int[] Width = { 60, 320, 140 };

		// An OCR word: its characters share the word's zone evenly.
		static Geoword Word(Rectangle zone, int page, string value)
		{
			int w = zone.Width / value.Length;
			return new Geoword(zone, page, value, value.Select((c, i) => new Character(c, 90, new Rectangle(zone.Left + i * w, zone.Top, w, zone.Height))).ToArray());
		}

		// A page of words: a heading, the column heads and one line of words per item, 60 pixels apart.
		static GeowordStore Page(string[][] items, int top, int page, TableParams parameters)
		{
			var words = new List<Geoword> {
				Word(new Rectangle(200, 150, 420, 50), page, "INVOICE"),
				Word(new Rectangle(Left[0], top - 80, 80, 35), page, "Qty"),
				Word(new Rectangle(Left[1], top - 80, 240, 35), page, "Description"),
				Word(new Rectangle(Left[2], top - 80, 120, 35), page, "Price") };
			for (int i = 0; i < items.Length; i++)
				for (int c = 0; c < 3; c++)
					words.Add(Word(new Rectangle(Left[c], top + 60 * i, Width[c] * items[i][c].Length / 6 + 20, 35), page, items[i][c]));
			words.Add(Word(new Rectangle(1400, top + 60 * items.Length + 100, 200, 35), page, "Total"));
			return new GeowordStore(words.ToArray(), page, parameters);
		}

		[Fact]
		public void TableLearnedFromOneInvoiceIsExtractedFromTheWordsOfAnother()
		{
			var parameters = new TableParams();
			var columns = new[] { new ColumnDescription("Quantity", TableItemType.Decimal, parameters),
				new ColumnDescription("Text", TableItemType.Description, parameters), new ColumnDescription("Price", TableItemType.Amount, parameters) };
			GeowordStore sample = Page(Items1, 600, 0, parameters);
			TableLine[] confirmed = Items1.Select((item, i) => new TableLine(
				Enumerable.Range(0, 3).Select(c => new TableCell(columns[c], sample.Geowords.Single(g => g.Value == item[c] && g.Zone.Top == 600 + 60 * i).Zone, item[c])).ToArray(), 0, string.Empty)).ToArray();

			string model = TableWrapper.Learn(TableWrapper.PrepareLearn(new TableLine[0], confirmed, parameters), new FulltextContainerSimple(new[] { sample }), string.Empty, parameters);
			Assert.False(string.IsNullOrEmpty(model));

			TableLine[] lines = TableWrapper.Extract(new FulltextContainerSimple(new[] { Page(Items2, 900, 0, parameters) }), model, columns, parameters);
			Assert.Equal(Items2.Select(i => string.Join("|", i)), lines.Select(l => string.Join("|", l.Cells.OrderBy(c => c.Zone.Left).Select(c => c.Value))));
		}

		// A price column whose cut has learnt the prefix "Qty:" normalizes the number that the cut leaves.
		[Fact]
		public void ANumericColumnNormalizesTheValueItsCutLeaves()
		{
			var cut = new ZENRATOR.IntelligentNormalization.Cut();
			cut.Learn("12.50", "Qty:12.50");
			var column = new ColumnDescription("Price", TableItemType.Amount, new TableParams()) { Cut = cut };

			Assert.Equal("7.25", column.Normalize("Qty:7.25"));
		}
	}
}

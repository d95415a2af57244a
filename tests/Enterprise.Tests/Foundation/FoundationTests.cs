using System.Collections.Generic;
using System.Linq;
using DrabeTix.Algorithms.MathBase;
using DrabeTix.Algorithms.TextSorter;
using DrabeTix.Art.Core;
using Xunit;

namespace Enterprise.Tests
{
	public class FoundationTests
	{
		static TextSegment Word(string text, int left, int top)
		{
			var chars = new List<CharPos>();
			for (int i = 0; i < text.Length; i++)
			{
				chars.Add(new CharPos { Zone = new Box(left + i * 20, top, 18, 30, 0), Ch = text[i], Conf = 95 });
			}
			var segment = new TextSegment(new Box(left, top, text.Length * 20 - 2, 30, 0), chars);
			segment.UpdateString();
			return segment;
		}

		[Fact]
		public void TextDocumentSortsSegmentsIntoReadingOrderAndDropsSpecks()
		{
			var document = new TextDocument();
			document.Info.Pages.Add(new PageInformation { MaxRightPos = 2000, MaxBottomPos = 3000 });
			document.Segments.Add(Word("second", 100, 400));
			document.Segments.Add(Word("world", 500, 102));
			document.Segments.Add(Word("line", 500, 401));
			document.Segments.Add(Word("hello", 100, 100));
			// A one-character speck at the right page edge is dropped.
			document.Segments.Add(Word(".", 1990, 250));

			document.SortSegments();

			Assert.Equal(new[] { "hello", "world", "second", "line" }, document.Segments.Select(s => s.Str).ToArray());
		}

		[Fact]
		public void AccumulationAnalysisFindsTheCommonLeftBorder()
		{
			// Left edges of words: four start near 100, two elsewhere; the text sorter takes the
			// topmost maximum with more than two members as the page's left text border.
			var order = new List<int> { 0, 1, 2, 3, 4, 5 };
			var lefts = new List<int> { 101, 99, 400, 100, 100, 550 };
			AccumulationMaxima maxima = new AccumulationAnalysis().Process(order, lefts, 3, 0, 660, 30, 1.0, 0);

			AccumulationMaximum largest = maxima.OrderByDescending(m => m.Count).First();
			Assert.Equal(4, largest.Count);
			Assert.Equal(100, MathFunctions.Round(largest.Yav));
		}
	}
}

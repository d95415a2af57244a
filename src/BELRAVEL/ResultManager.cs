using System.Collections.Generic;
using System.Linq;
using BELRAVEL.Data.Paragraphs;

namespace BELRAVEL
{
	using TextLine = BELRAVEL.Data.Paragraphs.Text.Line;

	/// <summary>
	/// The result of a commit: the selected paragraphs of the page text as words in click order,
	/// as words in the order of the full text, and as lines of the page that hold them.
	/// </summary>
	public class ResultManager : ILineDataProvider
	{
		private readonly Dictionary<Line, TextLine> textLines = new Dictionary<Line, TextLine>();

		internal ResultManager(PageText pageText)
		{
			List<KeyValuePair<IParagraph, Word>> selected = new List<KeyValuePair<IParagraph, Word>>();
			foreach (IParagraph paragraph in pageText.Paragraphs)
			{
				Word word = new Word(paragraph.Text, paragraph.Zone, paragraph.Word != null ? paragraph.Word.Box : paragraph.Zone,
					paragraph.Word != null ? paragraph.Word.Confidence : -1);
				if (paragraph.Characters != null)
				{
					foreach (Data.Paragraphs.Text.Character character in paragraph.Characters)
					{
						word.Characters.Add(new Character(character.Text, character.Box, character.Confidence));
					}
				}
				WordsClickOrder.Add(word);
				selected.Add(new KeyValuePair<IParagraph, Word>(paragraph, word));
			}

			// Words of the full text keep their reading order; free paragraphs follow by position.
			IEnumerable<KeyValuePair<IParagraph, Word>> ordered = selected
				.OrderBy(pair => pair.Key.Word != null ? pair.Key.Word.PositionInFulltext : int.MaxValue)
				.ThenBy(pair => pair.Key.Zone.Top).ThenBy(pair => pair.Key.Zone.Left);

			Dictionary<TextLine, Line> lineOfText = new Dictionary<TextLine, Line>();
			foreach (KeyValuePair<IParagraph, Word> pair in ordered)
			{
				Words.Add(pair.Value);
				TextLine textLine = pair.Key.Word != null ? pair.Key.Word.Line : null;
				Line line;
				if (textLine == null || !lineOfText.TryGetValue(textLine, out line))
				{
					line = new Line(this);
					Lines.Add(line);
					textLines[line] = textLine;
					if (textLine != null)
					{
						lineOfText[textLine] = line;
					}
				}
				line.Words.Add(pair.Value);
			}
		}

		public LineCollection Lines { get; } = new LineCollection();

		public WordCollection Words { get; } = new WordCollection();

		public WordCollection WordsClickOrder { get; } = new WordCollection();

		#region ILineDataProvider Members
		string ILineDataProvider.GetValue(Line line)
		{
			return string.Join(" ", line.Words.Select(word => word.Value).ToArray());
		}

		System.Drawing.Rectangle ILineDataProvider.GetZone(Line line)
		{
			System.Drawing.Rectangle zone = System.Drawing.Rectangle.Empty;
			foreach (Word word in line.Words)
			{
				zone = Line.CombineBox(zone, word.Zone);
			}
			return zone;
		}

		System.Drawing.Rectangle ILineDataProvider.GetCompleteZone(Line line)
		{
			TextLine textLine = textLines[line];
			return textLine != null ? textLine.Box : ((ILineDataProvider)this).GetZone(line);
		}

		int ILineDataProvider.GetConfidence(Line line)
		{
			return line.Words.Count == 0 ? -1 : line.Words.Min(word => word.Confidence);
		}

		TextLine ILineDataProvider.GetTextLine(Line line)
		{
			return textLines[line];
		}
		#endregion
	}
}

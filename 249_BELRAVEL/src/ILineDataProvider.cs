using System.Drawing;
using BELRAVEL.Data.Paragraphs.Text;

namespace BELRAVEL {
    internal interface ILineDataProvider {
	/// <summary>
	/// Each member derives one aspect of the given line: text, zone, complete zone, confidence or
	/// text line.
	/// </summary>
	string GetValue(Line line);

	Rectangle GetZone(Line line);

	Rectangle GetCompleteZone(Line line);

	int GetConfidence(Line line);

	BELRAVEL.Data.Paragraphs.Text.Line GetTextLine(Line line);
    }
}

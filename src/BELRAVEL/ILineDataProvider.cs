/*
 * Internal lookup of a line's value, zones, confidence and underlying text line.
 */
using System.Drawing;
using BELRAVEL.Data.Paragraphs.Text;

namespace BELRAVEL {
    internal interface ILineDataProvider {
	string GetValue(Line line);

	System.Drawing.Rectangle GetZone(Line line);

	System.Drawing.Rectangle GetCompleteZone(Line line);

	int GetConfidence(Line line);

	BELRAVEL.Data.Paragraphs.Text.Line GetTextLine(Line line);
    }
}

using System.Collections.Generic;
using System.Drawing;
using System.Text.RegularExpressions;

namespace FENVABEX
{
	public class SearchResult
	{
		protected List<SearchResult> diagResults = new List<SearchResult>();
		/// <summary>
		/// Stays -1 unless the Match constructor was used.
		/// </summary>
		public    int                matchIndex = -1; // location in original result string
		public    SearchResult       key;

		public string Name { get; set; } = "";
		public Rectangle Zone { get; set; } = Rectangle.Empty;
		public string Value { get; private set; } = "";
		/// <summary>
		/// -1 means no quality was determined, for example when the match lies beyond the page's
		/// chars.
		/// </summary>
		public int OcrQuality { get; private set; } = -1; // wie in SearchOcrMatch benutzt "average OCR quality in pixels

		// private ctor
		private SearchResult(string name, string value, int confidence)
		{
			this.Name = name;
			this.Value = value;
			this.Confidence = confidence;
		}

		// ctor by author. value is mandatory, zone may be supplied
		public SearchResult(string name, string value, int confidence, int ocrQuality, Rectangle zone)
			: this(name, value, confidence)
		{
			this.OcrQuality = ocrQuality;
			this.Zone = zone;
		}

		// ctor for internal use. zone is automatically retrieved from zoneOcrPage
		public SearchResult(string name, string value, int confidence, Match match, OcrPage zoneOcrPage)
			: this(name, value, confidence)
		{
			this.matchIndex = match.Index;
			this.InitFromMatch(zoneOcrPage, match.Index, match.Length);
		}

		public List<SearchResult> DiagResults
		{
			get
			{
				return this.diagResults;
			}
		}

		public int Confidence { get; private set; }

		/// <summary>
		/// Initiializes a searchresult from a match object and sets the zone and OcrQuality member variables
		/// </summary>
		/// <param name="page"></param>
		/// <param name="start"></param>
		/// <param name="length"></param>
		private void InitFromMatch(OcrPage page, int start, int length)
		{
			List<OcrChar> chars = page.GetChars();
			// An out-of-range match leaves Zone empty and OcrQuality at its earlier value instead
			// of throwing.
			if (chars.Count < start + length)
			{
				return;
			}
			Rectangle zone = Rectangle.Empty;
			// The quality is the lowest char quality in the match. Chars of 90, 40 and 100 give
			// 40. A zero-length match keeps 100 with an empty zone.
			this.OcrQuality = 100;
			for (int i = start; i < start + length; i++)
			{
				zone = OcrObject.Add2Zone(chars[i].Zone, zone);
				if (chars[i].OcrQuality < this.OcrQuality)
				{
					this.OcrQuality = chars[i].OcrQuality;
				}
			}
			this.Zone = zone;
		}
	}
}

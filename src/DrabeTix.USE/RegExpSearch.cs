using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text.RegularExpressions;

namespace DrabeTix.USE {
    /// <summary>
    /// Searched for parts ,the given regular expression ,matches. 
    /// </summary>
    public class RegExpSearch : SearchField {
        private string RegExPattern;
        private RegexOptions RegexOpts;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="name">Name of this search to identify it in the results.</param>
        /// <param name="zone">The zone to search in.</param>
        /// <param name="regExPattern">The regular expression to search for.</param>
        public RegExpSearch(string name, Rectangle zone, string regExPattern) {
            RegExPattern = regExPattern;
            SearchZone = zone;
            Name = name;
            // Singleline is always set, so a dot also matches line breaks in the page text.
            RegexOpts = (RegexOptions.Singleline);
        }

        /// <summary>
        /// Constructs a new instance, with aditional options.
        /// </summary>
        /// <param name="name">Name of this search to identify it in the results.</param>
        /// <param name="zone">The zone to search in.</param>
        /// <param name="regExPattern">The regular expression to search for.</param>
        /// <param name="regexOpts">Special options for the regular expression.</param>
        public RegExpSearch(string name, Rectangle zone, string regExPattern, RegexOptions regexOpts) {
            RegExPattern = regExPattern;
            SearchZone = zone;
            Name = name;
            // Extra options are combined with Singleline, never replacing it.
            RegexOpts = (RegexOptions.Singleline | regexOpts);
        }

        /// <summary>
        /// Matches run on the text of the zone-restricted page, so match indexes refer to that
        /// restricted text.
        /// </summary>
        public override List<SearchResult> internalSearch(OcrPage ocrPage, Rectangle uprightSearchZone) {
            OcrPage zoneOcrPage = ocrPage.restrict2Rectangle(uprightSearchZone);

            // A new Regex is built on every search; an invalid pattern throws here and is not
            // caught.
            Regex regex = new Regex(RegExPattern, RegexOpts);
            MatchCollection matches = regex.Matches(zoneOcrPage.Content);

            List<SearchResult> searchResults = new List<SearchResult>(matches.Count);

            foreach (Match match in matches) {
                // create result with merged zone
                Rectangle zone = zoneOcrPage.GetPositionFromAsciiCoordinates(match.Index, match.Length, out int ocrQuality);
                SearchResult searchResult = new SearchResult();
                searchResult.Name = Name;
                searchResult.Value = match.ToString();
                searchResult.Zone = zone;
                // Regex hits always get confidence 100; the OCR quality of the matched characters
                // is kept apart.
                searchResult.Confidence = 100;
                searchResult.OcrQuality = ocrQuality;
                searchResult.matchIndex = match.Index;
                searchResults.Add(searchResult);
            }

            return searchResults;
        }


    }
}

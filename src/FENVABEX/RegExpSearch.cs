using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text.RegularExpressions;

namespace FENVABEX
{
    /// <summary>
    /// A search over FENVABEX's own OCR page. The zone is given in the page's original
    /// coordinates unless uprightCoordinates is set; results come back in the same coordinates.
    /// Without a hit the list holds one empty result, so callers can read its first element.
    /// </summary>
    public abstract class SearchField
    {
        /// <summary>Case sensitivity: On compares letters as they are, Off ignores their case.</summary>
        public enum CS { On, Off }
        /// <summary>Blank suppression: None keeps the blanks, IgnoreAll lets any blank be missing or extra.</summary>
        public enum BS { None, IgnoreAll }

        public string Name { get; set; }
        public CS CaseSensivity { get; set; }
        public BS BlankSuppress { get; set; }
        public Rectangle SearchZone { get; set; } = Rectangle.Empty;

        protected abstract List<SearchResult> internalSearch(OcrPage ocrPage);

        public List<SearchResult> search(OcrPage ocrPage)
        {
            return search(ocrPage, SearchZone);
        }

        public List<SearchResult> search(OcrPage ocrPage, Rectangle searchZone, bool uprightCoordinates = false)
        {
            Rectangle uprightZone = searchZone;
            if (!uprightCoordinates && ocrPage.transOrg2Upright != null && !searchZone.IsEmpty)
            {
                uprightZone = ocrPage.transOrg2Upright.transformZone(searchZone);
            }
            List<SearchResult> results = internalSearch(uprightZone.IsEmpty ? ocrPage : ocrPage.restrict2Rectangle(uprightZone));
            if (!uprightCoordinates && ocrPage.transUpright2Org != null)
            {
                foreach (SearchResult result in results)
                {
                    result.Zone = ocrPage.transUpright2Org.transformZone(result.Zone);
                }
            }
            if (results.Count == 0)
            {
                results.Add(new SearchResult(Name, "", 0, -1, Rectangle.Empty));
            }
            return results;
        }

        public static string maskRegExSpecialChars(string excl)
        {
            return DrabeTix.USE.SearchField.maskRegExSpecialChars(excl);
        }
    }

    /// <summary>
    /// Finds the parts of the page text that a regular expression matches, each with the zone of
    /// its characters.
    /// </summary>
    public class RegExpSearch : SearchField
    {
        private readonly string regExPattern;
        private readonly RegexOptions regexOpts = RegexOptions.Singleline;

        public RegExpSearch(string name, Rectangle zone, string regExPattern)
        {
            Name = name;
            SearchZone = zone;
            this.regExPattern = regExPattern;
        }

        /// <summary>
        /// options: further RegexOptions by name, comma separated ("IgnoreCase"); empty for none.
        /// </summary>
        public RegExpSearch(string name, Rectangle zone, string regExPattern, string options)
            : this(name, zone, regExPattern)
        {
            if (!string.IsNullOrEmpty(options))
            {
                regexOpts |= (RegexOptions)Enum.Parse(typeof(RegexOptions), options, true);
            }
        }

        protected override List<SearchResult> internalSearch(OcrPage ocrPage)
        {
            List<SearchResult> results = new List<SearchResult>();
            foreach (Match match in new Regex(regExPattern, regexOpts).Matches(ocrPage.Content))
            {
                results.Add(new SearchResult(Name, match.Value, 100, match, ocrPage));
            }
            return results;
        }
    }
}

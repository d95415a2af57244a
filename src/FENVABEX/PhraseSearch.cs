using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace FENVABEX
{
    /// <summary>
    /// Finds phrases, exactly or fuzzily at MatchRate percent, on FENVABEX's OCR page: hands on to
    /// DrabeTix.USE's phrase search over the same recognition result. Phrases that must not occur
    /// drop the hits they overlap.
    /// </summary>
    public class PhraseSearch : SearchField
    {
        private readonly List<string> phrases;
        private readonly List<string> exclusionPhrases;

        public int MatchRate { get; set; } = 80;

        public PhraseSearch(string name, Rectangle zone, List<string> phrases)
            : this(name, zone, phrases, new List<string>())
        {
        }

        public PhraseSearch(string name, Rectangle zone, List<string> phrases, List<string> exclusionPhrases)
        {
            Name = name;
            SearchZone = zone;
            this.phrases = phrases;
            this.exclusionPhrases = exclusionPhrases;
        }

        protected override List<SearchResult> internalSearch(OcrPage ocrPage)
        {
            var page = (DrabeTixOcrPage)ocrPage;
            var search = new DrabeTix.USE.PhraseSearch(Name, Rectangle.Empty, phrases, exclusionPhrases)
            {
                MatchRate = MatchRate,
                CaseSensivity = CaseSensivity == CS.Off ? DrabeTix.USE.SearchField.CS.IgnoreCase : DrabeTix.USE.SearchField.CS.DontIgnoreCase,
                BlankSuppress = BlankSuppress == BS.IgnoreAll ? DrabeTix.USE.SearchField.BS.All : DrabeTix.USE.SearchField.BS.None
            };
            // The zone is the upright one that this page was restricted to, as the hits are.
            return search.searchWithParamEval(new DrabeTix.USE.DrabeTixOcrPage(page.XDoc, Rectangle.Empty, page.LineFeeds), page.DefinitionZone)
                .Where(hit => hit.Value != "")
                .Select(hit => new SearchResult(Name, hit.Value, hit.Confidence, hit.OcrQuality, hit.Zone)).ToList();
        }
    }
}

/*
 * Tries several alternative searches in order and returns the results of the first one whose
 * leading result has a value, renamed to this search's name. Results of the children tried before
 * that one are attached as diagnostics to the first returned result. When no child finds anything,
 * an empty placeholder is returned instead.
 */
using System.Collections.Generic;
using System.Drawing;

namespace DrabeTix.USE {
    public class FirstOfSearch : SearchField {
        protected List<SearchField> SearchFields;

        public FirstOfSearch(string name, List<SearchField> searchFields) {
            SearchFields = searchFields;
            Name = name;
        }

        public override List<SearchResult> internalSearch(OcrPage ocrPage, Rectangle uprightSearchZone) {

            List<SearchResult> goodHits = null;
            List<SearchResult> badHits = new List<SearchResult>();

            foreach (SearchField searchField in SearchFields) {
                List<SearchResult> searchResults;
                // With inheritZone set, the child searches this search's upright zone. Otherwise
                // the child's own SearchZone is converted to upright. Passing true tells search
                // not to convert again.
                if (inheritZone) {
                    // upright are already converted
                    searchResults = searchField.search(ocrPage, uprightSearchZone, true);
                } else {
                    searchResults = searchField.search(ocrPage, ocrPage.transOrg2Upright.transformZone(searchField.SearchZone), true);
                }
                // A child's search always finalizes its list, so a miss arrives as a placeholder
                // whose Value is empty.
                if ((searchResults.Count > 0) && (searchResults[0].Value != ""))
                {
                    goodHits = searchResults;
                    break;
                }
                badHits.AddRange(searchResults);
            }

            if (goodHits == null) {
                goodHits = new List<SearchResult>();
                addEmptyResult(ref goodHits);
            }

            // review zones: change names
            foreach (SearchResult sr in goodHits) {
                sr.Name = Name;
            }

            // goodHits holds at least one entry here, so index 0 exists.
            goodHits[0].DiagResults.AddRange(badHits);
            return goodHits;
        }

    }
}

/*
 * Returns the whole text inside the zone as one result, with the zone that RestrictedContent
 * reports as actually read.
 */
using System.Collections.Generic;
using System.Drawing;

namespace DrabeTix.USE {
    public class TextField : SearchField {

        public override List<SearchResult> internalSearch(OcrPage ocrPage, Rectangle uprightSearchZone) {

            List<SearchResult> searchResults = new List<SearchResult>(1);

            SearchResult result = new SearchResult();
            result.Name = Name;

            Rectangle searchedZone = new Rectangle();
            result.Value = ocrPage.RestrictedContent(uprightSearchZone, ref searchedZone);
            result.Zone = searchedZone;

            searchResults.Add(result);

            return searchResults;
        }
    }
}

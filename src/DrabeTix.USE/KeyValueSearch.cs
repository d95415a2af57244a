/*
 * Finds a label first, then searches for its value at an offset from each label found. Each
 * non-empty key result places the value search's zone relative to that key's zone. Value hits from
 * keys that produced a real value are kept, linked to their key and ordered by the key's position.
 * Nested hits are then thinned out: where one zone contains another, only the hit nearer its own
 * key survives.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace DrabeTix.USE {
    public class KeyValueSearch : SearchField {
        protected SearchField KeySearch;
        protected SearchField ValueSearch;

        public KeyValueSearch(string name, SearchField keySearch, SearchField valueSearch) {
            KeySearch = keySearch;
            ValueSearch = valueSearch;
            Name = name;
        }

        public override List<SearchResult> internalSearch(OcrPage ocrPage, Rectangle uprightSearchZone) {

            List<SearchResult> goodHits = new List<SearchResult>();
            List<SearchResult> badHits = new List<SearchResult>();

            List<SearchResult> keyResults =  KeySearch.search(ocrPage, ocrPage.transOrg2Upright.transformZone(KeySearch.SearchZone), true);
            foreach (SearchResult keyResult in keyResults) {
                if (keyResult.Value == "") {
                    continue;
                }
                Rectangle zone = keyResult.Zone;
                // ValueSearch.SearchZone serves as an offset from the key's top-left corner plus a
                // size: a key at (100,50) and a value zone (200,-5,300,40) give (300,45,300,40).
                Rectangle recalcZone = new Rectangle(zone.X + ValueSearch.SearchZone.X,
                                                     zone.Y + ValueSearch.SearchZone.Y,
                                                     ValueSearch.SearchZone.Width,
                                                     ValueSearch.SearchZone.Height);


                // The flag stays set on the value search after this call.
                ValueSearch.inheritZone = true;
                List<SearchResult> valueResults;
                valueResults = ValueSearch.search(ocrPage, recalcZone, true);

                foreach (SearchResult valueResult in valueResults) {
                    valueResult.DiagResults.Add(keyResult);
                    valueResult.key = keyResult;
                }

                if ((valueResults.Count > 0) && (valueResults[0].Value != "")) {
                    foreach (SearchResult valueResult in valueResults) {
                        // Adding the key's match index makes sorting by matchIndex follow the
                        // order of the keys first.
                        valueResult.matchIndex += keyResult.matchIndex;
                        goodHits.Add(valueResult);
                    }
                } else {
                    badHits.AddRange(valueResults);
                }
            }

            addEmptyResult(ref goodHits);
            // All key results, including empty ones, go into the first hit's diagnostics.
            goodHits[0].DiagResults.AddRange(keyResults);

            // review zones: change names and delete zone if circle in another
            foreach (SearchResult sr in goodHits) {
                sr.Name = Name;
            }

            for (int i = 0; i < goodHits.Count; i++) {
                SearchResult resultA = goodHits[i];
                for (int j = i + 1; j < goodHits.Count; j++) {
                    SearchResult resultB = goodHits[j];
                    if (!resultA.Zone.Contains(resultB.Zone))
                        if (!resultB.Zone.Contains(resultA.Zone))
                            continue;

                    // rectDist compares top-left corners, and the hit farther from its key is
                    // dropped. On a tie, the later hit goes. Removing A steps i back so the outer
                    // loop revisits the element now at that index.
                    if (rectDist(resultA.Zone, resultA.key.Zone) > rectDist(resultB.Zone, resultB.key.Zone)) {
                        goodHits.RemoveAt(i);
                        i--;
                        break;
                    }

                    goodHits.RemoveAt(j);
                    j--;
                }
            }

            return goodHits;
        }

    }
}

/*
 * Base for all searches over an OCR page. search converts the caller's zone to upright coordinates
 * and lets the subclass's internalSearch produce hits. It then finalizes them (placeholder when
 * empty, sort by matchIndex, pick by Occurrences) and converts result zones back. Composite
 * searches call their children with uprightCoordinates set, so conversion happens once at the
 * outermost call. addSearchResult and addEmptyResult shape the lists that subclasses build.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Reflection;
using DrabeTix.Diagnostics.Tracing;

namespace DrabeTix.USE {
    public abstract class SearchField {

        protected string name;
        public enum CS { IgnoreCase, IgnoreCaseForLongWords, DontIgnoreCase };
        public enum BS { None, Multiple, All };
        public enum BY { None, WordBit, Word };
        public enum OCC { First, Last, All, MostCharacters };

        /// <summary>
        /// Static, so every constructor call replaces the tracer shared by all searches.
        /// GetCurrentMethod inside this constructor always yields SearchField as the declaring
        /// type.
        /// </summary>
        protected static ITrace trace;

        protected Rectangle searchZone = Rectangle.Empty;
        protected bool diag = true;
        protected CS caseSensivity = CS.DontIgnoreCase;
        protected BS blankSuppress;
        protected BY boundaries = BY.WordBit;
        protected OCC occurrences = OCC.All;

        /// <summary>
        /// When set, FirstOfSearch passes its own upright zone instead of this search's SearchZone.
        /// </summary>
        public bool inheritZone = false;

        public CS CaseSensivity { 
            get { return caseSensivity; } 
            set { caseSensivity = value; } 
        }
        public BS BlankSuppress { 
            get { return blankSuppress; } 
            set { blankSuppress = value; } 
        }
        public BY Boundaries { 
            get { return boundaries; } 
            set { boundaries = value; } 
        }
        public OCC Occurrences { 
            get { return occurrences; } 
            set { occurrences = value; } 
        }

		public SearchField()
		{
            trace = TraceManager.GetTracer(MethodBase.GetCurrentMethod().DeclaringType);
		}

        public Rectangle SearchZone { 
            get { return searchZone; }
            set { searchZone = value; }
        }

        public string Name { 
            get { return name; }
            set { name = value; }
        }

        public virtual List<SearchResult> internalSearch(OcrPage ocrPage, Rectangle uprightSearchZone) { 
            return new List<SearchResult>(); 
        }
        public List<SearchResult> searchWithParamEval(OcrPage ocrPage, Rectangle uprightSearchZone)
        {
             List<SearchResult> searchResults = internalSearch(ocrPage, uprightSearchZone);
             return finalizeResults(searchResults, ocrPage);
        }

        public List<SearchResult> search(OcrPage ocrPage)
        {
            return search(ocrPage, SearchZone);
        }

        public List<SearchResult> search(OcrPage ocrPage, Rectangle searchZone, bool uprightCoordinates = false)
        {
            Rectangle uprightSearchZone = searchZone;
            if (!uprightCoordinates)
            {
                // all submethods shall only use uprightCoordinats, so let's transform them right here
                uprightSearchZone = ocrPage.transOrg2Upright.transformZone(searchZone);
            }

             List<SearchResult> searchResults = searchWithParamEval(ocrPage, uprightSearchZone);

             // then transform it back if needed
             if (!uprightCoordinates)
             {
                 // Zones are converted back only when the caller gave original coordinates.
                 transUpright2Org(searchResults, ocrPage);
             }
             return searchResults;
        }

        protected void transUpright2Org(List<SearchResult> searchResults, OcrPage ocrPage)
        {

            // Without a reverse transform, the zones stay upright.
            if (ocrPage.transUpright2Org == null)
                return;

            foreach (SearchResult searchResult in searchResults)
            {
                searchResult.Zone = ocrPage.transUpright2Org.transformZone(searchResult.Zone);

                // The key's zone is converted too, so a key-value result stays in the same
                // coordinates as its value zone.
                if (searchResult.key != null)
                    searchResult.key.Zone = ocrPage.transUpright2Org.transformZone(searchResult.key.Zone);
            }
        }

        public List<SearchResult> finalizeResults(List<SearchResult> searchResults, OcrPage ocrPage) {
            // The placeholder guarantees at least one entry, so indexing the first and last
            // element below cannot fail.
            addEmptyResult(ref searchResults);
            searchResults = sortResults(searchResults);

            List<SearchResult> finalResults = new List<SearchResult>();
            switch (Occurrences) {
                case OCC.First:
                    finalResults.Add(searchResults[0]);
                    break;
                case OCC.Last:
                    finalResults.Add(searchResults[searchResults.Count - 1]);
                    break;
                case OCC.MostCharacters:
                    // the verification's amount searches: the longest of the values found
                    finalResults.Add(searchResults.OrderByDescending(r => r.Value.Length).First());
                    break;
                default:
                    // For OCC.All, the sorted list itself is returned.
                    finalResults = searchResults;
                    break;
            }

            return finalResults;
        }

        public static List<SearchResult> sortResults(List<SearchResult> results) {
            // Sorts in place by matchIndex. List.Sort is not stable, so entries with equal indices
            // may come in any order.
            results.Sort(
                delegate (SearchResult s1, SearchResult s2) {
                    return s1.matchIndex.CompareTo(s2.matchIndex);
                }
            );

            return results; // weil das das gleiche objekt ... dachte ichs mir laber ich zurueck
        }

        /// <summary>
        /// Squared distance between the top-left corners, enough for comparisons: (0,0) and (3,4)
        /// give 25.
        /// </summary>
        protected static int rectDist(Rectangle rect1, Rectangle rect2) {
            return (rect1.X - rect2.X) * (rect1.X - rect2.X)
                        + (rect1.Y - rect2.Y) * (rect1.Y - rect2.Y);
        }

        /// <summary>
        /// Keeps one of overlapping hits. Each existing hit that intersects the new one is removed
        /// if its confidence is lower or, failing that, if it is narrower. Any other intersecting
        /// hit blocks the new one, so the new hit may evict some hits and still be blocked by
        /// another. With isExcl, the new hit is never added but still evicts.
        /// </summary>
        public void addSearchResult(SearchResult searchResult, ref List<SearchResult> searchResults, bool isExcl = false) {
            bool addBlocked = false;
            if (isExcl) {
                addBlocked = true;
            }
            ArrayList toRemove = new ArrayList();
            foreach (SearchResult sr in searchResults) {
                if (sr.Zone.IntersectsWith(searchResult.Zone)) {
                    if (sr.Confidence < searchResult.Confidence) {
                        toRemove.Add(sr);
                    } else if (sr.Zone.Width < searchResult.Zone.Width) {
                        toRemove.Add(sr);
                    } else {
                        addBlocked = true;
                    }
                }
            }

            // Removal happens after the loop because changing a List during foreach throws.
            foreach (SearchResult sr in toRemove) {
                searchResults.Remove(sr);
            }

            if (!addBlocked) {
                searchResults.Add(searchResult);
            }
        }

        public void addEmptyResult(ref List<SearchResult> searchResults) {
            if (searchResults.Count == 0) {
                SearchResult emptyResult = new SearchResult();
                // Callers detect a miss by the empty Value; the zone is the search's configured
                // zone.
                emptyResult.Name = Name + "_Empty";
                emptyResult.Value = "";
                emptyResult.Confidence = 0;
                emptyResult.Zone = SearchZone;
                searchResults.Add(emptyResult);
            }
        }

        public static String maskRegExSpecialChars(string excl) {
            // Backslash is escaped first; done later, it would double the backslashes just
            // inserted.
            return excl.Replace("\\", "\\\\").
                Replace("[", "\\[").
                Replace("^", "\\^").
                Replace("$", "\\$").
                Replace(".", "\\.").
                Replace("|", "\\|").
                Replace("?", "\\?").
                Replace("*", "\\*").
                Replace("+", "\\+").
                Replace("(", "\\(").
                Replace(")", "\\)");
        }
    }

}

/*
 * Finds fixed phrases in the OCR text of a zone, first as literal regex matches, then
 * approximately by comparing runs of words with the phrase by edit distance. Wanted phrases and
 * exclusion phrases take the same path, but exclusion hits are never added. They only evict
 * overlapping results already collected, so they must run after the wanted phrases. Every
 * candidate passes through addSearchResult, which decides between overlapping hits.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text.RegularExpressions;

namespace DrabeTix.USE {
    ///<summary>
    ///Searches for a given phrase, exactly and fuzzy.
    ///</summary>
    public class PhraseSearch : SearchField {
        private List<string> Phrases;
        private List<string> ExclusionPhrases;

        /// <summary>
        /// Percentage of similarity a fuzzy hit needs. The default 80 allows an edit distance of
        /// one fifth of the phrase length, rounded down.
        /// </summary>
        public int MatchRate { get; set; } = 80;

        /// <summary>
        /// Constructs a phrase searcher.
        /// </summary>
        /// <param name="name">Name of this search to identify it later.</param>
        /// <param name="zone">The zone to search in.</param>
        /// <param name="phrases">List of phrases to search for.</param>
        public PhraseSearch(string name, Rectangle zone, List<string> phrases ) {
            Phrases = phrases;
            ExclusionPhrases = new List<string>();
            SearchZone = zone;
            Name = name;
        }

        /// <summary>
        /// Constructs a phrase searcher, with phrases that must not occur.
        /// </summary>
        /// <param name="name">Name of this search to identify it later.</param>
        /// <param name="zone">The zone to search in.</param>
        /// <param name="phrases">List of phrases to search for.</param>
        /// <param name="exclusionPhrases">List of phrases that must not occur.</param>
        public PhraseSearch(string name, Rectangle zone, List<string> phrases, List<string> exclusionPhrases) {
            Phrases = phrases;
            ExclusionPhrases = exclusionPhrases;
            SearchZone = zone;
            Name = name;
        }


        // http://en.wikipedia.org/wiki/Levenshtein_distance#Java
        /// <summary>
        /// http://en.wikipedia.org/wiki/Levenshtein_distance#Java
        /// </summary>
        public static int EditDistance<T>(IEnumerable<T> x, IEnumerable<T> y) where T : IEquatable<T> {
            if (x == null) {
                throw new ArgumentNullException("x");
            }

            if (y == null) {
                throw new ArgumentNullException("y");
            }

            // Indexing needs an IList, and a string is not one, so its characters are copied into
            // a List.
            IList<T> xa = (x as IList<T>) ?? new List<T>(x);
            IList<T> ya = (y as IList<T>) ?? new List<T>(y);

            int m = xa.Count;
            int n = ya.Count;

            if (m == 0) {
                return n;
            }

            if (n == 0) {
                return m;
            }

            // only two rows are kept: the previous one and the current one
            int prev = 0;
            int cur = 1;
            int[][] matrix = { new int[n + 1], new int[n + 1] };

            for (int j = 0; j <= n; j++) {
                matrix[prev][j] = j;
            }

            for (int i = 1; i <= m; i++) {
                matrix[cur][0] = i;

                for (int j = 1; j <= n; j++) {
                    // cost of a deletion
                    int topLeft = matrix[prev][j] + 1;

                    // cost of an insertion
                    int top = matrix[cur][j - 1] + 1;

                    // cost of a substitution (free if the letters are equal)
                    int upperLeft = matrix[prev][j - 1] + (xa[i - 1].Equals(ya[j - 1]) ? 0 : 1);

                    // Write the minimum into the matrix.
                    matrix[cur][j] = Math.Min(topLeft, Math.Min(top, upperLeft));
                }

                // swap the roles of the two rows
                if (prev == 0) {
                    prev = 1;
                    cur = 0;
                } else {
                    prev = 0;
                    cur = 1;
                }
            }

            // after the last swap the final row is the previous one
            return matrix[prev][n];
        }

        /// <summary>
        /// True for whitespace, separators, symbols and punctuation, so 'TOTAL' in 'TOTAL:' still
        /// counts as standing alone.
        /// </summary>
        private static bool isWordBitBoundary(char testChar) {
            if (char.IsWhiteSpace(testChar) || char.IsSeparator(testChar) || char.IsSymbol(testChar) || testChar == '\n' || char.IsPunctuation(testChar))
                return true;
            else
                return false;
        }

        private static bool isWordBoundary(char testChar) {
            if (char.IsWhiteSpace(testChar) || testChar == '\n')
                return true;
            else
                return false;
        }

        public override List<SearchResult> internalSearch(OcrPage ocrPage, Rectangle uprightSearchZone) {

            List<SearchResult> searchResults = new List<SearchResult>();

            OcrPage zoneOcrPage = ocrPage.restrict2Rectangle(uprightSearchZone);
            string content = zoneOcrPage.Content;
            // The upper-cased content is built once per zone and shared by all phrases. It stays
            // empty only when case is not ignored, and that is the one setting under which
            // searchOnePhrase never reads it.
            string contentToUpper = "";
            if (CaseSensivity != CS.DontIgnoreCase) {
                contentToUpper = content.ToUpper();
            }

            foreach (string phrase in Phrases) {
                searchOnePhrase(phrase, zoneOcrPage, content, contentToUpper, searchResults, false);
            }

            // Exclusion phrases run after the wanted phrases so their hits can evict those already
            // in the list.
            foreach (string phrase in ExclusionPhrases) {
                searchOnePhrase(phrase, zoneOcrPage, content, contentToUpper, searchResults, true);
            }

            return searchResults;
        }

        private void searchOnePhrase(string phrase, OcrPage zoneOcrPage, string content, string contentToUpper, List<SearchResult> searchResults, bool isExcl) {
            try {
                string contentFind = content;
                string phraseFind = phrase;
                // The fuzzy pass always works on the upper-cased phrase, whatever CaseSensivity
                // says.
                string phraseDist = phrase.ToUpper();

                switch (CaseSensivity) {
                    case CS.IgnoreCase:
                        phraseFind = phrase.ToUpper();
                        contentFind = contentToUpper;
                        break;
                    case CS.IgnoreCaseForLongWords:
                        // Length is counted without spaces: 'Nr' keeps exact case, while 'Total'
                        // is matched ignoring case.
                        if (phrase.Replace(" ", "").Length > 3) {
                            phraseFind = phrase.ToUpper();
                            contentFind = contentToUpper;
                        }

                        break;
                }

                // special caracters are not allowed inside the phrase ... I hope
                phraseFind = maskRegExSpecialChars(phraseFind);

                Regex regex = new Regex(phraseFind, RegexOptions.Singleline);
                MatchCollection matches = regex.Matches(contentFind);

                foreach (Match match in matches) {
                    // but we can search exact positions
                    if (boundaries == BY.WordBit) {
                        bool allowHead = false;
                        // A match must start at the content's start or after a boundary character,
                        // and end at the content's end or before one; 'TOTAL' inside 'SUBTOTAL'
                        // fails the head test. Other Boundaries settings apply no check here.
                        if (match.Index == 0 || PhraseSearch.isWordBitBoundary(contentFind[match.Index - 1])) {
                            allowHead = true;
                        }
                        bool allowTail = false;
                        int testPos = match.Index + match.Length;
                        if ((testPos >= contentFind.Length) || PhraseSearch.isWordBitBoundary(contentFind[testPos])) {
                            allowTail = true;
                        }
                        if (!allowHead || !allowTail) {
                            continue;
                        }
                    }

                    // create result with merged zone
                    Rectangle zone = zoneOcrPage.GetPositionFromAsciiCoordinates(match.Index, match.Length, out int ocrQuality);
                    SearchResult searchResult = new SearchResult();
                    searchResult.Name = Name;
                    searchResult.Value = phrase;
                    searchResult.Zone = zone;
                    // Literal hits get confidence 100, the highest value addSearchResult compares
                    // against.
                    searchResult.Confidence = 100;
                    searchResult.OcrQuality = ocrQuality;
                    // matchIndex is the character offset in the zone content and is used later for
                    // sorting.
                    searchResult.matchIndex = match.Index;

                    addSearchResult(searchResult, ref searchResults, isExcl);

                }

                // let's go fuzzy
                int pos = 0;
                // Integer arithmetic: with MatchRate 80, a 7-character phrase gets 20*7/100 = 1,
                // and a 4-character phrase gets 0, which skips the fuzzy pass.
                int allowedDist = (100 - MatchRate) * phraseDist.Length / 100;
                if (allowedDist > 0) {
                    int allowedDoubledDist = 2 * allowedDist;

                    PhraseFeatures phrSearchFeat = new PhraseFeatures(phraseDist);

                    // pos is a running character position across the lines and serves as
                    // matchIndex for fuzzy hits.
                    foreach (OcrLine line in zoneOcrPage.Sons) {

                        for (int i = 0, count = line.Sons.Count; i < count; i++) {
                            OcrWord iWord = (line.Sons[i] as OcrWord);

                            // A newline word ends the walk through this line.
                            if (iWord.Content == "\n") {
                                pos++;
                                break;
                            }

                            // A clone is needed because addValues changes the sum in place, and
                            // the word's own features must stay unchanged.
                            PhraseFeatures iWordFeat = (PhraseFeatures)iWord.phrFeat.Clone();
                            for (int j = i; j < count; j++) {
                                OcrWord jWord = (line.Sons[j] as OcrWord);
                                if (jWord.Content == "\n")
                                    break;

                                if (j != i)
                                    iWordFeat.addValues(jWord.phrFeat);

                                // Once the joined words exceed the phrase length plus the allowed
                                // distance, more words can only grow the total, so the run is
                                // abandoned.
                                if (iWordFeat.values[0] > (phraseDist.Length + allowedDist))
                                    break;

                                // The feature check is a cheap filter; only candidates that pass
                                // it pay for the edit distance.
                                if (phrSearchFeat.isSimiliar(iWordFeat, allowedDoubledDist)) {
                                    string testedWords = buildWordsString(line, i, j);
                                    // Example: phrase 'INVOICE NO' (10 characters) and OCR words
                                    // 'INV0ICE NO' differ by one substitution, so ratio is
                                    // 1*100/10 = 10, within 100-80 = 20.
                                    int ratio = PhraseSearch.EditDistance<char>(phraseDist, testedWords) * 100 / phraseDist.Length;

                                    if (ratio <= (100 - MatchRate)) {
                                        SearchResult searchResult = new SearchResult();
                                        searchResult.Name = Name;
                                        searchResult.Value = phrase;
                                        searchResult.Zone = buildWordsZone(line, i, j);

                                        // Here Confidence holds the distance percentage, which is
                                        // 0 for an identical run.
                                        searchResult.Confidence = ratio;
                                        searchResult.matchIndex = pos;

                                        addSearchResult(searchResult, ref searchResults, isExcl);
                                        // Setting i to j makes the outer loop continue after the
                                        // words consumed by this hit.
                                        i = j;
                                        break;
                                    }
                                }                                
                            }
                            pos += iWord.Content.Length;

                        }
                    }
                }
            } catch {
                // Any exception from either pass ends the work for this phrase, and results added
                // before it are kept.
                trace.WriteWarning("Regex couldn't search for '" + phrase + "'." + Environment.NewLine + "Please escape Regex special characters!");
            }
        }


        /// <summary>
        /// Creates a string by using line.Sons[x].Content.
        /// </summary>
        private string buildWordsString(OcrLine line, int i, int j) {
            // Spaces inside a word are removed and words are joined by a single space. The text is
            // upper-cased like phraseDist, so the distance ignores case and spacing inside words.
            string result = line.Sons[i].Content.ToUpper().Replace(" ", "");
            for (int n = i + 1; n <= j; n++) {
                result = result + " " + line.Sons[n].Content.ToUpper().Replace(" ","");
            }

            return result;
        }

        /// <summary>
        /// Returns the joined Rectangle of all Words.
        /// </summary>
        private Rectangle buildWordsZone(OcrLine line, int i, int j) {
            // Union of the zones of words i through j, inclusive.
            Rectangle result = line.Sons[i].Zone;
            for (int n = i + 1; n <= j; n++) {
                result = Rectangle.Union(result, line.Sons[n].Zone);
            }

            return result;
        }
    }
}

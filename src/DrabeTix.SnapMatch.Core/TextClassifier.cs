/*
 * Scores records of an inverted index against an input text's features and finds where record cell
 * values occur in that text. MatchText gathers feature matches word by word and adds each match's
 * confidence part to every active record it links. It then turns the sums into confidences
 * filtered by MinimalConfidence. The featureMatches array is shared state: MatchText must run
 * first, and it leaves the array in FeatureMatchFeatureComparer order, which the cell-combination
 * search needs and GetMatchedFeaturesResults restores. InsertFoundValues writes found values,
 * positions and cell confidences from disjoint combinations. TextTransformer uppercases content
 * and applies replacements, optionally able to map positions back.
 */
using System;
using System.Collections.Generic;

using System.Text;
using System.Globalization;
using DrabeTix.SnapMatch.Core;

namespace DrabeTix.SnapMatch.Core
{
    public class TextClassifier
    {
        IInvertedIndex invertedIndex;
        /// <summary>
        /// Interned constellations keyed by hash code, so records matched by the same features
        /// share one instance. MatchText rebuilds it for each text.
        /// </summary>
        Dictionary<int, FeatureConstellation> featureConstellations;
        /// <summary>
        /// Matches from the latest MatchText. Later calls read this array and expect the
        /// FeatureMatchFeatureComparer order that MatchText leaves.
        /// </summary>
        FeatureMatch[] featureMatches;
        [NonSerialized]
        DiagnoseInformation diagnoseInformation;
        [NonSerialized]
        public int nMatchedFeatures;
        double minimalConfidence;
        bool allOccurences;
        /// <summary>
        /// The constructor overwrites this with a value that grows with the record count. Features
        /// linked to more documents than this add parts only to records already found.
        /// </summary>
        int maximumDocumentCountForAddingRecords = 400;
        CompactnessParameters compactParams;

        public TextClassifier(IInvertedIndex invertedIndex)
        {
            this.invertedIndex = invertedIndex;
            maximumDocumentCountForAddingRecords = DetermineMaximumDocumentCountForAddingRecords(invertedIndex);
            compactParams = new CompactnessParameters();
        }

        public FeatureMatch[] FeatureMatches
        {
            get
            {
                return featureMatches;
            }
        }
        public DiagnoseInformation DiagnoseInformation
        {
            get { return diagnoseInformation; }
            set { diagnoseInformation = value; }
        }
        public double MinimalConfidence
        {
            get { return minimalConfidence; }
            set { minimalConfidence = value; }
        }
        public bool AllOccurences
        {
            get { return allOccurences; }
            set { allOccurences = value; }
        }
        public int MaximumDocumentCountForAddingRecords
        {
            get
            {
                return maximumDocumentCountForAddingRecords;
            }
            set
            {
                maximumDocumentCountForAddingRecords = value;
            }
        }
        public CompactnessParameters CompactParams
        {
            get
            {
                return this.compactParams;
            }
            set
            {
                this.compactParams = value;
            }
        }

        public List<ExtendedMatchResult> MatchText(List<FeatureStart> features)
        {
            List<ExtendedMatchResult> matchResults = new List<ExtendedMatchResult>();
            // Per-call state is reset here, so constellations and the matched-feature count never
            // carry over from one text to the next.
            featureConstellations = new Dictionary<int, FeatureConstellation>();
            nMatchedFeatures = 0;

            Dictionary<int, ExtendedMatchResult> matchResultDictionary = new Dictionary<int, ExtendedMatchResult>();

            featureMatches = CreateFeatureMatches(invertedIndex, features);
            // The value SetCorrelations returns serves as the sum of parts still to come, and each
            // feature's part is subtracted from it below.
            double confPartsSumRemaining = invertedIndex.SetCorrelations(featureMatches);
            double maxConfPartsSum = 0;
            bool addResults = true;

            foreach (FeatureMatch fMatch in featureMatches)
            {
                AddConfidenceParts(fMatch, matchResultDictionary, addResults, ref maxConfPartsSum);

                confPartsSumRemaining -= fMatch.ConfidencePart;
                // Once the best record's sum exceeds the parts still to come, and those parts
                // alone would transform below MinimalConfidence, later features add only to
                // records already found. Features are visited in the order CreateFeatureMatches
                // sorted them.
                if (maxConfPartsSum > confPartsSumRemaining && TransformToConfidence(confPartsSumRemaining) < minimalConfidence)
                {
                    addResults = false;
                }
            }

            if (nMatchedFeatures > 0)
            {
                foreach (ExtendedMatchResult matchResult in matchResultDictionary.Values)
                {
                    // Confidence is computed only when at least one feature got past
                    // AddConfidenceParts' early returns.
                    matchResult.Confidence = TransformToConfidence(matchResult.ConfidencePartsSum);
                }
            }

            foreach (KeyValuePair<int, ExtendedMatchResult> pair in matchResultDictionary)
            {
                ExtendedMatchResult matchResult = new ExtendedMatchResult();
                matchResult = pair.Value;
                // The dictionary key is the record's DocumentId, and it becomes RecordIndex on the
                // result.
                matchResult.RecordIndex = pair.Key;

                // A result needs confidence of at least 1e-07 and strictly above
                // MinimalConfidence. With MinimalConfidence 0.5, a result at exactly 0.5 is
                // dropped.
                if (matchResult.Confidence >= 1e-07 && matchResult.Confidence > minimalConfidence)
                {
                    matchResults.Add(matchResult);
                }
            }

            matchResults.Sort();
            // Restores FeatureMatchFeatureComparer order, which the Array.BinarySearch in
            // GetDisjunctCellCombinations relies on.
            Array.Sort(featureMatches, new FeatureMatch.FeatureMatchFeatureComparer());

            return matchResults;
        }

        public List<MatchResult> GetMatchedFeaturesResults(List<MatchResult> matchResults, int maximalCount)
        {
            // The listing uses FeatureMatch's own ordering; the comparer order is put back before
            // returning.
            Array.Sort(featureMatches);

            List<MatchResult> matchedFeaturesResult = new List<MatchResult>();

            int positionsNumber = 0;
            for (int f = 0; f < featureMatches.Length; f++)
            {
                positionsNumber += featureMatches[f].FeatureStarts.Count;
            }
            // The summary comes first, so the list holds at most maximalCount + 1 rows. Example: 3
            // features at 7 positions give "3 Features found at 7 locations".
            MatchResult info = new MatchResult(string.Format(CultureInfo.InvariantCulture, "{0} Features found at {1} locations", featureMatches.Length, positionsNumber), 0);
            matchedFeaturesResult.Add(info);

            // Clamping means 5 features with maximalCount 10 give 5 feature rows plus the summary.
            if (featureMatches.Length < maximalCount)
            {
                maximalCount = featureMatches.Length;
            }
            for (int f = 0; f < maximalCount; f++)
            {
                FeatureMatch match = featureMatches[f];
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat(CultureInfo.InvariantCulture, "[{0}] ", match.FeatureValue);

                // Up to three linked documents are named through the index; more are shown only as
                // a count.
                switch (match.Documents.Length)
                {
                    case 1:
                        sb.AppendFormat("[{0}] ", invertedIndex.GetRecord(match.Documents[0]).DocumentName);
                        break;
                    case 2:
                        sb.AppendFormat("[{0} {1}] ", invertedIndex.GetRecord(match.Documents[0]).DocumentName, invertedIndex.GetRecord(match.Documents[1]).DocumentName);
                        break;
                    case 3:
                        sb.AppendFormat("[{0} {1} {2}] ", invertedIndex.GetRecord(match.Documents[0]).DocumentName, invertedIndex.GetRecord(match.Documents[1]).DocumentName, invertedIndex.GetRecord(match.Documents[2]).DocumentName);
                        break;
                    default:
                        sb.AppendFormat("{0} Links ", match.Documents.Length);
                        break;
                }
                // Marks features that link the top result's record. Array.BinarySearch needs
                // Documents sorted ascending.
                if (matchResults.Count > 0 && Array.BinarySearch(match.Documents, matchResults[0].RecordIndex) >= 0)
                {
                    sb.AppendFormat(" result");
                }
                // The row's confidence is this feature's part alone run through
                // TransformToConfidence. Each text position of the feature gets its own cell entry
                // carrying that confidence.
                info = new MatchResult(sb.ToString(), TransformToConfidence(match.ConfidencePart));
                info.MatchCellResults = new List<MatchCellResult>();
                info.FeaturesCollectionIndex = f;

                foreach (FeatureStart fstart in match.FeatureStarts)
                {
                    MatchCellResult mres = new MatchCellResult(match.FeatureValue);
                    mres.Confidence = info.Confidence;
                    mres.TextPositions.Add(new TextPosition(fstart.Start, fstart.Length));
                    info.MatchCellResults.Add(mres);
                }
                matchedFeaturesResult.Add(info);
            }
            Array.Sort(featureMatches, new FeatureMatch.FeatureMatchFeatureComparer());
            return matchedFeaturesResult;
        }

        public bool InsertFoundValues(ExtendedMatchResult matchResult, List<CellMatch> cellMatches, MatchInput matchInput, out List<ExtendedMatchResult> newMatchResults)
        {
            bool rc = true;
            newMatchResults = null;

            // Each combination yields one result. The first fills matchResult itself, and each
            // later one fills a copy added to newMatchResults, which stays null when there is only
            // one combination. The return is false when no combination exists.
            List<CellCombination> disjunctCellCombinations = GetDisjunctCellCombinations(cellMatches, matchInput);

            if (disjunctCellCombinations.Count > 0)
            {
                ExtendedMatchResult rcr = matchResult;
                // The sum is taken before any reduction, so each copy starts from the unreduced
                // sum, not from what the first combination left.
                double confPartSum = matchResult.ConfidencePartsSum;

                for (int cc = 0; cc < disjunctCellCombinations.Count; cc++)
                {
                    CellCombination combination = disjunctCellCombinations[cc];
                    if (cc > 0)
                    {
                        if (newMatchResults == null)
                        {
                            newMatchResults = new List<ExtendedMatchResult>();
                        }

                        rcr = new ExtendedMatchResult(matchResult.RecordIndex, matchResult.Confidence);
                        rcr.ConfidencePartsSum = confPartSum;
                        rcr.FeaturesCollectionIndex = matchResult.FeaturesCollectionIndex;
                        // Copies get fresh cell results holding only the record values, so their
                        // positions and found values are written anew.
                        rcr.MatchCellResults = new List<MatchCellResult>();
                        foreach (MatchCellResult mcr in matchResult.MatchCellResults)
                        {
                            rcr.MatchCellResults.Add(new MatchCellResult(mcr.RecordValue));
                        }
                        newMatchResults.Add(rcr);
                    }

                    for (int cm = 0; cm < cellMatches.Count; cm++)
                    {
                        CellMatch cellMatch = cellMatches[cm];
                        if (cellMatch != null)
                        {
                            // MatchCellResults must be indexed like cellMatches. Null cell matches
                            // are skipped and keep their entries as they were.
                            MatchCellResult mcr = rcr.MatchCellResults[cm];
                            int foundTextLength = 0;
                            int coveredCellValueLength = 0;
                            string val = "";
                            List<FeatureStart> matchedFeatureStarts = new List<FeatureStart>();

                            foreach (MatchedCellFeatureStart mcfs in cellMatch.MatchedCellFeatureStarts)
                            {
                                if (mcfs.FeatureMatch != null)
                                {
                                    // The combination decides which occurrence of the feature
                                    // belongs to this cell, and its MatchDistance counts as
                                    // unmatched length.
                                    MatchedFeatureStart mfstart = combination.GetMatchedFeatureStartToCell(cm, mcfs.FeatureMatch.FeatureStarts);
                                    if (mfstart != null)
                                    {
                                        foundTextLength += mfstart.MatchDistance;
                                        matchedFeatureStarts.Add(mfstart);
                                    }
                                    else
                                    {
                                        // In a compacted combination, a feature left without a
                                        // position has its part taken off the record's sum, and
                                        // the record confidence is recomputed.
                                        if (combination.Compactness == CompactState.MadeCompact)
                                        {
                                            rcr.ConfidencePartsSum -= mcfs.FeatureMatch.ConfidencePart;
                                            rcr.Confidence = TransformToConfidence(rcr.ConfidencePartsSum);
                                        }
                                    }
                                }
                                else
                                {
                                    // A cell feature with no match in the text counts its full
                                    // length as unmatched.
                                    foundTextLength += mcfs.CellFeatureStart.Value.Length;
                                }
                                coveredCellValueLength += mcfs.CellFeatureStart.Value.Length;
                            }
                            // Sorting by position makes the found value read in text order, joined
                            // with single spaces.
                            matchedFeatureStarts.Sort(new FeatureStart.PositionComparer());
                            foreach (FeatureStart fstart in matchedFeatureStarts)
                            {
                                if (val.Length > 0)
                                    val += " ";
                                TextPosition pos = new TextPosition(fstart.Start, fstart.Length);
                                mcr.TextPositions.Add(pos);

                                val += fstart.Value;
                            }
                            if (val.Length > 0)
                            {
                                mcr.FoundValue = val;

                                // Cell confidence is 1 minus unmatched length over covered length,
                                // set only when some value was found. Example: cell features MAIN
                                // and STREET, with MAIN found at distance 1 and STREET not found,
                                // give 1 - (1 + 6) / 10 = 0.3.
                                if (coveredCellValueLength > 0)
                                {
                                    double confidence = 1;
                                    confidence -= (double)foundTextLength / (double)coveredCellValueLength;

                                    mcr.Confidence = confidence;
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                rc = false;
            }
            return rc;
        }

        public static int DetermineMaximumDocumentCountForAddingRecords(IInvertedIndex invertedIndex)
        {
            // Grows with roughly the cube root of the record count and never falls below 400.
            // 1,000 records give round(25 × ~10) = 250, so 400, while 1,000,000 give 2500. The two
            // meet near 4,096 records.
            return Math.Max((int)Math.Round(25.0 * Math.Pow(invertedIndex.RecordCount, 0.33333)), 400);
        }

        static FeatureMatch[] CreateFeatureMatches(IInvertedIndex invertedIndex, List<FeatureStart> features)
        {
            // One FeatureMatch per feature value, compared with Definitions.StdStringComparer,
            // collects positions from all input features.
            Dictionary<string, FeatureMatch> matchingFeatures = new Dictionary<string, FeatureMatch>(Definitions.StdStringComparer);
            int loop_counter = 0;

            foreach (FeatureStart fstr in features)
            {
                FeatureStart[] words = WordBuilder.SplitLine(fstr.Value);

                for (int w = 0; w < words.Length; w++)
                {
                    List<string> usedFeaturesForWordStart = new List<string>();
                    // Each word start may yield up to ten different features, since every round
                    // excludes the values already found. The rounds end early when nothing
                    // matches, the match is rejected, or an exact match with distance 0 is found.
                    while (usedFeaturesForWordStart.Count < 10)
                    {
                        FeatureMatch match = MatchAtWordBegin(invertedIndex, matchingFeatures, fstr, words, w, usedFeaturesForWordStart);
                        if (match == null || match.MatchDistance == 0) break;
                        usedFeaturesForWordStart.Add(match.FeatureValue);
                    }
                }
                loop_counter++;
            }

            FeatureMatch[] fmatches = new FeatureMatch[matchingFeatures.Count];
            matchingFeatures.Values.CopyTo(fmatches, 0);
            // FeatureMatch's own ordering set here decides the order in which MatchText adds
            // confidence parts.
            Array.Sort(fmatches);
            return fmatches;
        }

        static FeatureMatch MatchAtWordBegin(IInvertedIndex invertedIndex, Dictionary<string, FeatureMatch> matchingFeatures, FeatureStart feature, FeatureStart[] words, int wordStartIndex, List<string> usedFeaturesForWordStart)
        {
            FeatureMatch featureMatch = null;
            string orgFeatureValue = "";

            int matchedWordCount = 1;
            InvertedIndex.MatchState matchState = InvertedIndex.MatchState.NO_MATCH;
            string matchingString = words[wordStartIndex].Value;
            string leftMatchingString;
            InvertedIndex.MatchState leftMatchState;

            // Later rounds for the same word start drop index results less than half as long as
            // the first feature found there. After a 10-character feature, a 4-character one is
            // dropped and a 5-character one is kept.
            int minMatchLength = usedFeaturesForWordStart.Count > 0 ? usedFeaturesForWordStart[0].Length : 0;

            // The query grows one word at a time. The first pass asks for the word alone, and the
            // pass with w equal to words.Length queries the string ending in the last word without
            // reading past it.
            for (int w = wordStartIndex + 1; w <= words.Length; w++)
            {
                FeatureMatch recentMatch = invertedIndex.MatchFeature(matchingString, usedFeaturesForWordStart, out leftMatchState, out leftMatchingString);
                {
                    if (recentMatch != null)
                    {
                        if (recentMatch.FeatureValue.Length * 2 < minMatchLength)
                            recentMatch = null;
                        // A candidate held from an exact prefix match is replaced only by a result
                        // whose state is NO_MATCH or STARTS_WITH_EXACT_MATCH. Otherwise the newest
                        // result wins, and its word count and query text are recorded with it.
                        if (matchState != InvertedIndex.MatchState.STARTS_WITH_EXACT_MATCH || leftMatchState == InvertedIndex.MatchState.NO_MATCH || leftMatchState == InvertedIndex.MatchState.STARTS_WITH_EXACT_MATCH)
                        {
                            featureMatch = recentMatch;
                            matchState = leftMatchState;
                            matchedWordCount = w - wordStartIndex;
                            orgFeatureValue = matchingString;
                        }
                    }
                }
                // Extending stops unless the index reports that a longer string can still match.
                if (leftMatchState != InvertedIndex.MatchState.STARTS_WITH_MATCH && leftMatchState != InvertedIndex.MatchState.STARTS_WITH_EXACT_MATCH)
                {
                    break;
                }
                if (leftMatchState == InvertedIndex.MatchState.STARTS_WITH_MATCH)
                {
                    // After a STARTS_WITH_MATCH, the string returned by the index replaces the
                    // query before the next word is appended.
                    matchingString = leftMatchingString;
                }
                if (w < words.Length)
                {
                    matchingString += words[w].Value;
                }
            }
            if (featureMatch != null)
            {
                string matchedString = "";
                for (int w = 0; w < matchedWordCount; w++)
                {
                    matchedString += words[w + wordStartIndex];
                }
                int lastMatchPosition;
                // The distance is measured against the concatenated words the candidate covered.
                featureMatch.MatchDistance = Levenshtein.Match(featureMatch.FeatureValue, matchedString, out lastMatchPosition);
                // The match is rejected when the distance reaches half the feature length: a
                // 4-character feature survives distance 1 but not distance 2.
                if (featureMatch.FeatureValue.Length <= 2 * featureMatch.MatchDistance)
                {
                    return null;
                }

                if (featureMatch.Matches(invertedIndex, 1.000000013351432e-10))
                {
                    // The first instance for a value is stored, and later ones only add positions
                    // to it, so the returned object may not be the stored one.
                    if (!matchingFeatures.ContainsKey(featureMatch.FeatureValue))
                    {
                        matchingFeatures.Add(featureMatch.FeatureValue, featureMatch);
                    }

                    FeatureMatch realFeatureMatch = matchingFeatures[featureMatch.FeatureValue];
                    // The start is absolute in the text: the feature's start plus the word's
                    // offset. The length runs from the first word's start to the end of the last
                    // matched word, gaps included.
                    int featureStart = feature.Start + words[wordStartIndex].Start;
                    int endWordIndex = wordStartIndex + matchedWordCount - 1;
                    int length = words[endWordIndex].Start + words[endWordIndex].Length - words[wordStartIndex].Start;
                    MatchedFeatureStart matchedFeatureStart = new MatchedFeatureStart(orgFeatureValue, featureStart, length, featureMatch.MatchDistance);
                    realFeatureMatch.FeatureStarts.Add(matchedFeatureStart);

                    // The stored match keeps the smallest distance seen and re-runs Matches with
                    // it.
                    if (featureMatch.MatchDistance < realFeatureMatch.MatchDistance)
                    {
                        realFeatureMatch.MatchDistance = featureMatch.MatchDistance;
                        realFeatureMatch.Matches(invertedIndex, 1.000000013351432e-10);
                    }
                }
            }

            return featureMatch;
        }

        void AddConfidenceParts(FeatureMatch featureMatch, Dictionary<int, ExtendedMatchResult> matchResultDictionary, bool addResults, ref double maxConfPartsSum)
        {
            // The feature value "required" never contributes; the check is case-insensitive
            // through ToLower.
            if (featureMatch.FeatureValue.ToLower() == "required")
                return;
            if (invertedIndex.RecordCount < 1)
                return;

            // addResults is a copy, so this limit applies to this feature alone: it then adds only
            // to records already present.
            if (featureMatch.DocumentCount > maximumDocumentCountForAddingRecords && addResults)
            {
                addResults = false;
            }

            foreach (int record_index in featureMatch.Documents)
            {
                RecordReference r = invertedIndex.GetRecord(record_index);

                // Inactive records are skipped, and results are keyed by DocumentId rather than by
                // the index position.
                if (!r.IsActive)
                    continue;

                int recordIndex = r.DocumentId;

                if (!matchResultDictionary.ContainsKey(recordIndex))
                {
                    if (addResults)
                    {
                        ExtendedMatchResult matchResult = new ExtendedMatchResult();
                        matchResultDictionary.Add(recordIndex, matchResult);
                    }
                    else
                    {
                        continue;
                    }
                }
                ExtendedMatchResult extMatchResult = matchResultDictionary[recordIndex];
                
                extMatchResult.ConfidencePartsSum += featureMatch.ConfidencePart;

                FeatureConstellation featCons = new FeatureConstellation(extMatchResult.FeatureConstellation, featureMatch);

                // Each record's constellation is extended by this feature and interned, so records
                // matched by the same features share one object.
                featCons = RegisterConstellation(featCons);
                extMatchResult.FeatureConstellation = featCons;

                if (extMatchResult.ConfidencePartsSum > maxConfPartsSum)
                    maxConfPartsSum = extMatchResult.ConfidencePartsSum;
            }
            // Counted even when no record received the part.
            nMatchedFeatures++;
        }

        List<CellCombination> GetDisjunctCellCombinations(List<CellMatch> cellMatches, MatchInput matchInput)
        {
            List<CellCombination> disjunctCellCombinations = new List<CellCombination>();

            Compactizer cpactizer = new Compactizer(compactParams);

            // Each round accepts at most one combination. With AllOccurences off there is one
            // round. Otherwise rounds repeat, skipping positions already used, until no
            // combination is left.
            do
            {
                List<CellCombination> cellCombinations = new List<CellCombination>();

                // look for a combination of cell matches
                int cells = 0;
                for (int c = 0; c < cellMatches.Count; c++)
                {
                    CellMatch cellMatch = cellMatches[c];
                    if (cellMatch != null)
                    {
                        string columnName = cellMatches[c].ColumnName;
                        foreach (MatchedCellFeatureStart cellFeatureStart in cellMatch.MatchedCellFeatureStarts)
                        {
                            FeatureMatch search = new FeatureMatch(new Feature(cellFeatureStart.CellFeatureStart.Value), 0);
                            FeatureMatch p1 = null;
                            // This binary search needs featureMatches in
                            // FeatureMatchFeatureComparer order. The found match is stored on the
                            // cell feature start, where InsertFoundValues reads it.
                            int index = Array.BinarySearch(featureMatches, search, new FeatureMatch.FeatureMatchFeatureComparer());
                            if (index >= 0)
                            {
                                p1 = featureMatches[index];
                                cellFeatureStart.FeatureMatch = p1;
                                // cells counts found features across all cells in this round, so
                                // only the first found feature creates single-element
                                // combinations.
                                cells++;

                                List<CellCombination> bufferCombination = new List<CellCombination>();

                                foreach (MatchedFeatureStart fstart in cellFeatureStart.FeatureMatch.FeatureStarts)
                                {
                                    // ignore matched feature start position if already used
                                    bool ignore = false;
                                    // Skipping positions held by accepted combinations keeps
                                    // successive combinations disjoint.
                                    foreach (CellCombination cc in disjunctCellCombinations)
                                    {
                                        if (cc.FeatureStartPositions.Contains(fstart))
                                        {
                                            ignore = true;
                                        }
                                    }
                                    if (ignore) continue;

                                    // m = neue ccf
                                    CellFeatureMatch m = new CellFeatureMatch(c, columnName, fstart);

                                    // einfachste Combination
                                    if (cells == 1)
                                    {
                                        bufferCombination.Add(new CellCombination(m));
                                    }

                                    // neue Combinationen anlegen
                                    else
                                    {

                                        foreach (CellCombination cc in cellCombinations)
                                        {
                                            MatchedFeatureStart overlapFstart = cc.OverlappingMatchedFeatureStart(fstart);
                                            CellCombination ccnew = null;

                                            // An overlap is resolved only in single-occurrence
                                            // mode, where the smaller MatchDistance wins. Either
                                            // the old position is removed from the existing
                                            // combination, or the new one is left without a
                                            // feature. In AllOccurences mode an overlapping
                                            // extension is dropped.
                                            if (overlapFstart != null)
                                            {
                                                if (!AllOccurences)
                                                {
                                                    if (overlapFstart.MatchDistance > fstart.MatchDistance)
                                                    {
                                                        cc.FeatureStartPositions.Remove(overlapFstart);
                                                    }
                                                    else
                                                    {
                                                        m.Feature = null;
                                                    }
                                                    ccnew = new CellCombination(cc, m, matchInput);
                                                }

                                            }
                                            else if (!cc.FeatureStartPositions.Contains(fstart))
                                            {
                                                ccnew = new CellCombination(cc, m, matchInput);
                                            }

                                            if (ccnew != null)
                                            {
                                                bufferCombination.Add(ccnew);
                                            }
                                        }
                                    }
                                }
                                // If this feature extends nothing, it is skipped while nothing has
                                // been accepted yet; otherwise the accepted combinations are
                                // returned at once.
                                if (bufferCombination.Count == 0)
                                {
                                    if (disjunctCellCombinations.Count == 0)
                                    {
                                        continue;
                                    }
                                    else
                                    {
                                        return disjunctCellCombinations;
                                    }
                                }

                                bufferCombination.Sort();

                                // Keeps at most the 100 cheapest in sorted order. After the first
                                // two, it stops at the first one costing more than ten times the
                                // cheapest, so costs 3, 40, 50 keep 3 and 40.
                                int n = Math.Min(bufferCombination.Count, 100);
                                int max_costs = bufferCombination[0].TotalCosts * 10;
                                cellCombinations.Clear();
                                for (int i = 0; i < n; i++)
                                {
                                    if (bufferCombination[i].TotalCosts > max_costs && i > 1)
                                        break;
                                    cellCombinations.Add(bufferCombination[i]);
                                }
                            }
                        }
                    }
                }

                // The Compactizer may change the candidates, and its first remaining entry is
                // accepted.
                cpactizer.Run(cellCombinations, matchInput);
                if (cellCombinations.Count > 0)
                {
                    disjunctCellCombinations.Add(cellCombinations[0]);
                }
                else
                {
                    break;
                }
            } while (AllOccurences);

            return disjunctCellCombinations;
        }

        /// <summary>
        /// Constellations with equal hash codes count as the same one, and the first registered
        /// instance is returned for all later ones.
        /// </summary>
        FeatureConstellation RegisterConstellation(FeatureConstellation featureConstellation)
        {
            FeatureConstellation identicalFeatureConstellation;
            if(featureConstellations.TryGetValue(featureConstellation.GetHashCode(), out identicalFeatureConstellation))
            {
                return identicalFeatureConstellation;
            }
            else
            {
                featureConstellations.Add(featureConstellation.GetHashCode(), featureConstellation);
                return featureConstellation;
            }
        }

        double TransformToConfidence(double confPartsSum)
        {
            if (confPartsSum <= 0)
            {
                return 0;
            }
            else
            {
                // The result is 1 - exp(-2 × sum × factor), where factor is records / features ×
                // 3.6 / log10(records), with 0.1 in place of the log for at most one record.
                // Example: 1,000 records, 36,000 features and sum 15 give factor 1/30 and a result
                // of 1 - e^-1 ≈ 0.63.
                double lrc = invertedIndex.RecordCount > 1 ? Math.Log10(invertedIndex.RecordCount) : .1;
                double factor = (double)invertedIndex.RecordCount / invertedIndex.FeatureCount * 3.6 / lrc;
                return 1 - Math.Exp(-2 * confPartsSum * factor);
            }
        }
    }
    [Serializable]
    public class TextTransformer : IDisposable
    {
        bool diagoseInfoEnabled;
        ReplaceStrings replaceStrings;
        /// <summary>
        /// Replacement pairs prepared for uppercased content, rebuilt whenever ReplaceStrings is
        /// set or its list changes.
        /// </summary>
        List<string[]> replaceListUpper = new List<string[]>();

        ITransformString transformString;

        public TextTransformer()
        {
        }

        internal bool DiagoseInfoEnabled {
            get { return diagoseInfoEnabled; }
            set
            {
                diagoseInfoEnabled = value;
            }
        }
        internal ReplaceStrings ReplaceStrings
        {
            get
            {
                return replaceStrings;
            }
            set
            {
                // Unhooks the previous list so that its changes no longer rebuild these pairs.
                if (replaceStrings != null)
                    replaceStrings.ListChanged -= new System.ComponentModel.ListChangedEventHandler(replaceStrings_ListChanged);
                replaceStrings = value;
                replaceStrings.ListChanged += new System.ComponentModel.ListChangedEventHandler(replaceStrings_ListChanged);
                CreateUpperReplaceList();
            }
        }

        private void replaceStrings_ListChanged(object sender, System.ComponentModel.ListChangedEventArgs e)
        {
            CreateUpperReplaceList();
        }

        public string TransformContent(string content)
        {
            // With diagnostic info on, the transform keeps what BackTransformPosition needs;
            // otherwise the no-back-transform variant is used.
            if (DiagoseInfoEnabled)
                transformString = new TransformString(content);
            else
                transformString = new TransformStringNoBackTransform(content);
            // Order matters: content is uppercased first, which is why the replacement pairs are
            // uppercased too. Then CRLF becomes LF, and the pairs apply in list order.
            ToUpper();
            Replace("\r\n", "\n");
            foreach (string[] pair in replaceListUpper)
            {
                Replace(pair[0], pair[1]);
            }
            return transformString.ToString();
        }

        public FeatureStart BackTransformPosition(TextPosition pos)
        {
            // Uses the transform from the latest TransformContent call, which must come first.
            FeatureStart fstart = new FeatureStart("", pos);
            transformString.BackTransform(fstart);
            return new FeatureStart(fstart.Value, fstart.Start, fstart.Length);
        }

        public void Dispose()
        {
            // Detaching the handler means the list no longer holds this transformer through its
            // event.
            if (replaceStrings != null)
                replaceStrings.ListChanged -= new System.ComponentModel.ListChangedEventHandler(replaceStrings_ListChanged);
            replaceStrings = null;
        }

        void CreateUpperReplaceList()
        {
            replaceListUpper = new List<string[]>();
            foreach (ReplaceString rs in replaceStrings)
            {
                string[] pair;
                // Entries starting with "REGEX:" keep their case, since uppercasing a pattern
                // would turn escapes such as \d into \D. Other entries use the invariant culture.
                if (rs.Search.StartsWith("REGEX:"))
                {
                    // no uppercase conversion
                    pair = new string[] { rs.Search, rs.Replace };
                }
                else
                {
                    pair = new string[] { rs.Search.ToUpper(CultureInfo.InvariantCulture), rs.Replace.ToUpper(CultureInfo.InvariantCulture) };
                }
                replaceListUpper.Add(pair);
            }
        }

        void ToUpper()
        {
            string content = transformString.ToString().ToUpper();
            int index = 0;
            // Replaces the whole content, from position 0, with its uppercase form through the
            // transform object rather than directly.
            transformString.ReplaceAt(ref index, transformString.ToString().Length, content);
        }

        void Replace(string searchFor, string replaceWith)
        {
            // Identical search and replacement strings would change nothing, so they are skipped.
            if (searchFor == replaceWith)
                return;
            transformString.Replace(searchFor, replaceWith);
        }
    }
}

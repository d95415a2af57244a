/*
 * Refines each runtime field's value and zone using the OCR words on its page and the text that
 * surrounded the same field in a sample document. FineMatchDocument walks the sample fields,
 * builds a seed Result from the runtime field's zone and page, and passes it to the instance
 * FineMatch. That method looks up the field's parameters and calls the static FineMatch, which
 * records a Cut candidate from the characters inside the zone, then trims sample label words and
 * widens across aligned neighbours to record an Expanded candidate. The instance method filters
 * and penalises the candidates and sorts them, and the caller writes the best one back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DrabeTix.Art.Engine;
using DrabeTix.Data.Xml;
using System.Drawing;
using DrabeTix.Algorithms.MathBase;

namespace DrabeTix.Art.Engine.Extension
{
    public class FineMatcher
    {
        /// <summary>
        /// Upper bound, in zone units, for the horizontal gap between joined words and for the
        /// sample distances that allow label-guided widening. InsertResult also uses it as the
        /// starting minimum confidence and as the confidence of an empty value.
        /// </summary>
        public const int MaximumGapWidth = 100;

        FineMatchParameters fineMatchParameters = new FineMatchParameters();

        internal FineMatchParameters FineMatchParameters
        {
            get { return fineMatchParameters; }
            set { fineMatchParameters = value; }
        }

        public void FineMatchDocument(Document runtimeDoc, Document sampleDoc)
        {
            var runtimeDocText = new OcrText(runtimeDoc);
            var sampleDocText = new OcrText(sampleDoc);

            foreach (IField sampleField in sampleDoc.Fields)
            {
                IField runtimeField;

                // Tables, fields without sources, and fields that are null or have no sources in
                // the runtime document are skipped, so those runtime fields keep their current
                // values.
                if (sampleField is Table)
                    continue;

                if (sampleField.Sources.Count == 0)
                    continue;

                // Page text and word indices come from the sample field; the field's runtime page
                // is the one searched below.
                var pageIndex = ArtDataPoolHelper.GetPageIndex(sampleField);
                var samplePage = sampleDocText.Pages[pageIndex];
                var wordIndizes = FieldWordIndizes.GetWordIndizesToField(sampleField, samplePage.Words);
                var sampleFieldInformation = SampleFieldInformation.GetSampleFieldInformation(sampleField, samplePage.Words,
                    samplePage.Transformation, wordIndizes);

                runtimeField = runtimeDoc.Fields[sampleField.Name];
                if (runtimeField == null)
                    continue;
                if (runtimeField.Sources.Count == 0)
                    continue;

                // The runtime page is the position, among the runtime sources, of the image whose
                // Url equals the field's first source. Every source must cast to ImageSource and
                // one must match, or Cast or First throws.
                var pageIndexRuntime = runtimeDoc.Sources.IndexOf(runtimeDoc.Sources.Cast<ImageSource>().First(
                    imageSource => imageSource.Url == (runtimeField.Sources[0] as ImageSource).Url));
                // The runtime zone is passed through the sample page's Transformation before it
                // seeds the search.
                var zone = samplePage.Transformation.Transform(runtimeField.Zone);

                // InsertResult appends to the seed's WordValue, so it must start empty, and Clone
                // copies Keys, so Keys must not be null. Confidence stays at zero, so only the
                // later 0.01 penalty separates the candidates.
                var result = new Result
                    {
                        Location = new Location
                             {
                                PageIndex = pageIndexRuntime,
                                Zone = zone
                            },
                        WordValue = "",
                        Keys = new string[0]
                    };

                var finea = FineMatch(sampleFieldInformation, runtimeDocText.Pages[pageIndexRuntime].Words, result);

                if (finea.Count > 0)
                {
                    runtimeField.Zone = finea[0].Location.Zone;
                    runtimeField.Value = finea[0].WordValue;
                }
            }
        }

        /// <summary>
        /// The static search returns at most a Cut followed by an Expanded candidate. This method
        /// then removes some of them, penalises one of the two, and sorts them.
        /// </summary>
        internal List<Result> FineMatch(SampleFieldInformation sampleFieldInformation, List<OcrWord> runTimeWords, Result result)
        {
            var parameters = FineMatchParameters.GetFieldParameter(sampleFieldInformation.Field);
            var results = FineMatch(sampleFieldInformation, runTimeWords, result, parameters);

            if (!sampleFieldInformation.ContainsAlphas)
                RemoveAlphaContainingResults(results);

            // An identical Cut and Expanded pair is collapsed into one entry marked Expanded, so
            // no penalty is applied to a duplicate.
            if (results.Count == 2 && results[0].WordValue == results[1].WordValue && results[0].Location.Zone == results[1].Location.Zone && results[0].Location.PageIndex == results[1].Location.PageIndex)
            {
                results[0].MatchType = MatchType.Expanded;
                results.RemoveAt(1);
            }

            // Here results[0] is the Cut and results[1] the Expanded candidate. The Expanded one
            // is penalised only when ExpectedSameCharacterCount is set and either the Cut has the
            // sample value's non-space length while the Expanded value is not the Cut plus at most
            // one digit at each end, or 2 × its width exceeds 3 × max(sample width, 3 × sample
            // height). Otherwise the Cut is penalised. Example: a 200 × 30 sample zone gives
            // max(200, 90) = 200, so an Expanded candidate wider than 300 is penalised.
            if (results.Count == 2)
            {
                // cautious: punishments
                if (parameters.ExpectedSameCharacterCount &&
                    (results[0].WordValue.Replace(" ", "").Length == sampleFieldInformation.Field.Value.Replace(" ", "").Length &&
                    !OnlyOneDigitAdded(results[0].WordValue, results[1].WordValue)
                    || 2 * results[1].Location.Zone.Width > 3 * Math.Max(sampleFieldInformation.Field.Zone.Width, 3 * sampleFieldInformation.Field.Zone.Height)))
                    results[1].Confidence -= 0.01;
                else
                    results[0].Confidence -= 0.01;
            }

            // Result.CompareTo orders by descending Confidence, so the preferred candidate ends up
            // first.
            results.Sort();
            return results;
        }

        /// <summary>
        /// Returns true when expandedValue is cutValue with at most one digit before it and at most
        /// one digit after it, based on the first occurrence of cutValue at index 0 or 1. Example:
        /// cut "234" inside "12345" leaves "1" and "5", so the result is true; in "A234" the prefix
        /// is a letter, so the result is false.
        /// </summary>
        private bool OnlyOneDigitAdded(string cutValue, string expandedValue)
        {
            int index = expandedValue.IndexOf(cutValue);
            if (index < 0 || index > 1)
                return false;

            var prex = expandedValue.Substring(0, index);
            var postx = expandedValue.Substring(index + cutValue.Length);

            if (prex.Length == 1 && char.IsDigit(prex[0]))
                prex = "";

            if (postx.Length == 1 && char.IsDigit(postx[0]))
                postx = "";

            return postx == "" && prex == "";
        }

        /// <summary>
        /// Clones the seed to build up to two candidates: a Cut holding only the characters inside
        /// the seed zone, then an Expanded candidate after label trimming and widening. Each early
        /// return after the Cut leaves that candidate alone. List order stands for reading order:
        /// words must be sorted by page, and neighbours on a line are taken from adjacent indices.
        /// </summary>
        static List<Result> FineMatch(SampleFieldInformation sampleFieldInformation, List<OcrWord> runTimeWords, Result result,
            FineMatchFieldParameter fieldParameters)
        {
            var results = new List<Result>();
            var matchingWords = new List<MatchingWord>();
            string resultValue = "";
            foreach (OcrWord word in runTimeWords)
            {
                if (word.Location.PageIndex < result.Location.PageIndex)
                    continue;
                if (word.Location.PageIndex > result.Location.PageIndex)
                    break;

                // Each word zone is shrunk by 5 before it is tested against the seed, and the seed
                // zone is shrunk by 5 before it is tested against each character. A seed less than
                // 10 units wide or high therefore selects no characters.
                if (!IntersectWith(word.Location.Zone, result.Location.Zone, 5))
                    continue;

                int start = -1;
                int end = -1;
                for (int index = 0; index < word.Chars.Count; index++)
                {
                    OcrChar orginalWord = word.Chars[index];
                    if (IntersectWith(result.Location.Zone, orginalWord.Location.Zone, 5))
                    {
                        if (start < 0)
                            start = index;
                        end = index;
                    }

                }
                // Every intersecting word is recorded even when none of its characters lie inside
                // the zone, with start and end left at -1. Later steps may still take such a word
                // whole.
                matchingWords.Add(new MatchingWord() { RuntimeWordIndex = runTimeWords.IndexOf(word), CharacterStartIndex = start, CharacterEndIndex = end });
                if (start >= 0)
                {
                    if (resultValue != "")
                        resultValue += " ";
                    resultValue += word.WordValue.Substring(start, end - start + 1);
                }
            }
            if (matchingWords.Count == 0)
                return results;

            result.MatchType = MatchType.Cut;
            InsertResult(result, matchingWords, runTimeWords, results);

            List<int> sameLineRuntimeWordIndizes = new List<int>();

            // Walks backwards from the first matched word while each earlier word overlaps it
            // vertically. The list therefore holds left neighbours nearest first, with the
            // leftmost aligned word last.
            for (int index = matchingWords[0].RuntimeWordIndex - 1; index >= 0; index--)
            {
                if (KeyCandidate.GetZoneRelation(runTimeWords[matchingWords[0].RuntimeWordIndex].Location.Zone, runTimeWords[index].Location.Zone) != CandidateType.Aligned)
                    break;
                sameLineRuntimeWordIndizes.Add(index);
            }

            // The sample's preceding words are matched from the line start against the leftmost
            // runtime neighbours, and both lose the words that match. Example: sample "Total
            // amount " against runtime "Total sum" leaves ["amount", ""] and the index of "sum".
            var prevLineSampleWords = sampleFieldInformation.PrevLineString.Split(' ');
            while (prevLineSampleWords.Length > 0 && sameLineRuntimeWordIndizes.Count > 0 &&
                prevLineSampleWords[0] == runTimeWords[sameLineRuntimeWordIndizes[sameLineRuntimeWordIndizes.Count - 1]].WordValue)
            {
                prevLineSampleWords = prevLineSampleWords.Skip(1).ToArray();
                sameLineRuntimeWordIndizes.RemoveAt(sameLineRuntimeWordIndizes.Count - 1);
            }

            // A trailing empty element means the sample text before the field ended with a space,
            // so the field began a new word.
            if (prevLineSampleWords.Length > 0 && prevLineSampleWords[prevLineSampleWords.Length - 1] == "")
            {
                if (fieldParameters.ExtendToTheLeft)
                {
                    // Label-guided case: the sample word just before the field acts as the label.
                    // A first matched word equal to it is dropped. Then only the runtime words
                    // between that label and the field are added, and nothing is added if the
                    // label (over 2 characters) is not among the neighbours.
                    if (prevLineSampleWords.Length > 1 && sampleFieldInformation.PrevCharDistance < MaximumGapWidth)
                    {
                        if (runTimeWords[matchingWords[0].RuntimeWordIndex].WordValue == prevLineSampleWords[prevLineSampleWords.Length - 2])
                            matchingWords.RemoveAt(0);
                        if (matchingWords.Count == 0)
                            return results;
                        int sampleWordIndex = prevLineSampleWords.Length - 2;

                        for (int i = 0; i < sameLineRuntimeWordIndizes.Count; i++)
                        {
                            if (runTimeWords[sameLineRuntimeWordIndizes[i]].WordValue == prevLineSampleWords[sampleWordIndex]
                                && prevLineSampleWords[sampleWordIndex].Length > 2)
                            {
                                for (int j = 0; j < i; j++)
                                {
                                    // TryEnlargeAtTheStart measures against matchingWords[0],
                                    // which each success replaces, so each gap is checked against
                                    // the word just added. The first refusal stops the widening.
                                    if (!TryEnlargeAtTheStart(j, runTimeWords, sameLineRuntimeWordIndizes, sampleFieldInformation, prevLineSampleWords, matchingWords))
                                        break;
                                }
                                break;
                            }
                        }
                    }
                    else
                    {
                        // With no label word, or with PrevCharDistance of at least
                        // MaximumGapWidth, neighbours are added outward until one fails a check.
                        for (int i = 0; i < sameLineRuntimeWordIndizes.Count; i++)
                        {
                            if (!TryEnlargeAtTheStart(i, runTimeWords, sameLineRuntimeWordIndizes, sampleFieldInformation, prevLineSampleWords, matchingWords))
                                break;
                        }
                    }

                }
            }
            else if (prevLineSampleWords.Length > 0 && runTimeWords[matchingWords[0].RuntimeWordIndex].WordValue.StartsWith(prevLineSampleWords[prevLineSampleWords.Length - 1]))
            {
                // The label was joined to the value without a space, so its characters are
                // skipped. Example: word "EUR123" with last sample word "EUR" gives start index 3.
                matchingWords[0].CharacterStartIndex = prevLineSampleWords[prevLineSampleWords.Length - 1].Length;
            }
            else if (prevLineSampleWords.Length == 0 && sameLineRuntimeWordIndizes.Count == 0)
            {
                matchingWords[0].CharacterStartIndex = 0;
            }

            sameLineRuntimeWordIndizes = new List<int>();

            // Collects right neighbours nearest first, but tests their alignment against the first
            // matched word, not the last.
            for (int index = matchingWords[matchingWords.Count - 1].RuntimeWordIndex + 1; index < runTimeWords.Count; index++)
            {
                if (KeyCandidate.GetZoneRelation(runTimeWords[matchingWords[0].RuntimeWordIndex].Location.Zone, runTimeWords[index].Location.Zone) != CandidateType.Aligned)
                    break;
                sameLineRuntimeWordIndizes.Add(index);
            }

            var nextLineSampleWords = sampleFieldInformation.NextLineString.Split(' ');
            // A leading empty element means the sample text after the field started with a space.
            // A last matched word equal to the sample's next word is dropped, and if that empties
            // the list, only the Cut is returned.
            if (nextLineSampleWords.Length > 0 && nextLineSampleWords[0] == "")
            {
                if (nextLineSampleWords.Length > 1 && runTimeWords[matchingWords[matchingWords.Count - 1].RuntimeWordIndex].WordValue ==
                        nextLineSampleWords[1])
                {
                    matchingWords.RemoveAt(matchingWords.Count - 1);
                    if (matchingWords.Count == 0)
                        return results;
                }

                if (fieldParameters.ExtendToTheRight)
                {
                    // Mirrors the left side: when the next sample word (over 2 characters) is
                    // found among the right neighbours, only the words before it are added.
                    if (nextLineSampleWords.Length > 1 && sampleFieldInformation.NextCharDistance < MaximumGapWidth)
                    {
                        int sampleWordIndex = 1;

                        for (int i = 0; i < sameLineRuntimeWordIndizes.Count; i++)
                        {
                            if (runTimeWords[sameLineRuntimeWordIndizes[i]].WordValue == nextLineSampleWords[sampleWordIndex]
                                && nextLineSampleWords[sampleWordIndex].Length > 2)
                            {
                                for (int j = 0; j < i; j++)
                                {
                                    if (!TryEnlargeAtTheEnd(j, runTimeWords, sameLineRuntimeWordIndizes, sampleFieldInformation, matchingWords))
                                        break;
                                }
                                break;
                            }
                        }
                    }
                    else
                    {
                        for (int i = 0; i < sameLineRuntimeWordIndizes.Count; i++)
                        {
                            if (!TryEnlargeAtTheEnd(i, runTimeWords, sameLineRuntimeWordIndizes, sampleFieldInformation, matchingWords))
                                break;
                        }
                    }
                }
            }
            else
            {
                // The following sample text was joined to the value without a space, so it is cut
                // from the end of the last word. Example: "123EUR" with "EUR" gives end index 6 −
                // 3 − 1 = 2, which keeps "123".
                MatchingWord currentMatchingWord = matchingWords[matchingWords.Count - 1];

                if (nextLineSampleWords.Length > 0 &&
                    runTimeWords[currentMatchingWord.RuntimeWordIndex].WordValue.EndsWith(nextLineSampleWords[0]))
                {
                    currentMatchingWord.CharacterEndIndex = runTimeWords[currentMatchingWord.RuntimeWordIndex].WordValue.Length - nextLineSampleWords[0].Length - 1;
                }
            }

            // Inner words always span whole words. The first word is taken whole when
            // StartsWithWord is set, and the last word when EndsWithWord is set.
            for (int i = 0; i < matchingWords.Count; i++)
            {
                MatchingWord currentMatchingWord = matchingWords[i];
                OcrWord runtimeWord = runTimeWords[currentMatchingWord.RuntimeWordIndex];
                // The first word keeps a start index only if the text before it equals the
                // sample's label word. The check for a start below 0 comes first, so Substring
                // never receives a negative length.
                if (i > 0 || sampleFieldInformation.StartsWithWord &&
                    (prevLineSampleWords.Length < 2 ||
                        currentMatchingWord.CharacterStartIndex < 0
                        || runtimeWord.WordValue.Substring(0, currentMatchingWord.CharacterStartIndex)
                            != prevLineSampleWords[prevLineSampleWords.Length - 2]))
                {
                    currentMatchingWord.CharacterStartIndex = 0;
                }
                if (i < matchingWords.Count - 1 || sampleFieldInformation.EndsWithWord)
                    currentMatchingWord.CharacterEndIndex = runtimeWord.WordValue.Length - 1;
            }

            result.MatchType = MatchType.Expanded;
            InsertResult(result, matchingWords, runTimeWords, results);
            return results;
        }

        /// <summary>
        /// Steps the index back after each removal so that the element shifted into the freed slot
        /// is still checked.
        /// </summary>
        static void RemoveAlphaContainingResults(List<Result> results)
        {
            for (int i = 0; i < results.Count; i++)
            {
                if (SampleFieldInformation.StringContainsAlphas(results[i].WordValue))
                {
                    results.RemoveAt(i);
                    i--;
                }
            }
        }

        /// <summary>
        /// Appends the chosen characters of each word to a clone of the seed. Words are joined with
        /// a space when they overlap the text so far vertically, and with a line break otherwise.
        /// Words whose start is -1 add nothing, and the candidate is added only if its value is not
        /// empty.
        /// </summary>
        static void InsertResult(Result result, List<MatchingWord> matchingWords, List<OcrWord> runTimeWords, List<Result> results)
        {
            var newResult = result.Clone() as Result;
            Rectangle newZone = Rectangle.Empty;
            long confidenceSum = 0;
            int count = 0;
            // Because minCi starts at MaximumGapWidth, character confidences above it never become
            // the minimum.
            int minCi = MaximumGapWidth;

            for (int i = 0; i < matchingWords.Count; i++)
            {
                MatchingWord currentMatchingWord = matchingWords[i];
                OcrWord runtimeWord = runTimeWords[currentMatchingWord.RuntimeWordIndex];
                if (currentMatchingWord.CharacterStartIndex >= 0)
                {
                    if (newResult.WordValue != "")
                    {
                        if (newZone.Top >= runtimeWord.Location.Zone.Bottom || runtimeWord.Location.Zone.Top >= newZone.Bottom)
                            newResult.WordValue += Environment.NewLine;
                        else
                            newResult.WordValue += " ";
                    }
                    for (int index = currentMatchingWord.CharacterStartIndex; index <= currentMatchingWord.CharacterEndIndex; index++)
                    {
                        OcrChar orginalWord = runtimeWord.Chars[index];
                        // The first character sets the zone directly, because Rectangle.Union with
                        // Rectangle.Empty would stretch the box to the origin.
                        if (newResult.WordValue != "")
                            newZone = Rectangle.Union(newZone, orginalWord.OriginalZone);
                        else
                            newZone = orginalWord.OriginalZone;
                        newResult.WordValue += orginalWord.WordValue;
                        confidenceSum += orginalWord.Confidence;
                        count++;
                        if (orginalWord.Confidence < minCi)
                            minCi = orginalWord.Confidence;
                    }
                }
            }
            if (count > 0)
            {
                var ci = 1.0 * confidenceSum / count;
                // The result leans towards the weakest character: confidences 90, 60 and 90 give
                // mean 80 and minimum 60, so 0.8 × 60 + 0.2 × 80 = 64.
                newResult.OcrConfidence = (byte)MathFunctions.Round(0.8 * minCi + 0.2 * ci);
            }
            else
                newResult.OcrConfidence = MaximumGapWidth;
            if (!newZone.IsEmpty)
                newResult.Location.Zone = newZone;

            if (newResult.WordValue != "")
                results.Add(newResult);
        }

        /// <summary>
        /// Puts the k-th left neighbour whole in front if all of these hold: its right edge lies 0
        /// to MaximumGapWidth − 1 left of the current first word; the distance between left edges
        /// does not exceed a positive PrevCharDistance; its height is within 20 % of that word's;
        /// and it is not the label word. Example: height 30 allows heights 24 to 36.
        /// </summary>
        private static bool TryEnlargeAtTheStart(int k, List<OcrWord> runTimeWords, List<int> sameLineRuntimeWordIndizes, SampleFieldInformation sampleFieldInformation, string[] prevLineSampleWords, List<MatchingWord> matchingWords)
        {
            int distance;
            int height;
            var gap = runTimeWords[matchingWords[0].RuntimeWordIndex].Location.Zone.Left - runTimeWords[sameLineRuntimeWordIndizes[k]].Location.Zone.Right;
            if (gap >= FineMatcher.MaximumGapWidth)
                return false;

            if (gap < 0)
                return false;

            distance = runTimeWords[matchingWords[0].RuntimeWordIndex].Location.Zone.Left - runTimeWords[sameLineRuntimeWordIndizes[k]].Location.Zone.Left;
            if (sampleFieldInformation.PrevCharDistance > 0 && sampleFieldInformation.PrevCharDistance < distance)
                return false;

            height = runTimeWords[matchingWords[0].RuntimeWordIndex].Location.Zone.Height;
            if (Math.Abs(runTimeWords[sameLineRuntimeWordIndizes[k]].Location.Zone.Height - height) > 0.2 * height)
                return false;
            if (prevLineSampleWords.Length > 1 && runTimeWords[sameLineRuntimeWordIndizes[k]].WordValue ==
                    prevLineSampleWords[prevLineSampleWords.Length - 2])
                return false;
            matchingWords.Insert(0, MatchingWord.EntireWord(sameLineRuntimeWordIndizes[k], runTimeWords));
            return true;
        }

        /// <summary>
        /// Right-hand counterpart, measured from the last matched word. It uses the gap from that
        /// word's right edge and compares the distance between right edges with NextCharDistance;
        /// it has no label-word check.
        /// </summary>
        private static bool TryEnlargeAtTheEnd(int k, List<OcrWord> runTimeWords, List<int> sameLineRuntimeWordIndizes, SampleFieldInformation sampleFieldInformation, List<MatchingWord> matchingWords)
        {
            int distance;
            int height;
            var gap = runTimeWords[sameLineRuntimeWordIndizes[k]].Location.Zone.Left - runTimeWords[matchingWords[matchingWords.Count - 1].RuntimeWordIndex]
                .Location.Zone.Right;
            if (gap < 0)
                return false;

            if (gap >= FineMatcher.MaximumGapWidth)
                return false;

            distance = runTimeWords[sameLineRuntimeWordIndizes[k]].Location.Zone.Right - runTimeWords[matchingWords[matchingWords.Count - 1].RuntimeWordIndex].Location.Zone
                            .Right;
            if (sampleFieldInformation.NextCharDistance > 0 && sampleFieldInformation.NextCharDistance < distance)
                return false;

            height = runTimeWords[matchingWords[matchingWords.Count - 1].RuntimeWordIndex].Location.Zone.Height;
            if (Math.Abs(runTimeWords[sameLineRuntimeWordIndizes[k]].Location.Zone.Height - height) > 0.2 * height)
                return false;
            matchingWords.Add(MatchingWord.EntireWord(sameLineRuntimeWordIndizes[k], runTimeWords));
            return true;
        }

        /// <summary>
        /// Points into runTimeWords with an inclusive character range; a start and end of -1 mean
        /// that no character lay inside the seed zone.
        /// </summary>
        class MatchingWord
        {
            public int RuntimeWordIndex { get; set; }
            public int CharacterStartIndex { get; set; }
            public int CharacterEndIndex { get; set; }

            internal static MatchingWord EntireWord(int index, List<OcrWord> runTimeWords)
            {
                return new MatchingWord { RuntimeWordIndex = index, CharacterStartIndex = 0, CharacterEndIndex = runTimeWords[index].WordValue.Length - 1 };
            }
        }

        /// <summary>
        /// Shrinks rectangle1 by tolerance on every side before testing. A rectangle1 narrower or
        /// shorter than 2 × tolerance never intersects, and because Rectangle.IntersectsWith needs
        /// positive overlap, touching edges do not count.
        /// </summary>
        private static bool IntersectWith(Rectangle rectangle1, Rectangle rectangle2, int tolerance)
        {
            if (rectangle1.Width < tolerance * 2 || rectangle1.Height < tolerance * 2)
                return false;
            var rectangle = new Rectangle(rectangle1.Left + tolerance, rectangle1.Top + tolerance, rectangle1.Width - 2 * tolerance, rectangle1.Height - 2 * tolerance);
            return rectangle.IntersectsWith(rectangle2);
        }
    }
}

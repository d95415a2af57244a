/*
 * Turns the OCR text around a candidate value into keyword hints keyed by position.
 * evaluateSurroundings cuts a full-width band around the candidate out of the page and numbers
 * each line's words relative to the candidate with getWordInds. It then normalizes three-word,
 * two-word and one-word phrases with normPhraseCand and returns the Histo2Dim indices that the
 * counters already hold. findCorrectCandidate picks the candidate standing for a known correct
 * value and prunes conflicting ones from the caller's list. All methods are static, and the only
 * shared state is the tracer.
 */
using DrabeTix.Diagnostics.Tracing;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Drawing;

namespace FENVABEX
{
    public class LUPLHelpers
    {


        private static ITrace trace = TraceManager.GetTracer(MethodBase.GetCurrentMethod().DeclaringType);


        /// <summary>
        /// Returns the letters of the trimmed input, lowercased, when it looks like a word;
        /// otherwise it returns null. It looks like a word with more than three letters making over
        /// 70 percent of the non-space characters, or with at least two letters and at most two
        /// other characters. Whitespace counts for neither side and is dropped. Example: "Invoice
        /// No." has 9 letters and 1 other, 900/10 = 90, giving "invoiceno"; "AB-12345" has 2
        /// letters and 6 others, giving null. A null input throws at Trim.
        /// </summary>
        public static string normPhraseCand(string testString)
        {
            int letCnt = 0;
            int othCnt = 0;
            string tmp = "";
            string origString = testString;
            testString = testString.Trim();
            string testPhrase = testString;
            foreach (char testLet in testPhrase)
            {
                if (char.IsLetter(testLet))
                {
                    letCnt += 1;
                    tmp += testLet.ToString();
                }
                else if (char.IsWhiteSpace(testLet))
                {
                }
                else
                {
                    othCnt += 1;
                }
            }
            // The division is reached only once letCnt > 3, so the denominator is never zero; the
            // percentage is truncated to an integer.
            if ((letCnt > 3) && (((letCnt * 100) / (letCnt + othCnt)) > 70) || ((letCnt >= 2) && (othCnt <= 2)))
            {
                trace.WriteFinest(string.Format("normPhraseCand: in '{0}', out '{1}", origString, tmp.ToLower()));
                return tmp.ToLower();
            }
            else
            {
                trace.WriteFinest(string.Format("normPhraseCand: ignoring '{0}'", origString));
                return null;
            }
        }


        public static int[] getLineInds(OcrObject[] lineArr, LUPLPhrase valueCandidate)
        {
            int[] lineInds = new int[lineArr.Length];
            if (lineArr.Length == 0)
            {
                return lineInds;
            }

            int startLine = int.MinValue;
            for (int lnInd = 0; lnInd < lineArr.Length; ++lnInd)
            {
                if (OcrObject.ZoneOverlap(lineArr[lnInd].Zone, valueCandidate.zone) > 20.0)
                {
                    startLine = lnInd;
                    break;
                }
            }
            if (startLine == int.MinValue)
            {
                // the line of the candidate can't be found ?!?
                return lineInds;
            }
            lineInds[startLine] = 0;
            int lineInd = 0;
            for (int lnInd = startLine + 1; lnInd < lineArr.Length; ++lnInd)
            {
                if (OcrObject.ZoneXOverlap(lineArr[lnInd].Zone, valueCandidate.zone) > 10.0)
                {
                    ++lineInd;
                }
                lineInds[lnInd] = lineInd;
            }
            lineInd = 0;
            for (int lnInd = startLine - 1; lnInd >= 0; --lnInd)
            {
                if (OcrObject.ZoneXOverlap(lineArr[lnInd].Zone, valueCandidate.zone) > 10.0)
                {
                    --lineInd;
                }
                lineInds[lnInd] = lineInd;
            }
            return lineInds;
        }
        /// <summary>
        /// Numbers the words of one line relative to the candidate. Words from startWord on get
        /// ascending indices and earlier words descending ones. Only sufficiently long words move
        /// the counter, so spaces and single characters share their neighbour's index.
        /// </summary>
        public static int[] getWordInds(OcrObject[] wordArr, bool readingOrderRTL, LUPLPhrase valueCandidate, bool templateSpecific)
        {
            int[] wordInds = new int[wordArr.Length];
            if (wordArr.Length == 0)
            {
                return wordInds;
            }

            // With the array length as default, a line where no word qualifies skips the forward
            // pass and is numbered entirely backward, starting from 1.
            int startWord = wordArr.Length;
            int startDifLinks = 1;
            int startDifRechts = 0;
            for (int wordInd = 0; wordInd < wordArr.Length; ++wordInd)
            {
                Rectangle wordZone = wordArr[wordInd].Zone;
                // A word horizontally overlapping the candidate takes the candidate's own place:
                // with -1 and 0 as starts, it becomes 0 if it has two or more characters, and its
                // neighbours become 1 and -1.
                if (OcrObject.ZoneXOverlap(wordZone, valueCandidate.zone) > .000)
                {
                    startWord = wordInd;
                    startDifLinks = 0;
                    startDifRechts = -1;
                    break;
                }
                // Otherwise the first word past the candidate in reading direction starts the
                // numbering. Left-to-right skips words beginning left of the candidate's X;
                // right-to-left skips words beginning right of its right edge.
                if (!readingOrderRTL && wordZone.X < valueCandidate.zone.X)
                { // not a candidate for reading order ltr
                    continue;
                }
                if (readingOrderRTL && (wordZone.X > (valueCandidate.zone.X + valueCandidate.zone.Width)))
                { // not a candidate for reading order rtl
                    continue;
                }

                // Without overlap, the nearest earlier word becomes 0 (1 minus one). The start
                // word becomes 0 when templateSpecific is set and 1 otherwise.
                startWord = wordInd;
                startDifLinks = 1;
                if (templateSpecific)
                {
                    startDifRechts = -1;
                    break;
                }
                startDifRechts = 0; // allow the next word(s) to produce neighbours in wrong direction
                break;
            }
            trace.WriteFiner(string.Format("hebrew={0}, startWord={1}, startDifLinks={2}, startDifRechts={3}",
                readingOrderRTL, startWord, startDifLinks, startDifRechts));

            int wordInd2 = startDifRechts;
            // The index is raised before storing, and only for words of two or more characters.
            // Example with an overlapping start: "1234" gets 0, a following " " stays 0, and
            // "Total" gets 1.
            for (int wordInd = startWord; wordInd < wordArr.Length; ++wordInd)
            {
                if (wordArr[wordInd].Content.Length >= 2)
                {
                    wordInd2++;
                }
                wordInds[wordInd] = wordInd2;
                trace.WriteFiner(string.Format(" {0} ind={1} ", wordArr[wordInd].Content, wordInds[wordInd]));
            }

            wordInd2 = startDifLinks;
            for (int wordInd = startWord - 1; wordInd >= 0; --wordInd)
            {
                // Going backward, a word lowers the index only if it is longer than one character,
                // or longer than two when it starts with a space. So "Date" just before an
                // overlapping start gets -1, while " A" keeps the previous index.
                int maxlen = 2;
                if (!wordArr[wordInd].Content.StartsWith(" "))
                {
                    maxlen = 1;
                }
                if (wordArr[wordInd].Content.Length > maxlen)
                {
                    wordInd2--;
                }
                wordInds[wordInd] = wordInd2;
                trace.WriteFiner(string.Format(" {0} ind={1} ", wordArr[wordInd].Content, wordInds[wordInd]));
            }
            return wordInds;
        }


        /// <summary>
        /// Picks the candidate whose zone overlaps the correct zone most (above 10). Failing that,
        /// it picks the nearest-centred candidate with exactly the correct content, and otherwise
        /// returns null. When a candidate is chosen, every candidate overlapping its zone by more
        /// than 50 with content different from the correct value is removed from the caller's list.
        /// </summary>
        public static LUPLPhrase findCorrectCandidate(List<LUPLPhrase> candidates, LUPLPhrase correctValue)
        {
            double bestMatch = 0.0;
            double bestDist = double.MaxValue;
            LUPLPhrase valueCandidate = null;

            foreach (LUPLPhrase candidate in candidates)
            {
                double overlap = OcrObject.ZoneOverlap(candidate.zone, correctValue.zone);
                if (overlap > 10.0 && overlap > bestMatch)
                {
                    bestMatch = overlap;
                    valueCandidate = candidate;
                }
            }

            if (valueCandidate == null)
            {
                foreach (LUPLPhrase candidate in candidates)
                {
                    double dist = OcrObject.RectCenterDist(candidate.zone, correctValue.zone);
                    if (candidate.content == correctValue.content && dist < bestDist)
                    {
                        bestDist = dist;
                        valueCandidate = candidate;
                    }
                }
            }

            if (valueCandidate != null)
            {
                // remove overlapping candidates
                var cross = new List<LUPLPhrase>();
                foreach (LUPLPhrase candidate in candidates)
                {
                    if (OcrObject.ZoneOverlap(candidate.zone, valueCandidate.zone) > 50.0 && candidate.content != correctValue.content)
                    {
                        cross.Add(candidate);
                    }
                }
                // Removal runs in its own loop because removing from a List during its foreach
                // enumeration throws InvalidOperationException.
                foreach (var coKuerzung in cross)
                {
                    candidates.Remove(coKuerzung);
                }
            }

            return valueCandidate;
        }

        /// <summary>
        /// Vertical offset in whole candidate heights, using integer division that truncates toward
        /// zero. Example with value Y=100, Height=20: phrase Y=55 gives -45/20 = -2; Y=85 gives 0
        /// and Y=115 gives 0, so the rows just above and below share 0.
        /// </summary>
        private static int getYKoord(Rectangle phraseZone, Rectangle valueZone)
        {
            return (int)((phraseZone.Y - valueZone.Y) / valueZone.Height);
        }

        /// <summary>
        /// Collects, for one candidate, the nearby phrase indices that counters already uses.
        /// Duplicates are intended: with analyzeNotUsage false, a matching triple is added three
        /// times and a double twice, while singles are always added once. Words marked by a
        /// matching phrase are skipped as singles, and as doubles outside analysis mode.
        /// </summary>
        public static List<HistoIndex> evaluateSurroundings(LUPLPhrase valueCandidate, OcrPage ocrPage, Histo2Dim counters, decimal heightFac, bool analyzeNotUsage, bool templateSpecific = false)
        {
            // collect corresponding counters. Words that are part of a matching multi-word are not counted again as singles.

            List<HistoIndex> hintsToIncrease = new List<HistoIndex>();

            // getYKoord divides by this height.
            if (valueCandidate.zone.Height == 0)
            {
                trace.WriteWarning("LUPL candidate has height 0 and cannot be used");
                return hintsToIncrease;
            }

            Rectangle valueZone = valueCandidate.zone;
            // The band reaches heightFac candidate heights above and below. Example: Y=100,
            // Height=20, heightFac=2 gives Y=60 and height 5*20=100, covering 60 to 160.
            Rectangle restr = new Rectangle(0, valueZone.Y - (int)(heightFac * valueZone.Height), 10000, (int)(((2 * heightFac) + 1) * valueZone.Height));
            trace.WriteFiner(string.Format("start restrictPage"));
            OcrObject restrPage = ocrPage.RestrictedClone(restr);
            restrPage.Update();
            trace.WriteFinest("searching in ocr results: " + restrPage.Content);
            trace.WriteFiner(string.Format("end restrictPage"));
            restrPage.ConcatYOverlappingSons();
            OcrObject[] lineArr = restrPage.Sons.ToArray();
            int[] lineInds = getLineInds(lineArr, valueCandidate);
            trace.WriteFinest("");
            trace.WriteFinest("");
            for (int lnInd = 0; lnInd < lineArr.Length; ++lnInd)
            {
                // prevInd2 and prevInd1 hold the two latest accepted words of this line, with
                // prevInd2 earlier; int.MinValue means none yet. They are reset per line, so
                // phrases never span lines.
                int prevInd2 = int.MinValue;
                int prevInd1 = int.MinValue;
                OcrObject line = lineArr[lnInd];
                OcrObject[] wordArr = line.Sons.ToArray();

                trace.WriteFiner("value= " + valueCandidate.content);
                trace.WriteFiner("line= " + line.Content);


                int[] wordInds = getWordInds(wordArr, restrPage.ReadingOrderRTL, valueCandidate, templateSpecific);
                bool[] combineWord = new bool[wordArr.Length];


                // start with triples: trying to match a keyword composed of three words
                // in fixed-layout documents each keyword is positioned at the same place

                trace.WriteFinest("triples:");
                for (int wordInd = 0; wordInd < wordArr.Length; ++wordInd)
                {
                    // Newlines, spaces and words failing normPhraseCand stay out of the prevInd
                    // window, so words on both sides of, say, a number can still pair.
                    OcrObject testWord = wordArr[wordInd];
                    if (testWord.Content == "\n")
                    {
                        continue;
                    }
                    if (testWord.Content == " ")
                    {
                        continue;
                    }
                    // don't take non-language-dependent-phrases
                    if (string.IsNullOrEmpty(new LUPLPhrase(normPhraseCand(testWord.Content), testWord.Zone).content))
                    {
                        continue;
                    }
                    // Triples need a full window. Across a gap of skipped words, a triple is far
                    // apart when a word's right edge ends more than ten heights of the next word
                    // before that word's X.
                    if (prevInd1 != int.MinValue && prevInd2 != int.MinValue)
                    {
                        // prevInd2 < prevInd1 < actual
                        // don't combine words that are far apart or not on one line
                        bool farApart = (wordInd - prevInd1 >= 2 && wordArr[prevInd1].Zone.X + wordArr[prevInd1].Zone.Width < wordArr[wordInd].Zone.X - 10 * wordArr[wordInd].Zone.Height)
                            || (prevInd1 - prevInd2 >= 2 && wordArr[prevInd2].Zone.X + wordArr[prevInd2].Zone.Width < wordArr[prevInd1].Zone.X - 10 * wordArr[prevInd1].Zone.Height);
                        // Adjacent words must not overlap horizontally by more than 2 and must
                        // share more than 50 of vertical overlap.
                        bool notInLine = OcrObject.ZoneXOverlap(wordArr[wordInd].Zone, wordArr[prevInd1].Zone) > 2.0
                            || OcrObject.ZoneYOverlap(wordArr[wordInd].Zone, wordArr[prevInd1].Zone) <= 50.0
                            || OcrObject.ZoneXOverlap(wordArr[prevInd1].Zone, wordArr[prevInd2].Zone) > 2.0
                            || OcrObject.ZoneYOverlap(wordArr[prevInd1].Zone, wordArr[prevInd2].Zone) <= 50.0;
                        if (!farApart && !notInLine)
                        {
                            LUPLPhrase combPhrase = new LUPLPhrase(normPhraseCand(wordArr[prevInd2].Content + " " + wordArr[prevInd1].Content + " " + testWord.Content), OcrObject.Add2Zone(wordArr[prevInd2].Zone, OcrObject.Add2Zone(wordArr[prevInd1].Zone, testWord.Zone)));
                            if (string.IsNullOrEmpty(combPhrase.content))
                            { // not a combination of words
                                // A rejected combination still slides the window, so the next word
                                // can pair with the last two.
                                prevInd2 = prevInd1;
                                prevInd1 = wordInd;
                                continue;
                            }

                            // The triple's index is 0 if any of its words is 0, the first word's
                            // index if all are positive, and otherwise the last word's index.
                            // Examples: 1,2,3 gives 1; -3,-2,-1 gives -1; -1,0,1 gives 0.
                            int combInd = wordInds[wordInd];
                            // consider examples with varying amount of leading and tailing spaces
                            if (wordInds[wordInd] * wordInds[prevInd1] * wordInds[prevInd2] == 0)
                            {
                                combInd = 0;
                            }
                            if (wordInds[wordInd] > 0 && wordInds[prevInd1] > 0 && wordInds[prevInd2] > 0)
                            {
                                combInd = wordInds[prevInd2];
                            }
                            decimal yInd = (decimal)getYKoord(combPhrase.zone, valueCandidate.zone);
                            HistoIndex combKw = counters.getHistoIndex(combPhrase.content, combInd, yInd, trace);
                            trace.WriteFinest(string.Format("KwCandidate: {0}, index={1},{2}", combKw.content, combKw.xInd, combKw.yInd));

                            // Only indices already present in counters count. Words are marked
                            // combined when the index is frequent (analysis mode) or a hint (usage
                            // mode).
                            if (counters.indexUsed(combKw))
                            {
                                hintsToIncrease.Add(combKw);
                                if (!analyzeNotUsage)
                                {
                                    hintsToIncrease.Add(combKw);
                                    hintsToIncrease.Add(combKw);
                                }
                                if (analyzeNotUsage && counters.isFrequent(combKw) || !analyzeNotUsage && counters.isHint(combKw))
                                {
                                    combineWord[wordInd] = true;
                                    combineWord[prevInd1] = true;
                                    combineWord[prevInd2] = true;
                                }
                            }
                        }
                    }
                    prevInd2 = prevInd1;
                    prevInd1 = wordInd;
                }

                // now doubles
                trace.WriteFinest("doubles:");
                prevInd1 = int.MinValue;
                for (int wordInd = 0; wordInd < wordArr.Length; ++wordInd)
                {
                    OcrObject testWord = wordArr[wordInd];
                    if (testWord.Content == "\n")
                    {
                        continue;
                    }
                    if (testWord.Content == " ")
                    {
                        continue;
                    }
                    // don't take non-language-dependent-phrases
                    if (string.IsNullOrEmpty(new LUPLPhrase(normPhraseCand(testWord.Content), testWord.Zone).content))
                    {
                        continue;
                    }
                    // Pairs must be on the same side of the value: the product of their indices
                    // must be non-negative, so a 0 word pairs with either side but -1 and 1 do
                    // not. Outside analysis mode, both words must also be unmarked.
                    if (prevInd1 != int.MinValue)
                    {
                        // prevInd1 < actual
                        // don't combine words already combined in a triple
                        if (analyzeNotUsage || (!combineWord[wordInd] && !combineWord[prevInd1]))
                        {
                            // combine only words on the same side of the value
                            bool sameSide = wordInds[wordInd] * wordInds[prevInd1] >= 0;
                            bool farApart = wordInd - prevInd1 >= 2 && wordArr[prevInd1].Zone.X + wordArr[prevInd1].Zone.Width < wordArr[wordInd].Zone.X - 10 * wordArr[wordInd].Zone.Height;
                            bool notInLine = OcrObject.ZoneXOverlap(wordArr[wordInd].Zone, wordArr[prevInd1].Zone) > 2.0
                                || OcrObject.ZoneYOverlap(wordArr[wordInd].Zone, wordArr[prevInd1].Zone) <= 50.0;
                            if (sameSide && !farApart && !notInLine)
                            {
                                LUPLPhrase combPhrase = new LUPLPhrase(normPhraseCand(wordArr[prevInd1].Content + " " + testWord.Content), OcrObject.Add2Zone(wordArr[prevInd1].Zone, testWord.Zone));
                                if (string.IsNullOrEmpty(combPhrase.content))
                                { // not a combination of words
                                    prevInd1 = wordInd;
                                    continue;
                                }

                                // Same choice as for triples: 0 if either index is 0, the first
                                // word's index if both are positive, and otherwise the second's.
                                int combInd = wordInds[wordInd];
                                if (wordInds[wordInd] * wordInds[prevInd1] == 0)
                                {// consider examples with varying amount of leading and tailing spaces
                                    combInd = 0;
                                }
                                if (wordInds[wordInd] > 0 && wordInds[prevInd1] > 0)
                                {
                                    combInd = wordInds[prevInd1];
                                }
                                decimal yInd = (decimal)getYKoord(combPhrase.zone, valueCandidate.zone);
                                HistoIndex combKw = counters.getHistoIndex(combPhrase.content, combInd, yInd, trace);
                                trace.WriteFinest(string.Format("KwCandidate: {0}, index={1},{2}", combKw.content, combKw.xInd, combKw.yInd));

                                if (counters.indexUsed(combKw))
                                {
                                    hintsToIncrease.Add(combKw);
                                    if (!analyzeNotUsage)
                                    {
                                        hintsToIncrease.Add(combKw);
                                    }
                                    if (analyzeNotUsage && counters.isFrequent(combKw) || !analyzeNotUsage && counters.isHint(combKw))
                                    {
                                        combineWord[wordInd] = true;
                                        combineWord[prevInd1] = true;
                                    }
                                }
                            }
                        }
                    }
                    // The window advances even when the pair was rejected or skipped.
                    prevInd1 = wordInd;
                }
                // now the singles
                trace.WriteFinest("singles:");
                // Singles use the word's own index and are skipped when marked, in either mode.
                for (int wordInd = 0; wordInd < wordArr.Length; ++wordInd)
                {
                    if (combineWord[wordInd])
                    {
                        continue;
                    }
                    OcrObject testWord = wordArr[wordInd];
                    if (testWord.Content == "\n")
                    {
                        continue;
                    }
                    if (testWord.Content == " ")
                    {
                        continue;
                    }
                    LUPLPhrase singlePhrase = new LUPLPhrase(normPhraseCand(testWord.Content), testWord.Zone);
                    if (string.IsNullOrEmpty(singlePhrase.content))
                    {// not a candidate phrase
                        continue;
                    }
                    decimal yInd = (decimal)getYKoord(singlePhrase.zone, valueCandidate.zone);
                    HistoIndex singleKw = counters.getHistoIndex(singlePhrase.content, wordInds[wordInd], yInd, trace);
                    trace.WriteFinest(string.Format("KwCandidate: {0}, index={1},{2}", singleKw.content, singleKw.xInd, singleKw.yInd));

                    if (counters.indexUsed(singleKw))
                    {
                        hintsToIncrease.Add(singleKw);
                    }
                }
            }
            return hintsToIncrease;
        }

    }
}

/*
 * Scores candidate values on an OCR page by the keyword hints around them. Hints come from
 * LUPLHelpers.evaluateSurroundings in usage mode, so triples and doubles count three and two
 * times. Hints that the percentage histogram holds as frequent add their percentage minus 50. The
 * sums are normed by a factor shared by all candidates and returned best first.
 */
using DrabeTix.Diagnostics.Tracing;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FENVABEX
{
    public class LUPLUsage
    {
        private decimal heightFac;
        private ITrace trace;

        /// <summary>
        /// heightFactor sets how many candidate heights above and below are searched.
        /// </summary>
        public LUPLUsage(decimal heightFactor, ITrace outerTrace)
        {
            heightFac = heightFactor;
            trace = outerTrace;
        }

        public List<KeyValuePair<LUPLPhrase, double>> UsagePage(OcrPage ocrPage, List<LUPLPhrase> candidates, Histo2Dim percHist, bool templateSpecific)
        {
            // input page to analyze for feedback information, candidates to choose from
            var results = new List<KeyValuePair<LUPLPhrase, double>>(); // not normed
            // resultPrelim keeps only candidates whose normed score is not negative, capped at 1.
            var resultPrelim = new List<KeyValuePair<LUPLPhrase, double>>(); // normed
            var orderedResults = new List<KeyValuePair<LUPLPhrase, double>>(); // ordered by normed score

            trace.WriteFine("Start using feedback information for recognition on " + ocrPage.SourceName);
            Dictionary<LUPLPhrase, List<HistoIndex>> candToHints = new Dictionary<LUPLPhrase, List<HistoIndex>>();
            int i = 1;
            foreach (var candidate in candidates)
            {
                trace.WriteFiner(string.Format(" evaluateSurroundings start candidate[{0}]={1}", i, candidate.content));
                // A candidate added twice as the same dictionary key throws ArgumentException.
                candToHints.Add(candidate, LUPLHelpers.evaluateSurroundings(candidate, ocrPage, percHist, heightFac, false, templateSpecific));
                trace.WriteFiner(string.Format(" evaluateSurroundings end candidate[{0}]={1}", i, candidate.content));
                ++i;
            }

            int normFac = 0;
            int maxOcc = 0;

            // process the collected neighbour hints to draw a decision
            // hints which are not frequent enough are ignored/filtered out
            // each candidate is scored according to the sum of its hints (posSum)

            foreach (var prelimCand in candToHints)
            {
                // foreach hint
                //     test hint if is considered as important enough
                //		   add it to posSum according to its percentage of correct cases
                //         count it as positive or negative, depending on counter indication
                int posSum = 0;
                int posCnt = 0;
                int negCnt = 0;
                // Every occurrence counts, including the repeated copies. Unknown and infrequent
                // hints are skipped, and hints that are neither positive nor negative add nothing.
                foreach (HistoIndex kwCand in prelimCand.Value)
                {
                    if (!percHist.hist.Keys.Contains(kwCand))
                    {
                        trace.WriteFinest(string.Format("no entry for '{0}', x={1}, y={2} ({1:0.0},{2:0.0})", kwCand.content, kwCand.xInd, kwCand.yInd));
                        continue;
                    }
                    HistoValue kwValue = percHist.hist[kwCand];
                    if (!percHist.isFrequent(kwCand))
                    {
                        trace.WriteFinest(string.Format("unfrequent hint with perc {0} for {1}: {2} ({3:0.0},{4:0.0})",
                            kwValue.perc, prelimCand.Key.content, kwCand.content, kwCand.xInd, kwCand.yInd));
                        continue;
                    }
                    if (percHist.isPosHint(kwCand))
                    {
                        posSum += kwValue.perc - 50;
                        posCnt++;

                        trace.WriteFinest(string.Format("posHint with perc {0} for {1}: {2} ({3:0.0},{4:0.0})",
                            kwValue.perc, prelimCand.Key.content, kwCand.content, kwCand.xInd, kwCand.yInd));
                        continue;
                    }
                    if (percHist.isNegHint(kwCand))
                    {
                        // A negative hint adds perc - 50 just as a positive one does; negCnt only
                        // reaches the trace.
                        posSum += kwValue.perc - 50;
                        negCnt++;

                        trace.WriteFinest(string.Format("negHint with perc {0} for {1}: {2} ({3:0.0},{4:0.0})",
                            kwValue.perc, prelimCand.Key.content, kwCand.content, kwCand.xInd, kwCand.yInd));
                        continue;
                    }
                    trace.WriteFinest(string.Format("neutral hint hint with perc {0} for {1}: {2} ({3:0.0},{4:0.0})",
                        kwValue.perc, prelimCand.Key.content, kwCand.content, kwCand.xInd, kwCand.yInd));
                }
                // Candidates without a positive hint are dropped, so the result may be empty.
                // normFac sums positive counts over all candidates, making each score relative to
                // the whole page.
                if (posCnt > 0)
                {
                    results.Add(new KeyValuePair<LUPLPhrase, double>(prelimCand.Key, posSum));
                    normFac += posCnt;
                    trace.WriteFinest(string.Format("end for cand {0}: posHints={1} negHints={2}, maxOcc={3}, normFac={4}({1:0.0},{2:0.0})",
                        prelimCand.Key.content, posCnt, negCnt, maxOcc, normFac, posSum));
                }

            }
            // normalize
            foreach (KeyValuePair<LUPLPhrase, double> result in results)
            {
                // Score = posSum / (normFac * 100) + 0.5, skipped below 0 and capped at 1.
                // Example: A with posSum 80 from 2 positive hints and B with 30 from 1 give
                // normFac 3. A scores 80/300 + 0.5 = 0.767 and B scores 30/300 + 0.5 = 0.6.
                double resultVal = normFac > 0 ? (result.Value / (normFac * 100.0)) : 0;
                resultVal += .5; // adjust to max .5 (and min -.5), otherwise to many not occuring hints decrease the recognition rate
                double uncut = resultVal;
                if (resultVal < 0)
                {
                    continue; // negative results lead to too many corrections
                }
                if (resultVal > 1)
                {
                    resultVal = 1;
                }
                resultPrelim.Add(new KeyValuePair<LUPLPhrase, double>(result.Key, resultVal));
                trace.WriteFinest(string.Format("end for cand {0}: normed={1} unCut={4}, unnormed={2}, normFac={3}",
                    result.Key.content, resultVal.ToString("G"), result.Value.ToString("G"), normFac, uncut));
            }
            // order by normed score
            foreach (KeyValuePair<LUPLPhrase, double> results2 in resultPrelim.OrderByDescending(x => x.Value))
            {
                // OrderByDescending sorts stably, so equal scores keep their order from
                // resultPrelim.
                orderedResults.Add(results2);
            }

            trace.WriteFine("End using feedback information for recognition on " + ocrPage.SourceName);
            return orderedResults;
        }

    }
}

using DrabeTix.Diagnostics.Tracing;
using System.Collections.Generic;
using System.Linq;

namespace FENVABEX
{
    /// <summary>
    /// Learns the keyword histogram from one validated page: the keywords around the correct value
    /// count for it, those around the wrong candidates against. At most nofFilterSteps wrong
    /// candidates are learned per page, those the histogram so far rates best first, so the
    /// candidates that would be taken for the value are filtered out next time.
    /// </summary>
    public class LUPLAnalyze
    {
        public Histo2Dim wordHist;

        private readonly int nofFilterSteps;
        private readonly decimal heightFac;
        private readonly ITrace trace;

        /// <summary>
        /// phraseHistoW and phraseHistoH bound the new histogram; keywords are looked for up to
        /// half of phraseHistoH value heights above and below a value.
        /// </summary>
        public LUPLAnalyze(decimal thresholdFac, int nofFilterSteps, int phraseHistoW, int phraseHistoH, ITrace trace)
        {
            wordHist = new Histo2Dim(1.0M, thresholdFac, 2, phraseHistoW, phraseHistoH);
            this.nofFilterSteps = nofFilterSteps;
            this.heightFac = phraseHistoH / 2;
            this.trace = trace;
        }

        /// <summary>
        /// correctCandidate is the candidate found at the validated value, null when none was; the
        /// validated value's own zone is learned then.
        /// </summary>
        public void AnalyzePage(OcrPage page, List<LUPLPhrase> candidates, LUPLPhrase correctValue, LUPLPhrase correctCandidate)
        {
            LUPLPhrase correct = correctCandidate ?? correctValue;
            foreach (HistoIndex hint in LUPLHelpers.evaluateSurroundings(correct, page, wordHist, heightFac, true, wordHist.TemplateSpecific))
            {
                wordHist.AddPhraseEntry(hint, trace);
            }

            List<LUPLPhrase> wrong = candidates.Where(c => c.content != correctValue.content).ToList();
            if (wrong.Count > nofFilterSteps && wordHist.NofAnalyzedPages > 0)
            {
                Dictionary<LUPLPhrase, double> scores = new LUPLUsage(heightFac, trace).UsagePage(page, wrong, wordHist, wordHist.TemplateSpecific).ToDictionary(s => s.Key, s => s.Value);
                wrong = wrong.OrderByDescending(c => scores.ContainsKey(c) ? scores[c] : 0).ToList();
            }
            foreach (LUPLPhrase candidate in wrong.Take(nofFilterSteps))
            {
                foreach (HistoIndex hint in LUPLHelpers.evaluateSurroundings(candidate, page, wordHist, heightFac, true, wordHist.TemplateSpecific))
                {
                    wordHist.AddExclEntry(hint, trace);
                }
            }
            wordHist.NofAnalyzedPages++;
            trace.WriteFine(string.Format("analyzed page {0}: {1} histogram entries", page.SourceName, wordHist.hist.Count));
        }
    }
}

/*
 * Learns, per layout, which phrases point to a class and filters phrases by that at use time.
 * Learn records every phrase of a sample as a positive or an exclusion entry in a histogram stored
 * as the layout's model, creating a new histogram when none can be read. Usage loads the histogram
 * for the document's template and keeps only phrases counted more often as positive than as
 * excluded.
 */
using System.Collections.Generic;
using System.Linq;
using ContSelfAdapt;
using FENVABEX;
using System.Reflection;
using DrabeTix.Diagnostics.Tracing;

namespace Bob
{
    public class ZENRATOR_CountPhrases_Op : ZENRATOR_Instance
    {
        #region private fields
        private readonly ITrace trace = TraceManager.GetTracer(MethodInfo.GetCurrentMethod().DeclaringType);
        #endregion

        #region classes and methods
        public ZENRATOR_CountPhrases_Op(string name)
            : base(name)
        {
        }

        public void Learn(BobStringsResult phrases, bool trueOrFalse, string layout)
        {
            Histo2Dim h2d = Histo2Dim.FromXmlString(GetCharModel(layout));
            if (h2d == null)
                h2d = new Histo2Dim(/*confidenceUpdateValue*/ 1.0M, 1.0M, /*numberPhraseConfidenceLevels*/ 2, /*phraseHistoW*/ 50, /*phraseHistoH*/ 20);

            foreach (BobStringResult phrase in phrases.Elements)
            {
                // Every phrase uses histogram position (0,0), so phrases are told apart only by
                // their text.
                HistoIndex histoIdx = new HistoIndex(0, 0, phrase.Value);
                if (trueOrFalse)
                    h2d.AddPhraseEntry(histoIdx, trace);
                else
                    h2d.AddExclEntry(histoIdx, trace);
            }
            // The histogram is size-limited before it is stored, which keeps the stored model
            // bounded as learning goes on.
            string SerializedClass = h2d.limitSize(5096, InstanceName, false, trace);
            SetCharModel(SerializedClass, layout);
        }

        public BobStringsResult Usage(BobRuntimeDocument bobRuntimeDocument, BobStringsResult inputPhrases)
        {
            Histo2Dim h2d = Histo2Dim.FromXmlString(GetCharModel(bobRuntimeDocument.Template));
            // Without a model no filtering happens and the input comes back as it is.
            if (h2d == null)
                return inputPhrases;

            List<BobStringResult> pureClassIdentifiers = new List<BobStringResult>();
            foreach (BobStringResult phrase in inputPhrases.Elements)
            {
                HistoIndex histoIdx = new HistoIndex(0, 0, phrase.Value);
                // The comparison is strict, so a phrase with equal positive and negative counts is
                // dropped.
                if (h2d.getHistoPosCount(histoIdx) > h2d.getHistoNegCount(histoIdx))
                    pureClassIdentifiers.Add(phrase);
            }
            return new BobStringsResult(inputPhrases.Name, pureClassIdentifiers.ToArray());
        }
        #endregion
    }
}

/*
 * Tracks, per layout and optionally under "global", a rolling record of the last 20 outcomes for
 * one recognized field and turns it into a confidence from 0 to 100. Learn compares the field's
 * recognized and validated normalized values and appends '+' or '-' to each record. Usage reads
 * the record of the document's template, switching to the global record when the template record
 * holds fewer than 10 decided outcomes. A new record starts as 20 '.' characters, which count as
 * neither outcome.
 */
using System;
using System.Linq;
using ContSelfAdapt;
using FENVABEX;
using DrabeTix.Diagnostics.Tracing;

namespace Bob
{
    public class ZENRATOR_Confidence_Op : ZENRATOR_Instance
    {
        #region private fields
        private readonly bool alsoGlobal;
        #endregion


        #region classes and methods
        public ZENRATOR_Confidence_Op(string name, string source, bool alsoGlobal)
            : base(name)
        {
            this.alsoGlobal = alsoGlobal;
        }

        public void Learn(CompactField[] recData, CompactField[] valData, string layout)
        {
            bool doAlsoGlobal = alsoGlobal;
            // Single throws unless exactly one field in each array carries this instance's name.
            CompactField recField = recData.Where(f => f.Name == InstanceName).Single();
            CompactField valField = valData.Where(f => f.Name == InstanceName).Single();

            bool? resultIsCorrect = null;
            // An empty recognized raw value leaves the outcome null, so nothing is recorded for a
            // field the recognizer left blank.
            if (recField.RawValue.Length > 0)
                resultIsCorrect = recField.NormedValue == valField.NormedValue;

            // write results back to model store and save
            if (resultIsCorrect.HasValue)
            {
                UpdateConfidence(resultIsCorrect, layout);
                // With the global flag set, the same outcome also goes into the shared "global"
                // record.
                if (doAlsoGlobal)
                    UpdateConfidence(resultIsCorrect, "global");
            }
        }

        private void UpdateConfidence(bool? resultIsCorrect, string layout)
        {
            if (!string.IsNullOrEmpty(layout))
            {
                string currentDocLearningResults = GetCharModel(layout);
                if (String.IsNullOrEmpty(currentDocLearningResults))
                    currentDocLearningResults = "....................";

                // Dropping the first character and appending one keeps the record at exactly 20
                // characters, the length DetermineConfidence insists on; e.g. twenty dots become
                // nineteen dots followed by "+" after one correct result.
                currentDocLearningResults = currentDocLearningResults.Substring(1);
                currentDocLearningResults += ((bool)resultIsCorrect) ? "+" : "-";
                SetCharModel(currentDocLearningResults, layout);
            }
        }

        private static bool? ResultIsCorrect(string recData, string valData, string functionName, string rawSuffix)
        {
            string[] recDataParts = GetFields(recData, functionName, rawSuffix);
            if (recDataParts.Length == 1)
            {
                string rec = recDataParts[0].Split('\t')[2];
                if (rec.Length == 0)
                    return null;
                string[] valDataParts = GetFields(valData, functionName, "@__RawValue");
                if (valDataParts.Length == 1)
                {
                    string val = valDataParts[0].Split('\t')[2];
                    return rec == val;
                }
            }
            return null;
        }

        private static string[] GetFields(string doc, string functionName, string rawSuffix)
        {
            return doc.Split('\n').Where(e => e.Split('\t').Length > 2 && e.Split('\t')[0] == "Annotation" && (e.Split('\t')[1] == functionName + rawSuffix || (e.Split('\t')[1].StartsWith(functionName + "_") && e.Split('\t')[1].EndsWith(rawSuffix)))).ToArray();
        }

        public BobResult Usage(BobRuntimeDocument bobRuntimeDocument)
        {
            // numNeutral is nonzero only while the template record has fewer than 10 '+' or '-'
            // entries, and only then does the global record's result replace the template's.
            int confidence = DetermineConfidence(bobRuntimeDocument.Template, out int numNeutral);
            if (alsoGlobal && numNeutral > 0)
                confidence = DetermineConfidence("global", out numNeutral);
            return new BobResult(InstanceName) { Confidence = confidence };
        }

        /// <summary>
        /// A missing record counts as 10 neutral outcomes and gives 50.
        /// </summary>
        private int DetermineConfidence(string relation, out int numNeutral)
        {
            // read model, determine number of pos and neg values, return percentage
            string documentLearningResults = GetCharModel(relation);
            // we expect: 20 chars, at most 10 of these chars should be '+'
            int numPos = 0;
            int numNeg = 0;
            if (documentLearningResults != null)
            {
                if (documentLearningResults.Length != 20)
                    throw new ArgumentOutOfRangeException("Unexpected confidence model: " + documentLearningResults);
                foreach (char c in documentLearningResults)
                {
                    switch (c)
                    {
                        case '+':
                            numPos++;
                            break;
                        case '-':
                            numNeg++;
                            break;
                    }
                }
            }
            // Neutral slots top the decided outcomes up to at least 10 and count as half correct,
            // pulling sparse records toward 50: 4 '+' and 2 '-' give 4 neutral and (4+2)/10 = 60,
            // while 12 '+' and 3 '-' give 0 neutral and 12/15 = 80. The divisor is therefore never
            // below 10.
            numNeutral = Math.Max(0, 10 - numPos - numNeg);

            double confidence = (numPos + numNeutral * 0.5) / (numPos + numNeutral + numNeg);
            return (int)Math.Round(100d * confidence);
        }
        #endregion
    }
}

/*
 * Learns string replacements that turn recognized raw values into their validated forms, and
 * applies them to normalize new values. Learn loads the "global" character model once, feeds each
 * usable recognized/validated pair into it, and saves it only if its serialized form changed;
 * Usage reloads the same model on every call.
 */
using System;
using System.Reflection;

using ContSelfAdapt;

using ZENRATOR.IntelligentNormalization;

using DrabeTix.Diagnostics.Tracing;

namespace Bob
{
    public class ZENRATOR_Normalization_Op : ZENRATOR_Instance
    {
        /// <summary>
        /// The instance name gets a "norm_" prefix while the column keeps the plain name: "date"
        /// gives instance "norm_date", column "date".
        /// </summary>
        public ZENRATOR_Normalization_Op(string name)
            : base("norm_" + name)
        {
            this.ColName = name;
        }

        public ZENRATOR_Normalization_Op(string tableName, string colName, string instanceName)
            : base(tableName, instanceName)
        {
            this.ColName = colName;
        }

        /// <summary>
        /// ColIndex is ignored; instance "i", column "c" and table "t" give "i.c.t".
        /// </summary>
        public override string GetInstRef(int ColIndex = -1)
        {
            return InstanceName + "." + ColName + "." + TableName;
        }

        private string ColName
        {
            get;
            set;
        }

        private ITrace trace = TraceManager.GetTracer(MethodBase.GetCurrentMethod().DeclaringType);

        //interfacing methods as described in the chart "ContSelfAdapt_Interaction"

        public void Learn(BobResult[] recData, BobResult[] valData)
        {
            // Pairs are matched by index, so arrays of different lengths are skipped and nothing
            // is learned.
            if (recData.Length == valData.Length)
            {
                StringReplacement sr = null;
                string model = string.Empty;
                for (int i = 0; i < recData.Length; i++)
                {
                    sr = this.LearnOneReplacement(sr, ref model, recData[i], valData[i]);
                }

                // sr stays null when no pair had both values non-empty; then nothing is loaded or
                // saved.
                if (sr != null)
                {
                    string serialized = sr.Serialize();
                    // model holds the text loaded before learning, so an unchanged replacement set
                    // is not written back.
                    if (serialized != model)
                    {
                        SetCharModel(serialized, "global");
                    }
                }
            }
        }

        private StringReplacement LearnOneReplacement(StringReplacement sr, ref string model, BobResult recField, BobResult valField)
        {
            string recRs = recField.RawResult;
            string valRs = valField.ToString();
            // Pairs with an empty recognized or validated value are skipped without loading the
            // model.
            if (recRs.Length > 0 && valRs.Length > 0)
            {
                // The model is loaded on the first usable pair only and reused for later pairs
                // through the returned sr.
                if (sr == null)
                {
                    string modelfromDB = GetCharModel("global");
                    if (!string.IsNullOrEmpty(modelfromDB))
                    {
                        model = modelfromDB;
                    }
                    sr = StringReplacement.Deserialize(model);
                }

                sr.Learn(recRs, valRs);
            }

            return sr;
        }

        public BobStringResult Usage(string rawValue)
        {
            trace.WriteFine("Calling ZENRATOR_Normalization_Op:Usage");
            string value = StringReplacement.Deserialize(GetCharModel("global")).Normalize(rawValue);
            var result = new BobStringResult(InstanceName);
            result.Value = value;
            return result;
        }

    }
}

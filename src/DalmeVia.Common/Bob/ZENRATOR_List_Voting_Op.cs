/*
 * Tracks, per layout and globally, how often the single-value and the list-value extraction
 * matched the validated values, and turns that record into a hit rate. The record is a rolling
 * string of at most 100 marker characters. Learn appends one character per compared element: 'S'
 * or 's' for a single-result hit or miss, 'L' or 'l' for the list result. QualitySingle and
 * QualityList read the layout's string, fall back to the global one, and count only their own pair
 * of characters.
 */
using System;
using System.Linq;
using ContSelfAdapt;

namespace Bob
{
    public class ZENRATOR_List_Voting_Op : ZENRATOR_Instance
    {
        // **** This constant value is used for more than reason! *****
        // DO NOT CHANGE!
        readonly string namePrefix = "listvoting_";

        public ZENRATOR_List_Voting_Op(string name)
            : base(name)
        {
        }

        public override string GetInstRef(int ColIndex = -1)
        {
            // e.g. InstanceName "Amt" and TableName "T" give "listvoting_Amt.Amt.T".
            return namePrefix + InstanceName + "." + InstanceName + "." + TableName;
        }

        /// <summary>
        /// To be used when learning
        /// </summary>
        public void Learn(BobStringsResult listResult, BobStringsResult singleResult, BobStringsResult valResult, string layout)
        {
            // Without a layout nothing is recorded, not even in the global model.
            if (string.IsNullOrEmpty(layout))
            {
                return;
            }

            string newModelSection = string.Empty;

            // Single markers come first and list markers after, in one section appended to both
            // the layout and the global model.
            newModelSection = EvaluateSubResult(singleResult, valResult, newModelSection, 'S', 's');
            newModelSection = EvaluateSubResult(listResult, valResult, newModelSection, 'L', 'l');

            Learn(layout, newModelSection);
            Learn("global", newModelSection);
        }

        /// <summary>
        /// Compares the elements as strings, index by index, up to the longer list, and a missing
        /// element on either side counts as a miss. E.g. result A,B,C against validated A,X gives
        /// "Sss". Both lists empty give one hit. An empty result, or one whose first element is
        /// empty, adds nothing.
        /// </summary>
        private static string EvaluateSubResult(BobStringsResult subResult, BobStringsResult valResult, string newModelSection, char good, char bad)
        {
            // Null results are treated as empty lists.
            if (subResult == null)
            {
                subResult = new BobStringsResult("dummy");
            }

            if (valResult == null)
            {
                valResult = new BobStringsResult("dummy");
            }

            if (subResult.Elements.Length == 0 && valResult.Elements.Length == 0)
            {
                newModelSection += good;
            }
            else if (subResult.Elements.Any() &&
                subResult.Elements[0].ToString().Length > 0)
            {
                int minLength = Math.Min(subResult.Elements.Length, valResult.Elements.Length);
                int maxLength = Math.Max(subResult.Elements.Length, valResult.Elements.Length);

                for (int i = 0; i < maxLength; i++)
                {
                    if (i < minLength &&
                        subResult.Elements[i].ToString() == valResult.Elements[i].ToString())
                    {
                        newModelSection += good;
                    }
                    else
                    {
                        newModelSection += bad;
                    }
                }
            }

            return newModelSection;
        }

        private void Learn(string layout, string newModelSection)
        {
            string oldModelSection = GetCharModel(layout);
            string totalModelSection = string.Empty;

            if (!string.IsNullOrEmpty(oldModelSection))
            {
                totalModelSection = oldModelSection;
            }

            totalModelSection = UpdateModel(totalModelSection, newModelSection);

            this.SetCharModel(totalModelSection, layout);
        }

        private string UpdateModel(string model, string newModelSection)
        {
            model += newModelSection;

            // Only the newest 100 markers are kept, e.g. 95 old plus 10 new markers keep the last
            // 100 and drop the 5 oldest.
            if (model.Length > 100)
            {
                model = model.Substring(model.Length - 100);
            }

            return model;
        }

        public decimal QualityList(BobRuntimeDocument bobRuntimeDocument)
        {
            return Quality(bobRuntimeDocument, 'L', 'l');
        }

        public decimal QualitySingle(BobRuntimeDocument bobRuntimeDocument)
        {
            return Quality(bobRuntimeDocument, 'S', 's');
        }

        private decimal Quality(BobRuntimeDocument bobRuntimeDocument, char good, char bad)
        {
            string modelCache = GetCharModel(bobRuntimeDocument.Template);
            if (string.IsNullOrEmpty(modelCache))
            {
                modelCache = GetCharModel("global");
            }

            if (!string.IsNullOrEmpty(modelCache))
            {
                int goodCount = modelCache.Count(x => x == good);
                int badCount = modelCache.Count(x => x == bad);

                int totalCount = goodCount + badCount;
                if (totalCount > 0)
                {
                    // e.g. the model "SSsLl" gives QualitySingle 2/3 and QualityList 1/2. With no
                    // model or no matching markers, the neutral 0.5 is returned.
                    return (decimal)goodCount / totalCount;
                }
            }

            return 0.5m;
        }
    }
}

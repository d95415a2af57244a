using System;
using System.Reflection;
using System.Collections.Generic;
using System.Linq;
using ContSelfAdapt;
using DrabeTix.Diagnostics.Tracing;
using System.Runtime.Serialization.Formatters.Binary;

namespace Bob
{
    public class ZENRATOR_DualDependentPartner_Op : ZENRATOR_Partner_Op
    {
        private readonly ITrace trace = TraceManager.GetTracer(MethodBase.GetCurrentMethod().DeclaringType);

        public ZENRATOR_DualDependentPartner_Op(string name)
            : base(name)
        {
            filterContainer = new FilterContainer();
            filterContainer.PageFilter = ZENRATOR_FunctionsPartnerPageFilter;
        }

        #region analyse

        public override void AnalyseAlgorithm(string PartnerFromValidation, string PartnerFromExtraction, ref string SubPartnerModel, List<CompactField> AllFieldsRecIn)
        {
            // Words whose R holds a '|' are tied to a category; the part before the '|' names that
            // category.
            List<Wrd> WordList = Wrd.ParseWordList(SubPartnerModel);
            List<Wrd> FixWords = new List<Wrd>();//with real R without '|', i.e. normal words
            List<Wrd> LinkedWordsDesired = new List<Wrd>();//with l chars R attribute plus the given FixCat
            List<Wrd> LinkedWordsOther = new List<Wrd>();//with l chars R attribute without the given FixCat

            string FixCat;
            // A '|' in the validated partner means a category was chosen; only the first part is
            // used and the rest is ignored.
            if (PartnerFromValidation.Contains('|'))// i.e. there is a category chosen in the partnerfield validation
            {
                FixCat = PartnerFromValidation.Split('|')[0];//the other category (the False at classification) is ignored
                FixWords = WordList.Where(w => !w.R.Contains('|')).ToList();
                LinkedWordsDesired = WordList.Where(w => w.R.Contains('|') && w.R.StartsWith(FixCat)).ToList();
                LinkedWordsOther = WordList.Where(w => w.R.Contains('|') && !w.R.StartsWith(FixCat)).ToList();

                //validation stuff
                AnalyseSubModelData(FixCat, PartnerFromExtraction, AllFieldsRecIn, FixWords);
                //this word doesnt cause confidence increase directly, increases are somehow @ one subcontract data part is right ->linked words are desired
                AnalyseSubModelData(PartnerFromValidation, PartnerFromExtraction, AllFieldsRecIn, LinkedWordsDesired);
            }
            else
            {
                // Without a chosen category every word is learned against the validated partner as
                // is.
                LinkedWordsDesired = WordList;
                //validation stuff
                AnalyseSubModelData(PartnerFromValidation, PartnerFromExtraction, AllFieldsRecIn, LinkedWordsDesired);
            }

            // Words of other categories are written back unchanged, so learning one category never
            // drops another's words.
            List<Wrd> newWordList = FixWords;
            newWordList.AddRange(LinkedWordsDesired);
            newWordList.AddRange(LinkedWordsOther);

            SubPartnerModel = SerializeWordList(newWordList);
        }

        #endregion

        #region usage

        public override string UsageAlgorithm(string SubPartnerModel, List<CompactField> AllFieldsRec)
        {
            string Result = null;
            List<Wrd> WordList = Wrd.ParseWordList(SubPartnerModel);
            // A '|' in any word shows a category was learned, so extraction runs in two steps:
            // category first, then its linked words.
            if (WordList.Any(w => w.R.Contains('|')))// => There are words with '|' and thus there has been a choice of the partnerfield before
            {
                List<Wrd> FixWords = WordList.Where(w => !w.R.Contains('|')).ToList();// i.e. the normal words
                if (FixWords.Any())
                {
                    Result = ExtractFromSubModelData(AllFieldsRec, Result, FixWords);
                    if (Result != null && Result != "")
                    {
                        // Only linked words whose R starts with the found category are used for
                        // the second step.
                        List<Wrd> ConnectedWords = WordList.Where(w => w.R.Contains('|') && w.R.StartsWith(Result)).ToList();
                        // Reset to empty so a found category with no linked words yields an empty
                        // result rather than the category.
                        Result = "";
                        if (ConnectedWords.Any())
                        {
                            Result = ExtractFromSubModelData(AllFieldsRec, Result, ConnectedWords);
                        }
                    }
                }
            }
            else
            {
                Result = ExtractFromSubModelData(AllFieldsRec, Result, WordList);
            }

            return Result;
        }

        #endregion
    }
}

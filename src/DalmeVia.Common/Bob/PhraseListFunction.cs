using System;
using DrabeTix.Diagnostics.Tracing;
using ProjectBaseIEE;
using DalmeVia.Common;
using System.Xml;
using ContSelfAdapt;
using System.Linq;


namespace Bob
{
    /// <summary>
    /// Implements the custom function.
    /// This function converts the read result to a BobStringResult.
    /// </summary>
    [Serializable]
    public class PhraseListFunction : BobFunction
    {
        private static readonly ITrace trace = TraceManager.GetTracer(typeof(PhraseListFunction));

        private ZENRATOR_PhraseList_Op operatorHandle;

        /// <summary>
        /// Constructs an instance of PhraseListFunction.
        /// </summary>
	    public PhraseListFunction() {
        }

        /// <summary>
        /// Constructs an instance of PhraseListFunction.
        /// </summary>
        /// <param name="name">Name of the PhraseListFunction.</param>
        public PhraseListFunction(string name)
            : this(name, new PhraseListParams())
        {

        }
        /// <summary>
        /// Constructs an instance of PhraseListFunction.
        /// </summary>
        /// <param name="name">Name of the PhraseListFunction.</param>
        /// <param name="parameters">PhraseListParams parameters.</param>
        public PhraseListFunction(string name, PhraseListParams parameters)
            : base(name, parameters) {
            // Only this constructor creates the operator; after the parameterless constructor,
            // operatorHandle stays null until something else sets it.
            Init();
        }

        private void Init()
        {
            operatorHandle = new ZENRATOR_PhraseList_Op(Name);
            RegisterZENRATORInstance(operatorHandle);
        }

        protected override void DefineTypes() {
            Parameters = typeof(PhraseListParams);
            ResultType = typeof(BobStringsResult);
        }

        protected override void DefineUI()
        {
            DisplayName = "PhraseList";
        }

        /// <summary>
        /// Registers all the required engines which will be used for this custom function.
        /// </summary>
        /// <param name="applicationData">Application context.</param>
        public override void RegisterEngines(ApplicationData applicationData) {
            
            // The ZENRATOR engine must be created before the base registration; the phrase operator
            // registered in Init runs on it.
            applicationData.CreateZENRATOREngine();
            base.RegisterEngines(applicationData);

        }

        public override void SetProfileModel(XmlNode node)
        {
            string model = node.InnerText;
            // The model is the phrase list as a single string, split on ';' in WorkDocument.
            this.operatorHandle.SetModel(model);
        }

        /// <summary>
        /// Implementation of the actual function.
        /// </summary>
        /// <param name="applicationData">Application context.</param>
        /// <param name="usedPages">Indexes of the used pages.</param>
        /// <param name="cultures">Cultures</param>
        /// <param name="parentname">parent</param>
        /// <returns>Result.</returns>
        public override BobResult WorkDocument(ApplicationData applicationData, UsedPages usedPages, string[] cultures, string parentname)
        {
            // Empty entries (e.g. from "a;;b" or a trailing ';') match any page, since
            // Contains("") is always true.
            string[] phraseList = this.operatorHandle.GetModel().Split(';');
            PhraseListParams par = (PhraseListParams)BobFunctionParams;
         
            var matchedValues = new System.Collections.Generic.List<BobStringResult>();

            foreach (int pageSeqNumber in this.runtimeDocument.GetUsedPageNumbers(usedPages))
            {
         
                // The fulltext is read from the page being tested, and each match gets that page number.
                string wordsOnPage = applicationData.GetFulltextEngine().WorkPage(pageSeqNumber).DseFulltext.SelectSingleNode("//drabetix/result/belravel/ocr/value")?.InnerText ?? "";
                foreach (var phrase in phraseList)
                {
                    // The match is an ordinal, case-sensitive substring test. A phrase found on
                    // several pages gives one result per page.
                    if (wordsOnPage.Contains(phrase))
                    {
                        matchedValues.Add(new BobStringResult(this.Name, phrase) { PageNumber = pageSeqNumber });
                    }
                }
            }

            return new BobStringsResult(Name, matchedValues.ToArray());
        }

 
    }
}

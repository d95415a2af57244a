/*
 * Collects the OCR text of a document's used pages and summarises it once for each configured
 * knowledge base, returning a table with one row per base. Configure builds the knowledge-base
 * list from the scenario's custom operators, InitApplication creates the summary engine, and
 * WorkDocument uses both, so it must run after InitApplication and gives an empty table if
 * Configure added nothing. SummaryKBConfig carries each base's settings and maps profile type
 * names to knowledge-base ids and then to the engine's parameter names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using CaptureEngines.MLBase.IO;
using CaptureEngines.MagellanEngine;
using ZENRATOR.Table;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Extraction;
using IXRARIX.Base;
using DalmeVia.Common;

namespace Bob
{
    /// <summary>
    /// Summarises a document's OCR text once per configured knowledge base and returns one table
    /// row per base.
    /// </summary>
    [System.Serializable]
    public class SummaryFunction : BobFunction
    {
        private static readonly ITrace trace = TraceManager.GetTracer(typeof(SummaryFunction));

        private MagellanEngine engine;

        /// <summary>
        /// Filled only by Configure; with no entries WorkDocument returns an empty table.
        /// </summary>
        List<SummaryKBConfig> knowledgeBases = new List<SummaryKBConfig>();

        public SummaryFunction()
        {
        }

        public SummaryFunction(string name) : this(name, new SummaryParams())
        {
        }

        public SummaryFunction(string name, SummaryParams parameters) : base(name, parameters)
        {
        }

        public SummaryFunction(NormFieldManager nfm, DataSourceField dataSourceField, AutomationProperties ap,
            CommonProperties cp, PresentationProperties pp) :
            base(nfm, dataSourceField, ap, cp, pp)
        {
            // The base constructor may leave parameters of another type; replacing them with
            // default SummaryParams keeps the cast in WorkDocument from failing.
            if (!(this.BobFunctionParams is SummaryParams))
            {
                this.BobFunctionParams = new SummaryParams();
            }
        }

        protected override void DefineTypes()
        {
            this.Parameters = typeof(SummaryParams);
            this.ResultType = typeof(BobTableResult);
        }
        
        protected override void DefineUI()
        {
            this.DisplayName = "Content Summary";
        }
        
        public override void InitApplication(string engineBaseDir)
        {
            // The engine is created only once, so repeated InitApplication calls keep the existing
            // instance.
            if (engine == null)
            {
                engine = new MagellanEngine();
            }

            base.InitApplication(engineBaseDir);
        }

        public override void Configure(NormFieldManager nfm, IXRARIX.Base.scenario_operator parameters)
        {
            // Each call appends to the list without clearing it, so configuring twice duplicates
            // every base.
            if (parameters.custom_operator_set != null)
            {
                foreach (var customOperator in parameters.custom_operator_set)
                {
                    // CustomName becomes the bare operator name, which names the table cells. An
                    // unknown operator type throws from TranslateFromProfile, and any bases added
                    // earlier in the loop stay in the list.
                    SummaryKBConfig summaryKBConfig = new SummaryKBConfig("Custom_", customOperator.operator_name)
                    {
                        Id = SummaryKBConfig.TranslateFromProfile(customOperator.operator_type)
                    };
                    // When parameters exist, the sentence count is read first and the percentage
                    // only when a second parameter is present.
                    if (customOperator.operator_parameter_set != null
                        && customOperator.operator_parameter_set.Length > 0)
                    {
                        summaryKBConfig.NumberOfSentences =
                            customOperator.operator_parameter_set[0].InnerText;
                        if (customOperator.operator_parameter_set.Length > 1 && customOperator.operator_parameter_set[1] != null)
                        {
                            // With only one parameter, Percentage stays null and is passed to the
                            // engine as null.
                            summaryKBConfig.Percentage = customOperator.operator_parameter_set[1].InnerText;
                        }
                    }

                    this.knowledgeBases.Add(summaryKBConfig);
                }
            }
        }

        public override BobResult WorkDocument(ApplicationData applicationData, 
            ProjectBaseIEE.UsedPages usedPages, string[] cultures, string parentname)
        {
            // The language for the summary request comes from the requested cultures.
            string requestLanguage = LanguageHelper.GetLanguage(cultures);
            SummaryParams parameters = (SummaryParams) this.BobFunctionParams;

            BobTableResult result = new BobTableResult(Name); 
            List<BobTableResult.BobTableRow> table_rows = new List<BobTableResult.BobTableRow>();
            StringBuilder textForSummary = new StringBuilder();
            // Pages are joined with a space so words at page boundaries stay separate.
            foreach (int pageNumber in runtimeDocument.GetUsedPageNumbers(usedPages))
            {
                // A page without an OCR value node appends nothing but still gets its separator,
                // so pages "a", missing and "b" give "a  b ".
                XmlNode node = applicationData.GetFulltextEngine()
                    .WorkPage(pageNumber)
                    .DseFulltext.SelectSingleNode("//drabetix/result/belravel/ocr/value");
                textForSummary.Append(node?.InnerText);
                textForSummary.Append(" ");
            }
            
            foreach (var summaryKBConfig in knowledgeBases)
            {
                // Ids map to engine parameter names, for example etde_inis to "ETDE-INIS".
                String nameOfKnowledgeBase = SummaryKBConfig.TranslateKBToParameter(summaryKBConfig.Id);
                // Every base summarises the same joined text; only the base name, sentence count
                // and percentage differ between calls.
                var summary =  engine.PerformSummary(textForSummary.ToString(), nameOfKnowledgeBase,
                    summaryKBConfig.NumberOfSentences, summaryKBConfig.Percentage, requestLanguage);
                // Each row has a cell for every base but only its own base's cell holds the
                // summary, giving a diagonal table.
                BobStringResult[] rowResults = GenerateRowResultForEachKnowledgeBaseType(summary, summaryKBConfig, knowledgeBases);
                table_rows.Add(new BobTableResult.BobTableRow() { Cells = rowResults});
            }

            // With no knowledge bases this is an empty array.
            result.Items = table_rows.ToArray();

            return result;
        }

        private BobStringResult[] GenerateRowResultForEachKnowledgeBaseType(SummaryResultParser.SummaryResult result,
            SummaryKBConfig summaryKBConfig, List<SummaryKBConfig> knowledgeBaseList)
        {
            List<BobStringResult> rowResults = new List<BobStringResult>();
            foreach (var config in knowledgeBaseList)
            {
                // Reference equality, since Equals is not overridden; duplicate names still get
                // separate cells.
                if (config.Equals(summaryKBConfig))
                {
                    rowResults.Add(new BobStringResult(config.CustomName, result.Summary));
                }
                else
                {
                    // Cells of the other bases carry only the base's name and no summary value.
                    rowResults.Add(new BobStringResult(config.CustomName));
                }
            }

            return rowResults.ToArray();
        }
    }

    /// <summary>
    /// Holds one knowledge base's settings: its id, display name, and the sentence count and
    /// percentage as strings that go unchanged to the engine.
    /// </summary>
    class SummaryKBConfig
    {

        private readonly string name;
        private readonly string customName;

        public SummaryKBConfig()
        {
        }

        /// <summary>
        /// The sentence count and percentage arguments are ignored; set the properties instead.
        /// </summary>
        public SummaryKBConfig(string custom_field_prefix, String v, string numberOfSentences = null,
            string percentage = null)
        {
            // The stored name adds the prefix to the operator name, for example "Custom_" plus
            // "News" gives "Custom_News", while CustomName keeps "News".
            this.name = custom_field_prefix +  v;
            this.customName = v;
        }

        
        public KBId Id { get; set; }

        public string  CustomName
        {
            get
            {
                return customName;
            }
        }
        
        public string Percentage { get; set; }

        public string NumberOfSentences { get; set; }

        

        /// <summary>
        /// Matches the profile's operator type names exactly and case-sensitively; any other value
        /// throws an ArgumentException without a message.
        /// </summary>
        public static KBId TranslateFromProfile(string id)
        {
            switch (id)
            {
                case "internationalpresstelecommunicationscouncil":
                    return KBId.iptc;
                case "industryclassificationbenchmark":
                    return KBId.icb;
                case "libraryofcongressthesaurusforgraphicmaterial":
                    return KBId.lctgm;
                case "energytechnologydataexchangeandinternationalnuclearinformationsystem":
                    return KBId.etde_inis;
                // The key "ggapci" is matched as written and maps to gaap_ci.
                case "ggapci":
                    return KBId.gaap_ci;
                default:
                    throw new ArgumentException();
            }
        }
        
        /// <summary>
        /// Gives the name the summary engine expects for each of the five ids; any other id throws
        /// an ArgumentException.
        /// </summary>
        public static string TranslateKBToParameter(KBId id)
        {
            switch (id)
            {
                case KBId.iptc:
                    return "IPTC";
                case KBId.icb:
                    return "ICB";
                case KBId.lctgm:
                    return "LCTGM";
                case KBId.etde_inis:
                    return "ETDE-INIS";
                case KBId.gaap_ci:
                    return "GAAP-CI";
                default:
                    throw new ArgumentException();
            }
        }
    }
}

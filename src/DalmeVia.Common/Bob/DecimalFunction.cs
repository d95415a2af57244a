/*
 * Extracts decimal amounts by running the base plain-field extraction and rewriting the found text
 * with a decimal normalizer learned from the document. Construction installs two rule sets into
 * the NormFieldManager: a validation chain and a display format. WorkDocument trains the
 * normalizer once per runtime document from the cultures' separators and the pages' full texts.
 * NormalizeResult then feeds each value through that normalizer before the base normalization, and
 * the string result is wrapped as a decimal result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ContSelfAdapt;
using ProjectBaseIEE;
using System.Xml;
using System.Globalization;
using DalmeVia.Common;
using ZENRATOR;
using DrabeTix.Data.Xml;
using DrabeTix.Diagnostics.Tracing;

namespace Bob
{
    [Serializable]
    public class DecimalFunction : UserPlainFieldFunction
    {
        /// <summary>
        /// List of default example formats for decimal numbers
        /// </summary>
		public override string[] DefaultExamples
		{
			get
			{
				return defaultExamples;
			}
		}

        /// <summary>
        /// Array of default example formats for decimal numbers
        /// </summary>
		private readonly string[] defaultExamples = new string[] { 
           "0,00",
           "9,99", 
           "100,00", 
           "999999,99", 
           "1.000,00", 
           "9.999,99", 
           "100.000,00", 
           "999.999,99", 
           "0.00", 
           "9.99", 
           "100.00", 
           "999999.99", 
           "1,000.00", 
           "9,999.99", 
           "100,000.00", 
           "999,999.99"
           };

        /// <summary>
        /// standard constructor for the serializer
        /// </summary>
        public DecimalFunction():base()
        {
            // This serializer constructor does not call Init, so no parameters are defaulted and
            // no norm rules are installed.
            this.ResultType = typeof(BobDecimalResult);
        }

        /// <summary>
        /// constructor used to create a new instance of a DecimalFunction with default DecimalParams
        /// Parameters are persisted in nfm
        /// </summary>
        /// <param name="nfm">manager of persistent data fields</param>
        /// <param name="name">the instance name</param>
        public DecimalFunction(NormFieldManager nfm, string name)
            : this(nfm, name, new DecimalParams())
        {
        }

        /// <summary>
        /// constructor used to create a new instance of a DecimalFunction
        /// Parameters are persisted in nfm
        /// </summary>
        /// <param name="nfm">manager of persistent data fields</param>
        /// <param name="name">the instance name</param>
        /// <param name="parameters">the decimal parameters</param>
        public DecimalFunction(NormFieldManager nfm, string name, DecimalParams parameters)
            : base(name, parameters)
        {
            // Init runs after the base stored the parameters, so a supplied DecimalParams is kept.
            Init(nfm);
        }

        public DecimalFunction(NormFieldManager nfm, DataSourceField dataSourceField, 
            AutomationProperties ap, CommonProperties cp, PresentationProperties pp) : 
            base(nfm, dataSourceField, ap, cp, pp)
        {
            Init(nfm);
            // Marks the bound data source field as decimal after the rules are installed.
            dataSourceField.DataType = DataType.Decimal;
        }

        protected override void DefineTypes()
        {
            this.Parameters = typeof(DecimalParams);
            this.ResultType = typeof(BobDecimalResult);
        }

        /// <summary>
        /// sets the configuration for UI
        /// </summary>
        protected override void DefineUI()
        {
            this.DisplayName = "Decimal";
        }

        protected virtual void Init(NormFieldManager nfm)
        {
            // Anything other than DecimalParams, including null, is replaced with defaults.
            if (!(BobFunctionParams is DecimalParams))
            {
                BobFunctionParams = new DecimalParams();
            }

            CreateNormRules(nfm);
        }

        public override BobResult ReadCloudResult(SerializationResult result)
        {
            // Logs when the result has an unexpected type; the cast below is still attempted.
            if (!(result is DecimalSerializationResult))
            {
                trace.WriteError(result.BobName + " is no DecimalSerializationResult");
            }

            return new BobDecimalResult((DecimalSerializationResult) result);
        }

        public override BobResult WorkDocument(ApplicationData applicationData,
                                      UsedPages usedPages, string[] cultures, string parentname)
        {
            // NormalizeResult reads runtimeDocument.DecimalNormalizer, so training happens before
            // the base extraction; it is skipped once a normalizer exists.
            TrainDecimalNormalizer(applicationData, this.runtimeDocument, usedPages, cultures);

            // The base result must be a BobStringResult; its Value becomes the decimal result's
            // text.
            BobStringResult defaultValue = (BobStringResult) base.WorkDocument(applicationData, usedPages, cultures, parentname);
            return new BobDecimalResult((BobResult) defaultValue, defaultValue.Value);
        }


        public override BobResult NormalizeResult(BobResult result,
                      BobFieldRuleTransform fieldNormalizer, string partnername,
                      out CultureInfo usedCultureInfo)
        {
            BobStringResult strResult =  (BobStringResult)result;

            // The raw text is captured before Value is rewritten and is set again after the base
            // call, so the returned result keeps the text from before the decimal normalizer ran,
            // whatever the base does with RawResult.
            string rawResult = strResult.RawResult;
            string norm = runtimeDocument.DecimalNormalizer.Work(strResult.Value);
            strResult.Value = norm;

            BobResult normalized = base.NormalizeResult(strResult, fieldNormalizer, partnername, out usedCultureInfo);
            normalized.RawResult = rawResult;
            return normalized;

        }

        public static void TrainDecimalNormalizer(ApplicationData applicationData, BobRuntimeDocument runtimeDoc, 
            UsedPages usedPages, string[] cultures)
        {
            // Training happens once per runtime document; later calls reuse the stored normalizer
            // even when they pass different cultures.
            if (runtimeDoc.DecimalNormalizer == null)
            {
                List<char> decs = new List<char>();
                List<char> groups = new List<char>();

                // Only the first character of each separator is used; for example, cultures de-DE
                // and en-US give decimal candidates ',' and '.' and group candidates '.' and ','.
                foreach (string culture in cultures)
                {
                    // An unknown culture name makes the CultureInfo constructor throw.
                    CultureInfo ci = new CultureInfo(culture);
                    if (ci.NumberFormat.NumberDecimalSeparator.Length > 0)
                    {
                        decs.Add(ci.NumberFormat.NumberDecimalSeparator[0]);
                    }
                    if (ci.NumberFormat.NumberGroupSeparator.Length > 0)
                    {
                        groups.Add(ci.NumberFormat.NumberGroupSeparator[0]);
                    }
                }

                // The page sequence is lazy, so full texts are fetched only as the normalizer
                // enumerates them.
                IEnumerable<XmlDocument> fit = FulltextIterator(applicationData, runtimeDoc.GetUsedPageNumbers(usedPages));
                // Distinct drops repeats, so en-US and en-GB together contribute '.' only once.
                runtimeDoc.DecimalNormalizer = new ZENRATOR.IntelligentNormalization.DecimalNormalizer(fit, decs.Distinct().ToArray(),
                    groups.Distinct().ToArray());
            }
        }

        private static IEnumerable<XmlDocument> FulltextIterator(ApplicationData applicationData, IEnumerable<int> usedPages)
        {
            // Each used page's DSE full text comes from the fulltext engine, one page per
            // iteration.
            foreach (int pID in usedPages)
            {
                XmlDocument doc = applicationData.GetFulltextEngine().WorkPage(pID).DseFulltext;
                yield return doc;
            }
        }

        private void CreateNormRules(NormFieldManager nfm)
        {
            NormField[] normFields = CreateDecimalNormfields(nfm);
            // The decimal rule components are installed under this instance's name.
            base.InstallRuleComponents(nfm, normFields, base.Name);
        }

        /// <summary>
        /// Returns the validation chain first and the display chain second.
        /// </summary>
        public static NormField[] CreateDecimalNormfields(NormFieldManager nfm)
        {
            NormField MI_Decimal = CreateNormfield_MI_Decimal(nfm);
            NormField DI_Decimal = CreateNormfield_DI_Decimal();

            return new NormField[] 
            { 
                MI_Decimal, DI_Decimal,
            };  
        }

        private static NormField CreateNormfield_MI_Decimal(NormFieldManager nfm)
        {
            // Validation chain: a TransChars step with from '% ' and an empty to, then a
            // dbTransform against the currencies table, then decimal formatting with F4, which
            // gives four fractional digits.
            NormField normField = new NormField { StepName = "Validation", Description = "MI_Decimal_Bob" };
            Dictionary<string, string> paramDic = new Dictionary<string, string> { { "from", "% " }, { "to", "" } };
            NormStep normStep = new NormStep("TransChars", paramDic);
            normField.NormSteps.Add(normStep);
            string curr = "currencies";
            // Loads the currencies table from configuration only when a manager is given and lacks
            // it, so repeated calls share one entry.
            if (nfm != null && !nfm.TranslationTables.ContainsKey(curr))
            {
                XmlDocument currencies = OutputField.GetTranslationTableFromConfigurationXml(curr);
                nfm.TranslationTables.Add(curr, currencies);
            }
            paramDic = new Dictionary<string, string> { { "ref", curr }, { "substring", "true" }, { "checkonly", "false" }, { "exclude", "true" }, { "repsub", "false" }, { "nocheck", "false" } };
            normStep = new NormStep("dbTransform", paramDic);
            normField.NormSteps.Add(normStep);
            
            paramDic = new Dictionary<string, string> { { "type", "Decimal" }, { "format", "F4" }, { "formatCult", "IVL" } };
            normStep = new NormStep("NormFormat", paramDic);
            normField.NormSteps.Add(normStep);
            return normField;
        }

        private static NormField CreateNormfield_DI_Decimal()
        {
            NormField normField = new NormField() { StepName = "Display", Description = "DI_Decimal_Bob" };

            // Display chain: the custom format '#,##0.#######' shows group separators, at least
            // one integer digit and at most seven fractional digits, omitting trailing zeros.
            Dictionary<string, string> paramDic = new Dictionary<string, string> { { "type", "Decimal" }, 
                { "format", "#,##0.#######" }, { "parseCultList", "IVL" } };
            NormStep normStep = new NormStep("NormFormat", paramDic);
            normField.NormSteps.Add(normStep);
            return normField;
        }
    }
}

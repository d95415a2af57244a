/*
 * Learns and applies two per-field models for choosing one value from a list of candidate phrases
 * on an OCR page. The first is a word histogram that scores candidates by their page surroundings.
 * The second, optional, is a syntax model of the value's character pattern, kept per value line.
 * Learn takes a validated value, the candidate fields that Usage recorded earlier and the page's
 * OCR export, updates the syntax models and then the histogram, and stores them under either a
 * global key or the layout key. Usage loads the same models, gathers candidates per page, scores
 * them with the histogram and returns the first clear winner. The first temp field Usage writes
 * carries the parameter string that Learn parses, so both must keep that order.
 */
using ContSelfAdapt;
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Reflection;
using System.Linq;
using FENVABEX;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Data.Xml;
using System.Runtime.InteropServices;
using DalmeVia.Common;

namespace Bob
{
    /// <summary>
    /// Handling ZENRATOR of FKS (Fehlerkorrektur-System = error correction system)
    /// designed for the LUPL-Feature (LUPL stands for learned segmentation and filtering of candidate lists)
    /// </summary>
    public class ZENRATOR_LUPL_Op : ZENRATOR_Instance
    {
        /// <summary>
        /// Scores candidates against the word histogram in Usage; built once per instance from the
        /// constructor's heightFac and this instance's tracer.
        /// </summary>
        private LUPLUsage LUPL_Usage;

        /// <summary>
        /// In Usage the candidate sources are tried in this order: alternatives of this DSE field,
        /// else matches of CandidateRegExp, else the learned syntax. Only the first one that is set
        /// is used, even if it finds nothing.
        /// </summary>
        public string DSECandidateField;
        public string CandidateRegExp;
        /// <summary>
        /// Read by Usage and getSyntax; Learn instead takes its own flags from the parameter field
        /// parsed by parseParams.
        /// </summary>
        public bool TemplateSpecific;
        public bool SyntaxLearning;
        /// <summary>
        /// Written by Usage as the value of the first temp field, from which Learn later reads the
        /// flags, e.g. "templateSpecific=true;syntaxLearning=true".
        /// </summary>
        public string AnalyzeParamString;

        // **** This constant value is used for more than reason! *****
        // DO NOT CHANGE!
        private readonly string suffix;

        /// <summary>
        /// Tracer for the declaring type, also handed to LUPLUsage, LUPLAnalyze and the syntax
        /// routines.
        /// </summary>
        private ITrace trace = TraceManager.GetTracer(MethodBase.GetCurrentMethod().DeclaringType);


        // Workaround, as limits for LSPFL are not applicable to LSPL, memory size limits are application dependant, explicit setting is possible
        public int LUPLHistoMemSize = 260000; // muss deutlich genug unter 262.144 (Begrenzung per SQL-Server) bleiben
        /// <summary>
        /// Upper bound for the serialized syntax length in characters; getSyntax and
        /// serializeUpdatedSyntax reduce instances when it is exceeded.
        /// </summary>
        public int LUPLSyntaxMemSize = 300000; // muss deutlich genug unter 1.048.576 (Begrenzung per SQL-Server) bleiben
        /// <summary>
        /// Instance count above which learnString cuts the syntax down to half this number, e.g.
        /// 2000 to 1000.
        /// </summary>
        public int LUPLSyntaxExamples = 2000;

        // muss deutlich genug unter 262.144 (Begrenzung per SQL-Server) bleiben
        public int LSPLHistoMemSize = 13000;
        /// <summary>
        /// Smaller counterparts used when Learn runs template-specific (LSPL), where one model is
        /// kept per layout.
        /// </summary>
        public int LSPLSyntaxMemSize = 30000;
        public int LSPLSyntaxExamples = 200;

        /// <summary>
        /// Extra examples merged into each loaded syntax when TemplateSpecific is set; an empty
        /// array disables this.
        /// </summary>
        public string[] DefaultExamples = new string[0];

        /// <summary>
        /// Model key for the global histogram and syntax; template-specific models use the layout
        /// GUID as key instead.
        /// </summary>
        private static readonly string globalLUPL = "global_LUPL";

        // These constants appear at various places and should not be changed
        public static readonly string LUSLPrefix = "Syntax_";
        /// <summary>
        /// Parameter names recognised by parseParams; the names are matched case-sensitively, while
        /// their values are compared to "true" case-insensitively.
        /// </summary>
        public static string pNameTemplateSpecific = "templateSpecific";
        public static string pNameSyntaxLearning = "syntaxLearning";

        /// <summary>
        /// Caps both the value lines learned per validated value and the follow-up lines Usage
        /// appends below a winning candidate.
        /// </summary>
        private static readonly int maxNofValueLines = 10;

        /// <summary>
        /// LUPL-ZENRATOR-Operator constructor
        /// </summary>
        /// <param name="name">Instance name</param>
        public ZENRATOR_LUPL_Op(string name, string suffix, decimal heightFac)
            : base(name)
        {
            // heightFac is only handed on to LUPLUsage and not used elsewhere here.
            LUPL_Usage = new LUPLUsage(heightFac, trace);
            // suffix separates this instance's temp fields and column reference from the plain
            // instance name; see GetInstRef and the field names built in Learn and Usage.
            this.suffix = suffix;
        }


        /// <summary>
        /// With syntax learning on, each base model name also appears with the Syntax_ prefix, e.g.
        /// base names a and b give a, b, Syntax_a, Syntax_b.
        /// </summary>
        public override string[] GetModelNames()
        {
            IEnumerable<string> modelnames = base.GetModelNames();
            if (SyntaxLearning)
            {
                // Both arguments of Concat are built from the original sequence, so each name is
                // prefixed once, not prefixed again.
                modelnames = modelnames.Concat(modelnames.Select(x => LUSLPrefix + x));
            }

            return modelnames.ToArray<string>();
        }

        /// <summary>
        /// provide column name; set in stonefield of operators to be saved in database
        /// </summary>
        /// <returns>ColumnName</returns>
        public override string GetInstRef(int ColIndex = -1)
        {
            // e.g. InstanceName "Amt", suffix "_lp" and TableName "T" give "Amt_lp.Amt.T";
            // ColIndex is ignored. LearnSyntax prefixes this reference to form its storage key.
            return InstanceName + suffix + "." + InstanceName + "." + TableName;
        }


        /// <summary>
        /// learns a field in the database with regards to the layout of the current doc
        /// </summary>
        /// <param name="recData">Field data from database</param>
        /// <param name="fieldName">Name of field (to learn)</param>
        /// <param name="layout">layout GUID</param>
        public void Learn(CompactField[] recData, CompactField[] tempFields, ZENRATOR_TempReaderExt tempReader, CompactField[] valData, string fieldName, string layout, BobFieldRuleTransform fieldNormalizer)
        {
            // Single requires exactly one validated field with this name and throws otherwise.
            CompactField valResult = valData.Where(f => f.Name == fieldName).Single();
            // An empty rectangle means the validated value has no location on the page, so nothing
            // is learned for it.
            if (valResult.Rect == Rectangle.Empty)
            {
                trace.WriteFine("LUSPL has no validated value for " + fieldName + ", LayoutGuid=" + layout);
                return;
            }

            // The validated value becomes the reference phrase used both for syntax learning and
            // for locating the correct candidate.
            LUPLPhrase valResultPhrase = new LUPLPhrase(valResult.RawValue, valResult.Rect);

            // These defaults describe the global LUPL variant: the global model key, five filter
            // steps and the LUPL size limits. The template-specific branch below overrides them.
            FeedbackOcrPage valPage = null;
            string modelname = globalLUPL;
            int nofFilterSteps = 5;
            int maxHistoMemSize = LUPLHistoMemSize;
            int maxSyntaxMemSize = LUPLSyntaxMemSize;
            int maxSyntaxExamples = LUPLSyntaxExamples;
            string LUSPL = "LUPL";

            // Temp fields with this instance's name are the ones Usage wrote: the first holds the
            // parameter string, the rest are the candidates it found, in page order.
            List<CompactField> subTempFields = tempFields.Where(x => x.Name == InstanceName + suffix).ToList();
            // No parameter field, don't learn LUPL
            if(!subTempFields.Any())
            {
                return;
            }
            CompactField pField = subTempFields.First();
            // parse Parameters
            bool templateSpecific, syntaxLearning;
            // Learning follows the parameter string recorded with the candidates, not the current
            // TemplateSpecific and SyntaxLearning properties.
            parseParams(pField.RawValue, out templateSpecific, out syntaxLearning);
            // Removing the parameter field leaves only candidates in cmpFieldArr.
            subTempFields.Remove(pField);
            CompactField[] cmpFieldArr = subTempFields.ToArray();


            // for LSPL -> mean LUPL-variant limited to template
            if (templateSpecific)
            {
                // LSPL keys all its models by layout GUID, so without a layout there is no key to
                // store them under.
                LUSPL = "LSPL";
                if (string.IsNullOrEmpty(layout))
                {
                    trace.WriteInfo("LSPL does not learn for documents without template");
                    return;
                }

                // One filter step and the smaller LSPL limits apply to each per-layout model.
                modelname = layout;
                nofFilterSteps = 1;
                maxHistoMemSize = LSPLHistoMemSize;
                maxSyntaxMemSize = LSPLSyntaxMemSize;
                maxSyntaxExamples = LSPLSyntaxExamples;
            }

            trace.WriteFine(LUSPL + " starts analyzing field " + fieldName + ", LayoutGuid=" + layout);

            // The export has one tab-separated record per line; both getOcrPage and
            // FeedbackOcrPage read pages from this array.
            string[] ocrElements = tempReader.ExportDataCSV.Split('\n');

            Syntax candidateSyntax = null;
            if (syntaxLearning && valResultPhrase != null && !string.IsNullOrEmpty(valResultPhrase.content))
            {
                // valPage is still null here, so findResultSurroundings scans the export for the
                // result page and passes it back through the ref parameter.
                LUPLPhrase surroundingsPhrase = findResultSurroundings(ocrElements, valResult, ref valPage);
                
                string valueLinePhrase = valResultPhrase.content;
                trace.WriteFine(LUSPL + " learning syntax of '" + valueLinePhrase + "' for field " + fieldName);
                // In case of multiple value lines `valueLinePhrase.Contains(Environment.NewLine) == true`.
                // surroundings needs to be extended by surroundings one line above and below valResult
                // as well as each value line itself.
                // Learnings for lines above and below valResult should differ by a prefix (e.g. "Line1_...")
                // from learnings for the former value lines.
                string[] valueLines = valueLinePhrase.Trim('\n').Split('\n');
                for (int j = 0; j < valueLines.Length && j < maxNofValueLines; j++)
                {
                    // This local shadows the static prefix, so it can be extended per line without
                    // altering the shared constant.
                    string LUSLPrefix = ZENRATOR_LUPL_Op.LUSLPrefix;
                    string surroundings = surroundingsPhrase.content;
                    if (j != 0)
                    {
                        trace.WriteFine(LUSPL + " learning syntax of partial value '" + valueLines[j] + "' for field " + fieldName);
                        LUSLPrefix += j + "_";
                        surroundings = valueLines[j];
                    }

                    // Each line loads, extends, size-limits and stores its model in turn.
                    // Afterwards candidateSyntax holds the last line's model, and below it only
                    // serves as a sign that syntax learning ran.
                    candidateSyntax = getSyntax(modelname, LUSLPrefix, maxSyntaxMemSize);
                    candidateSyntax = learnString(fieldName, candidateSyntax, valueLines[j], surroundings, maxSyntaxExamples, maxSyntaxMemSize, LUSPL);
                    string newValueSyntaxString = serializeUpdatedSyntax(fieldName, candidateSyntax, valueLines[j], maxSyntaxMemSize, LUSPL);
                    LearnSyntax(newValueSyntaxString, modelname, LUSLPrefix);
                }
            }

            // read ValResult-Page
            valPage = getOcrPage(ocrElements, valResult.Page);

            if (valPage != null)
            {
                // The candidates Usage recorded for the result page become the list of wrong
                // alternatives once the correct one is taken out.
                List<LUPLPhrase> candVec = getCandidateList(cmpFieldArr, valResult.Page);
                // try also to find the correct candidate in the original candidate list if in the already filtered list it is not present
                LUPLPhrase correctCandidt = LUPLHelpers.findCorrectCandidate(candVec, valResultPhrase);
                if (correctCandidt != null)
                {
                    // the already found correct candidate should not be analyzed
                    candVec.Remove(correctCandidt);
                }
                else if (candidateSyntax != null)
                {
                    // If the recorded list lacks the correct value, the base syntax model (prefix
                    // Syntax_) is reloaded and run over the whole result page at threshold 0.2 to
                    // look for it there.
                    Syntax LUSLcandidateSyntax = getSyntax(modelname, ZENRATOR_LUPL_Op.LUSLPrefix, maxSyntaxMemSize);

                    // The page XML of the result page is wrapped as an OCR page for this syntax
                    // search.
                    OcrPage valOcrPage = new DrabeTixOcrPage(tempReader.GetPageDataXml(valResult.Page), "valResultPage.tif", Rectangle.Empty, true);
                    List<LUPLPhrase> syntaxCandidates = LUSLcandidateSyntax.UsageOcrPage(valOcrPage, 0.2m, trace, Rectangle.Empty);

                    correctCandidt = LUPLHelpers.findCorrectCandidate(syntaxCandidates, valResultPhrase);
                    if (correctCandidt != null)
                    {
                        // the already found correct candidate should not be analyzed
                        syntaxCandidates.Remove(correctCandidt);

                        // Syntax hits replace the candidate list only when Usage recorded none, so
                        // recorded candidates and syntax hits are never mixed.
                        if (!candVec.Any())
                        {
                            candVec = syntaxCandidates;
                        }
                    }
                }

                // The histogram is trained when there is a correct candidate or at least one wrong
                // one to contrast it with.
                if (candVec.Any() || correctCandidt != null)
                {
                    decimal thresholdFac = 0.3m;

                    Histo2Dim wordHist;
                    // earlier created hist is used instead of the default
                    string strHist = GetCharModel(modelname);
                    LUPLAnalyze analyze = new LUPLAnalyze(thresholdFac, nofFilterSteps, 50, 20, trace);
                    // A histogram already stored under this model key is continued; otherwise the
                    // analyzer's own fresh histogram is taken, so the first learning run creates
                    // the model.
                    if (!string.IsNullOrEmpty(strHist))
                    {
                        wordHist = Histo2Dim.FromXmlString(strHist);
                        wordHist.TemplateSpecific = templateSpecific;
                        analyze.wordHist = wordHist;
                    }
                    else
                    {
                        wordHist = analyze.wordHist;
                        wordHist.TemplateSpecific = templateSpecific;
                    }

                    // The trace shows the page number plus one.
                    trace.WriteFine(LUSPL + " starts analyzing page " + (valResult.Page + 1) + " containing correct result " + valResultPhrase.content);


                    // AnalyzePage works on analyze.wordHist, which was set from or taken as
                    // wordHist above.
                    analyze.AnalyzePage(valPage, candVec, valResultPhrase, correctCandidt);

                    // limitSize returns the histogram serialized and shrunk below maxHistoMemSize;
                    // it is written back under the same key GetCharModel read.
                    string newHistStr = wordHist.limitSize(maxHistoMemSize, fieldName, templateSpecific, trace);
                    this.SetCharModel(newHistStr, modelname);
                }
            }

            trace.WriteFine(LUSPL + " ends analyzing field " + fieldName);
        }

        /// <summary>
        /// Stores the serialized syntax through DBhandler under the model key (global or layout)
        /// and a second key made of the prefix plus GetInstRef, e.g. "Syntax_1_" followed by the
        /// instance reference.
        /// </summary>
        public void LearnSyntax(string syntaxString, string globalOrTemplates, string key2Prefix)
        {
            DBhandler.SetOptParamStr(syntaxString, globalOrTemplates, key2Prefix + GetInstRef());
        }

        /// <summary>
        /// Loads the syntax stored under the model key and prefix, trimming it when its serialized
        /// form exceeds the limit, or starts an empty Syntax when nothing is stored.
        /// </summary>
        Syntax getSyntax(string modelName, string LUSLPrefix, int maxSyntaxMemSize)
        {
            Syntax candidateSyntax = null;
            string serializedSyntax = GetCharModel(modelName, LUSLPrefix);
            if (!string.IsNullOrEmpty(serializedSyntax))
            {
                candidateSyntax = (Syntax)LUPLUtils.Deserialize(serializedSyntax, typeof(Syntax));

                // if syntax is too big reduce it by removing old examples
                if (serializedSyntax.Length > maxSyntaxMemSize)
                {
                    // The stored text length is passed with the limit so the reduction can relate
                    // the two, e.g. 45000 characters against the LSPL limit of 30000.
                    candidateSyntax.ReduceInstancesBySize(serializedSyntax.Length, maxSyntaxMemSize, trace);
                }
            }
            else
            {
                candidateSyntax = new Syntax();
            }

            // For Invoices: Get additional default examples from bobJob.xml2
            if (TemplateSpecific)
            {
                // This checks the TemplateSpecific property, not the flag Learn parsed, so default
                // examples are added whenever the instance is configured template-specific.
                addDefaultExamples(candidateSyntax);
            }

            return candidateSyntax;
        }

        /// <summary>
        /// Adds every default example, each with itself as surroundings, unless the longest one is
        /// already an instance in any model of the syntax. The longest example thus marks that the
        /// set was added before. Ties on length go to the later string in descending order, e.g. of
        /// "B12" and "A99" the marker is "B12".
        /// </summary>
        void addDefaultExamples(Syntax syntax)
        {
            if (DefaultExamples == null || DefaultExamples.Length == 0)
            {
                // No default examples given.
                return;
            }

            // Select the longest default example
            string longestExample = DefaultExamples.OrderByDescending(x => x.Length).ThenByDescending(x => x).First();

            // If model (of current template or even global) already contains the default example,
            // don't add it;)
            foreach (Model m in syntax.modelList)
            {
                if (m.Instances.Contains(longestExample))
                {
                    return;
                }
            }

            // Default example doesn't seem to be contained in the model yet, so add it.
            foreach (String e in DefaultExamples)
            {
                syntax.AddLearnString(e, e);
            }
        }

        /// <summary>
        /// Adds the value line with its surroundings and returns the same Syntax object. When the
        /// instance count passes the example limit it is reduced to half the limit, e.g. 2001
        /// instances with limit 2000 are reduced to 1000. The syntax is then reanalyzed so the
        /// model reflects the instances kept.
        /// </summary>
        Syntax learnString(string fieldName, Syntax candidateSyntax, string valueLine, string surroundings, int maxSyntaxExamples, int maxSyntaxMemSize, string LUSPL)
        {
            // add the found examples and analyze to get all instances
            candidateSyntax.AddLearnString(valueLine, surroundings);
            if (candidateSyntax.NofInstances > maxSyntaxExamples)
            {
                trace.WriteInfo(LUSPL + " ReduceInstancesByNumber ReduceInstances for field" + fieldName);
                // if syntax is to big reduce it
                candidateSyntax.ReduceInstancesByNumber(maxSyntaxExamples / 2, trace);
            }
            // The numeric and string arguments are passed as given; Analyze runs after any
            // reduction.
            candidateSyntax.Analyze(50, 50, "B");
            return candidateSyntax;
        }

        /// <summary>
        /// Serializes the syntax. If the text is longer than the limit, instances are reduced by
        /// size, the syntax is reanalyzed and it is serialized again, and this string is what
        /// LearnSyntax stores.
        /// </summary>
        string serializeUpdatedSyntax(string fieldName, Syntax candidateSyntax, string valueLine, int maxSyntaxMemSize, string LUSPL)
        {
            string newSyntaxString = LUPLUtils.Serialize(candidateSyntax);
            if (newSyntaxString.Length > maxSyntaxMemSize)
            {
                trace.WriteInfo(LUSPL + " ReduceInstancesBySize ReduceInstances for field" + fieldName);
                // if syntax is to big reduce it
                candidateSyntax.ReduceInstancesBySize(newSyntaxString.Length, maxSyntaxMemSize, trace);
                // trigger reanalysis
                candidateSyntax.Analyze(50, 50, "B");
                newSyntaxString = LUPLUtils.Serialize(candidateSyntax);
            }
            // Printing and the size statistics run only with fine tracing on; the per-instance
            // size is 0 for a syntax without instances, which avoids a division by zero.
            if (trace.IsFineEnabled)
            {
                trace.WriteFine(LUSPL + " starts printing updated syntax" + fieldName);
                candidateSyntax.Print(trace, 2, trace.IsFinestEnabled, trace.IsFinerEnabled);
                trace.WriteFine(LUSPL + " ends printing updated syntax" + fieldName);
                trace.WriteFine(string.Format("{0} syntax for field {1}: modelsize per instance = {2},  #instances = {3}, modelSize = {4}", LUSPL, fieldName, candidateSyntax.NofInstances > 0 ? newSyntaxString.Length / candidateSyntax.NofInstances : 0d, candidateSyntax.NofInstances, newSyntaxString.Length));
            }

            return newSyntaxString;
        }

        /// <summary>
        /// Returns the OCR text around the validated value together with the rectangle it covers,
        /// reading the result page first when ocrPage is null. With no matching page it returns
        /// empty text and the widened rectangle.
        /// </summary>
        LUPLPhrase findResultSurroundings(string[] ocrElements, CompactField valResult, ref FeedbackOcrPage ocrPage)
        {
            if (ocrPage == null)
            {
                int i = 0;
                int page = -1;

                // Each FeedbackOcrPage construction consumes one page from the export, advancing i
                // and reporting that page's number. Scanning stops at the validated page or at the
                // end of the export.
                while (i < ocrElements.Length && page != valResult.Page)
                {
                    ocrPage = new FeedbackOcrPage(ocrElements, ref i, out page, true);
                }

                // Reaching the end without finding the page leaves the last parsed page in
                // ocrPage, so it is discarded here.
                if (page != valResult.Page)
                {
                    ocrPage = null;
                }
            }

            //extend rect of value result
            int extension = 100;
            // The rectangle is widened by 100 on each side, horizontally only, e.g. X=500,
            // Width=200 becomes X=400, Width=400.
            Rectangle valRect = new Rectangle(valResult.Rect.X - extension, valResult.Rect.Y, valResult.Rect.Width + 2 * extension, valResult.Rect.Height);
            Rectangle newRect = valRect;
            string surroundings = "";

            if (ocrPage != null)
            {
                int maxDifTransversal;
                // RestrictedContent may adjust newRect to the area it covered; the transversal
                // difference it reports is not used.
                surroundings = ocrPage.RestrictedContent(valRect, ref newRect, out maxDifTransversal, false);
            }

            trace.WriteFinest("rawValue: " + valResult.RawValue + ", surroundingText: " + surroundings);

            return new LUPLPhrase(surroundings, newRect);
        }

        /// <summary>
        /// Collects the fields on the given page as phrases. The fields must be in ascending page
        /// order, because the loop stops at the first field on a later page, e.g. pages 0,1,1,2
        /// searched for page 1 give the two page-1 fields.
        /// </summary>
        List<LUPLPhrase> getCandidateList(CompactField[] cmpFieldArr, int page)
        {
            List<LUPLPhrase> candVec = new List<LUPLPhrase>();
            for (int i = 0; i < cmpFieldArr.Length; i++)
            {
                CompactField cf = cmpFieldArr[i];
                if (cf.Page >= page)
                {
                    if (cf.Page > page)
                    {// result page reached
                        break;
                    }

                    // deep copy of rect
                    // adopt candidate elements
                    LUPLPhrase phrase = new LUPLPhrase(cf.RawValue, cf.Rect);
                    candVec.Add(phrase);
                }
            }
            return candVec;
        }

        /// <summary>
        /// Finds the first export record whose first two tab fields are Line and Raw and whose
        /// fifth field equals the page, and builds the page starting there. Returns null if no such
        /// record exists.
        /// </summary>
        FeedbackOcrPage getOcrPage(string[] ocrElements, int page)
        {
            FeedbackOcrPage valPage = null;
            for (int i = 0; i < ocrElements.Length; i++)
            {
                //interpret pageXML
                string[] tmp = ocrElements[i].Split('\t');

                if (tmp[0] == "Line" &&
                    tmp[1] == "Raw" &&
                    int.Parse(tmp[4]) == page)
                {
                    int maxDifTransversal;
                    // FeedbackOcrPage reads on from index i; the value it reports through the out
                    // parameter is not used here.
                    valPage = new FeedbackOcrPage(ocrElements, ref i, out maxDifTransversal, true);
                    break;
                }
            }
            return valPage;
        }

        /// <summary>
        /// Splits on ';' and then '=' and sets a flag only for an exact name whose value is "true"
        /// in any case, e.g. "templateSpecific=TRUE;syntaxLearning=no" gives true and false.
        /// Unknown names, a missing '=' or an extra '=' leave the defaults false.
        /// </summary>
        static void parseParams(string paramString, out bool templateSpecific, out bool syntaxLearning)
        {
            templateSpecific = false;
            syntaxLearning = false;

            string[] pairs = paramString.Split(';');
            foreach (string s in pairs)
            {
                string[] pNamePVal = s.Split('=');
                if (pNamePVal.Length == 2 && pNamePVal[0] == pNameTemplateSpecific && pNamePVal[1].ToLower() == "true")
                {
                    templateSpecific = true;
                }
                if (pNamePVal.Length == 2 && pNamePVal[0] == pNameSyntaxLearning && pNamePVal[1].ToLower() == "true")
                {
                    syntaxLearning = true;
                }
            }
        }


        /// <summary>
        /// LUPL-ZENRATOR-Operator usage method
        /// </summary>
        /// <returns>field with value, confidence and zone</returns>
        public BobStringResult Usage(ApplicationData applicationData, BobRuntimeDocument bobRuntimeDocument, ProjectBaseIEE.UsedPages usedPages, string fieldName)
        {
            Histo2Dim wordHist = null;
            Syntax candidateSyntax = null;

            string modelString;
            string serializedSyntax = null;
            string LUSPL = "LUPL";

            List<CompactField> result = new List<CompactField>();

            // Every returned result carries this list. Its first element is the parameter field
            // that Learn later parses, followed by every candidate found on the pages examined.
            CompactField parameterCF = new CompactField(InstanceName + suffix, AnalyzeParamString);
            result.Add(parameterCF);

            // Template-specific usage needs the document's template as model key; without one,
            // only the parameter field is returned.
            if (TemplateSpecific)
            {
                LUSPL = "LSPL";
                trace.WriteFine(LUSPL + " starting field " + fieldName);
                // for LSPL: if no tempate id, then return dummy
                if (string.IsNullOrEmpty(bobRuntimeDocument.Template))
                {
                    trace.WriteFine("LSPL Usage returns empty result for document without template");
                    return new BobStringResult(fieldName) { TempResultsCF = result };
                }
                modelString = GetCharModel(bobRuntimeDocument.Template);
                if (SyntaxLearning)
                {
                    serializedSyntax = GetCharModel(bobRuntimeDocument.Template, LUSLPrefix);
                }
            }
            else // for LUPL: normal query
            {
                trace.WriteFine(LUSPL + " starting field " + fieldName);
                modelString = GetCharModel(globalLUPL);
                if (SyntaxLearning)
                {
                    serializedSyntax = GetCharModel(globalLUPL, LUSLPrefix);
                }
            }

            // Without a stored histogram, candidates are still recorded but none is chosen,
            // because the scoring below needs wordHist.
            if (!string.IsNullOrEmpty(modelString))
            {
                wordHist = Histo2Dim.FromXmlString(modelString);
                wordHist.TemplateSpecific = TemplateSpecific;
            }
            // The base syntax serves as candidate generator only when neither a DSE field nor a
            // regular expression is configured; it is also the trigger for the per-line follow-up
            // models below.
            if (!string.IsNullOrEmpty(serializedSyntax))
            {
                candidateSyntax = (Syntax)LUPLUtils.Deserialize(serializedSyntax, typeof(Syntax));
                if (trace.IsFineEnabled)
                {
                    candidateSyntax.Print(trace, 0.2m, trace.IsFinestEnabled, trace.IsFinerEnabled);
                }
            }

            // Pages are examined in the order GetUsedPageNumbers gives, and the first page that
            // yields a winner ends the method.
            foreach (int pageInd in bobRuntimeDocument.GetUsedPageNumbers(usedPages))
            {
                List<LUPLPhrase> candVec = new List<LUPLPhrase>();

                DrabeTixOcrPage ocrPage = (DrabeTixOcrPage)applicationData.GetFulltextEngine().WorkPage(pageInd).USEPage;

                // using candidate field from DSE

                if (!string.IsNullOrEmpty(DSECandidateField))
                {
                    // Alternatives are read from the DSE field's alternatives nodes and are used
                    // only when the field state is Ok.
                    ZenratorFld DSEcandidateFld = new ZenratorFld(applicationData.UserDSEEngine.WorkPage(DSECandidateField, pageInd), bobRuntimeDocument.PoolDoc.OwnerDataPool, @"./alternatives/*");
                    List<Field> DSEalternativeList;
                    if (DSEcandidateFld.State == DataState.Ok)
                    {
                        Source source = (Source)((DataNode)((Field)bobRuntimeDocument.PoolDoc).Sources[pageInd]).Clone();
                        DSEalternativeList = DSEcandidateFld.GetFieldList(source);

                        // Each alternative becomes a phrase with its line breaks removed and its
                        // zone as location.
                        candVec.AddRange(DSEalternativeList.Select(f => new BobStringResult(f, ((DataNode)f).Name, pageInd))
                                                           .ToList()
                                                           .Select(bobResult => new LUPLPhrase(bobResult.Value.Replace("\n", ""), bobResult.Zone)));
                    }
                }

                else if (!string.IsNullOrEmpty(CandidateRegExp))
                {
                    List<SearchResult> foundStrings;
                    // The regular expression is searched over the whole page, and empty matches
                    // are skipped.
                    SearchField sf = new RegExpSearch("LUPLCandidateSearch", Rectangle.Empty, CandidateRegExp, "");
                    foundStrings = sf.search(ocrPage, Rectangle.Empty, true);

                    foreach (SearchResult srch in foundStrings)
                    {
                        if (!string.IsNullOrEmpty(srch.Value))
                        {
                            candVec.Add(new LUPLPhrase(srch.Value.Replace("\n", ""), srch.Zone));
                        }
                    }
                }
                else if (SyntaxLearning && candidateSyntax != null)
                {
                    if (trace.IsFineEnabled)
                    {
                        candidateSyntax.Print(trace, 0.2m, trace.IsFinestEnabled, trace.IsFinerEnabled);
                    }
                    // The syntax hits at threshold 0.2 over the whole page replace the still empty
                    // list.
                    candVec = candidateSyntax.UsageOcrPage(ocrPage, 0.2m, trace, Rectangle.Empty);
                }

                if (candVec.Any())
                {
                    foreach (LUPLPhrase phrase in candVec)
                    {
                        // Each candidate is recorded with its page index as a short, so
                        // getCandidateList in Learn can later pick the result page's candidates.
                        CompactField svUsage = new CompactField(InstanceName + suffix, phrase.content, phrase.zone, (short)pageInd);
                        result.Add(svUsage);
                    }
                }

                if (wordHist != null && candVec.Any())
                {
                    // UsagePage scores the candidates against the histogram; the code below reads
                    // the first two entries as best and runner-up.
                    List<KeyValuePair<LUPLPhrase, double>> candidates = LUPL_Usage.UsagePage(ocrPage, candVec, wordHist, TemplateSpecific);

                    // A winner is accepted when there is one candidate, when the first two have
                    // the same content, or when the first scores strictly higher. A tie between
                    // different values yields nothing for this page, and the next page is tried.
                    if (candidates.Count == 1 || (candidates.Count >= 2 && (candidates[0].Key.content == candidates[1].Key.content || (candidates[0].Value > candidates[1].Value))))
                    {
                        // The first candidate with non-empty content triggers the return, so empty
                        // candidates are passed over.
                        foreach (KeyValuePair<LUPLPhrase, double> candidate in candidates)
                        {
                            // keine Leerwertschreibung
                            if (!string.IsNullOrEmpty(candidate.Key.content))
                            {
                                // Follow-up lines come from the models Syntax_1_, Syntax_2_ and so
                                // on, up to ten. The loop stops at the first missing model or the
                                // first line with no hit.
                                for (int syntaxLine = 1; syntaxLine <= maxNofValueLines; syntaxLine++)
                                {
                                    string relLoc = TemplateSpecific ? bobRuntimeDocument.Template : globalLUPL;
                                    string serializedSyntaxSuffix = GetCharModel(relLoc, LUSLPrefix + syntaxLine + "_");
                                    if (string.IsNullOrEmpty(serializedSyntaxSuffix))
                                    {
                                        break;
                                    }
                                    Syntax candidateSyntaxSuffix = (Syntax)LUPLUtils.Deserialize(serializedSyntaxSuffix, typeof(Syntax));
                                    if (trace.IsFineEnabled)
                                    {
                                        candidateSyntaxSuffix.Print(trace, 0.2m, trace.IsFinestEnabled, trace.IsFinerEnabled);
                                    }
                                    // The search window starts one line height left of the
                                    // candidate, directly below it, 10000 wide and three line
                                    // heights tall, e.g. zone X=300, Y=1000, Height=40 gives (260,
                                    // 1040, 10000, 120).
                                    int lineHeight = candidate.Key.zone.Height;
                                    // surroundingsWindow x=forAllValuesLines 2*lineheight below -> y2=lineheight
                                    Rectangle surroundingsWindow = new Rectangle(candidate.Key.zone.X - lineHeight, candidate.Key.zone.Y + candidate.Key.zone.Height, 10000, 3 * candidate.Key.zone.Height);
                                    List<LUPLPhrase> syntaxCandidates = candidateSyntaxSuffix.UsageOcrPage(ocrPage, 0.2m, trace, surroundingsWindow);
                                    if (!syntaxCandidates.Any())
                                    {
                                        break;
                                    }
                                    LUPLPhrase syntaxCandidate = syntaxCandidates.First();
                                    // Only the first hit of each line model is passed to Union
                                    // with the candidate phrase.
                                    candidate.Key.Union(syntaxCandidate);
                                }
                                // Confidence is the top score times 100, truncated to int, e.g.
                                // 0.874 gives 87; the result is built from the first-ranked
                                // candidate.
                                BobStringResult bestMatchUsage = new BobStringResult(fieldName, candidates[0].Key, pageInd, (int)(candidates[0].Value * 100)) { TempResultsCF = result };
                                trace.WriteFine(LUSPL + " ending field " + fieldName + ": conf(bestAlt) = " + candidates[0].Value.ToString("G"));
                                return bestMatchUsage;
                            }
                        }
                    }
                }
            }

            trace.WriteFine(LUSPL + " ending field " + fieldName + "without results");
            // No page gave a winner, so the result has no value but still carries every recorded
            // candidate for later learning.
            return new BobStringResult(fieldName) { TempResultsCF = result };
        }
    }
}

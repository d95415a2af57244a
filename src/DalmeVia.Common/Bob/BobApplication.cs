/*
 * Runs document extraction and learning over a set of BobFunction objects, each of which produces
 * one output field. A caller first configures the instance through Configure, InitNormFieldManager
 * or Prepare. Extract then turns the input contents into a DataPool and initializes the engines
 * once through InitApplication. It prepares the current document with InitDocument, runs every
 * function in WorkDocument, writes the results back into the pool, post-processes them and
 * finishes with EndDocument. Learn takes validated results for a stored request, lets each
 * learning-enabled function update its models and saves them through the repository. State is
 * shared through instance fields (engine data, current runtime document, page transformations) and
 * through static fields (the DSE operator map and the learning reader).
 */
#region Using Directives
using DrabeTix.Runtime.Processor;
//using DrabeTix.Runtime.Engines;
using DrabeTix.Data.Xml;
using System;
using System.IO;
using System.Linq;
using System.Xml;
using ContSelfAdapt;
using DalmeVia.Common;
using DrabeTix.Diagnostics.Tracing;
//using DrabeTix.Data.Xml.Core;
//using DrabeTix.Extraction.Server.Interface;
using ProjectBaseIEE;
using FENVABEX;
using System.Collections.Generic;
using DrabeTix.Splitter;
//using Normalization;
//using LUPLUse;
using System.Xml.Linq;
using System.Globalization;
using System.Reflection;
using System.Data.Common;
using RsoApi;
using Repository;
using Table = DrabeTix.Data.Xml.Table;

#endregion

namespace Bob
{
    public class BobApplication : IDisposable
    {
        /// <summary>
        /// Tracer shared by every instance and by the static helpers of this class.
        /// </summary>
        private static readonly ITrace trace = TraceManager.GetTracer(typeof(BobApplication));

        /// <summary>
        /// Engine container built by RegisterEngines. InitDocument, WorkDocument, EndDocument and
        /// GetAllFulltexts all go through it, so InitApplication or Prepare must have run before
        /// them. Dispose releases it and sets it to null.
        /// </summary>
        protected ApplicationData applicationData;

        /// <summary>
        /// Document currently being processed. InitDocument sets it, AttachmentSeparation and the
        /// layout step in Extract read it, and EndDocument sets it back to null.
        /// </summary>
        protected BobRuntimeDocument runtimeDocument;

        /// <summary>
        /// Holds one transformation per pool root source. InitDocument resets it to an empty array
        /// and Extract fills it as its last step, so GetAllFulltexts only has data to attach after
        /// a complete Extract call.
        /// </summary>
        protected DrabeTix.Data.Xml.TransformationData[] imageTransformationDatas;

        #region constructor
        /// <summary>
        /// Default constructor; it passes IXRARIX.Base.MemberParams.formatInterpretationList as the
        /// initial culture list.
        /// </summary>
        public BobApplication() : this(IXRARIX.Base.MemberParams.formatInterpretationList) { }

        /// <summary>
        /// Static map from DSE operator path to the pages that operator needs, shared by every
        /// instance. InitDocument replaces it with a new empty map for each document and then hands
        /// it to ConsiderDSEOperators.
        /// </summary>
        protected static Dictionary<string, UsedPages> usedDSEOperators;

        /// <summary>
        /// Created by InitFieldNormalizer. It is handed to applicationData for each document,
        /// applied to post-document rules in Extract, and used by Complete and the functions' Learn
        /// calls.
        /// </summary>
        protected BobFieldRuleTransform fieldNormalizer;

        /// <summary>
        /// Reader over the export data of the request being learned. It is static because
        /// GetTemplatingInputLearn is a static method that reads it.
        /// </summary>
        private static ZENRATOR_ExportData_CSV_Reader ZENRATOR_Data;
        /// <summary>
        /// Page limits from read_first_n_pages and read_last_n_pages. They start as all pages, are
        /// replaced by ConsiderPageLimitations, and are intersected with the functions' needs in
        /// GetUsedPagesForAllFields.
        /// </summary>
        protected UsedPages myUsedPages = UsedPages.All();

        /// <summary>
        /// Releases the normalizer, norm field manager, engine data and runtime document, nulling
        /// each reference so that a second call finds nothing left to release. Static members are
        /// not touched.
        /// </summary>
        public void Dispose()
        {
            if (fieldNormalizer != null)
            {
                fieldNormalizer.Dispose();
                fieldNormalizer = null;
            }
            if (NormFieldManager != null)
            {
                NormFieldManager.Dispose();
                NormFieldManager = null;
            }
            if (applicationData != null)
            {
                applicationData.Dispose();
                applicationData = null;
            }
            if (runtimeDocument != null)
            {
                runtimeDocument.Dispose();
                runtimeDocument = null;
            }
            imageTransformationDatas = null;
        }

        /// <summary>
        /// Starts with an empty function array so that every loop over BobFunctions works before a
        /// subclass or caller assigns real functions. It also sets an international OCR classifier
        /// and a NormFieldManager keyed to the finalize-current-document action point. A failure to
        /// load the image plugin is only traced, so construction still completes.
        /// </summary>
        public BobApplication(string[] cultures)
        {
            this.Cultures = cultures;
            if (BobFunctions == null)
            {
                this.BobFunctions = new BobFunction[0];
            }
            this.BobOcrClassifier = BobOcrClassifierType.international;
            NormFieldManager = new NormFieldManager((int)NormActionPoint.FinalizeCurrentDocument);
            try
            {
                DrabeTix.ApplicationEnvironment.ImagePlugin.Load(null);// loadRes IPJ file initialization for image load, save etc.
            }
            catch (Exception ex)
            {
                trace.WriteError(ex.ToString());
            }
        }
        #endregion

        /// <summary>
        /// Functions run for each document, in array order. Configure, InitApplication, Prepare,
        /// WorkDocument, Learn and both ConvertToBobResults overloads iterate this array.
        /// </summary>
        public BobFunction[] BobFunctions
        {
            get; set;
        }

        /// <summary>
        /// Always false for this type. Because it is static, it cannot be overridden by a subclass.
        /// </summary>
        public static bool CanMultiCountry
        {
            get
            {
                return false;
            }
        }

        public BobOcrClassifierType BobOcrClassifier
        {
            get; set;
        }

        /// <summary>
        /// Cache directory created by the most recent Extract call that set up its own cache; null
        /// until then.
        /// </summary>
        public string LastCacheDir
        {
            get; private set;
        }

        private System.Globalization.CultureInfo saploginCulture = null;
        /// <summary>
        /// Replaces NormFieldManager with one built from an RDA project file and stores the login
        /// culture that InitFieldNormalizer later passes on. A call with only the file argument
        /// resets the stored culture to null.
        /// </summary>
        public void InitNormalizationBCC(string rdaProjectFile, System.Globalization.CultureInfo saploginCulture = null)
        {
            NormFieldManager = new NormFieldManager(rdaProjectFile, false);
            this.saploginCulture = saploginCulture;
        }

        /// <summary>
        /// Disposes any previous manager before building a new one from the XML configuration, so
        /// the old manager is released before it is replaced.
        /// </summary>
        public void InitNormFieldManager(XmlDocument config)
        {
            if (NormFieldManager != null)
            {
                NormFieldManager.Dispose();
            }
            NormFieldManager = new DalmeVia.Common.NormFieldManager(config, false);
        }

        public BobFieldRuleTransform FieldNormalizer
        {
            get { return fieldNormalizer; }
        }

        public NormFieldManager NormFieldManager { get; protected set; }

        /// <summary>
        /// When a subclass returns true, ConsiderDSEOperators sets the fulltext engine's operator
        /// list to null instead of passing the per-document map.
        /// </summary>
        public virtual bool performAllDseOperators
        {
            get { return false; }
        }

        /// <summary>
        /// Start IPJ path handed to the fulltext engine by RegisterEngines. It is resolved relative
        /// to the folder of the executing assembly, and subclasses may override it.
        /// </summary>
        protected virtual string GetStartIpj()
        {
            return Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), @"pluginsBob\BobTemplates\bob.ipj");
        }

        /// <summary>
        /// Culture names passed to every function in WorkDocument. InitFieldNormalizer also uses
        /// them as a fallback list, and ConfigureFormatInterpretationList may overwrite them.
        /// </summary>
        public string[] Cultures
        {
            get;
            set;
        }

        public static string SolutionDisplayName
        {
            get { return "Unknown"; }
        }

        public bool ShowImagesAfterStop { get; set; }

        /// <summary>
        /// Builds one empty result per function, keyed by the function instance. Dictionary.Add
        /// throws if the same instance appears twice in BobFunctions.
        /// </summary>
        public Dictionary<BobFunction, BobResult> CreateEmptyResult()
        {
            Dictionary<BobFunction, BobResult> resultDict = new Dictionary<BobFunction, BobResult>();
            foreach (BobFunction function in this.BobFunctions)
            {
                resultDict.Add(function, function.CreateEmptyResult());
            }
            return resultDict;
        }
        /// <summary>
        /// Creates the static map on first use and keeps the page set from the first registration
        /// of a path. Later calls with the same path are ignored.
        /// </summary>
        public static void AddDSEOperator(string operatorPath, UsedPages usedPages)
        {
            if (usedDSEOperators == null)
            {
                usedDSEOperators = new Dictionary<string, UsedPages>();
            }
            if (!usedDSEOperators.Keys.Contains(operatorPath))
            {
                usedDSEOperators.Add(operatorPath, usedPages);
            }
        }

        /// <summary>
        /// Reads the parameter document in a fixed order: format interpretation list, then date
        /// limits, then custom operators. The first two run only when a scenario_parameter_set
        /// element exists anywhere in the document; custom operators are configured whenever the
        /// document is non-null. A null document leaves everything unchanged.
        /// </summary>
        public virtual void Configure(XmlDocument parameterBaseNode)
        {
            trace.WriteFine("Configure application begin");

            if (parameterBaseNode != null)
            {
                XmlNode scenarioParams = parameterBaseNode.SelectSingleNode("//scenario_parameter_set");
                if (scenarioParams != null)
                {
                    ConfigureFormatInterpretationList(scenarioParams);
                    ConfigureDateLimits(scenarioParams);
                }
                ConfigureCustomOperators(parameterBaseNode);
            }
        }

        /// <summary>
        /// Turns each child of the first custom_operator_set into an operator description. It
        /// applies only those that carry a nested custom operator set or an operator parameter set
        /// and whose name matches an existing function.
        /// </summary>
        private void ConfigureCustomOperators(XmlNode parameterBaseNode)
        {
            XmlNode customOpSet = parameterBaseNode.SelectSingleNode("//custom_operator_set");
            if (customOpSet != null)
            {
                trace.WriteFine("Configure application: custom_operator_set");
                // Children that are neither scenario_operator nor custom_operator elements, such
                // as comments, deserialize to null and are skipped.
                foreach (XmlNode opSet in customOpSet)
                {
                    var operatorSetParams = DeserializeFieldParams(opSet);
                    if (operatorSetParams != null)
                    {
                        if (operatorSetParams.custom_operator_set != null || operatorSetParams.operator_parameter_set != null)
                        {
                            // SingleOrDefault returns null when no function has this name and
                            // throws when two functions share it.
                            var function = BobFunctions.Where(x => x.Name == operatorSetParams.operator_name).SingleOrDefault();
                            if (function != null)
                            {
                                trace.WriteFine("Configure application: BobFunction " + function.Name);
                                // For the two summary-style custom functions with a nested set,
                                // each nested operator first gets its parameter set rebuilt from
                                // the matching custom_operator XML element; only then is the
                                // function configured.
                                if ((string.Equals(function.Name, "Custom_cs") || string.Equals(function.Name, "Custom_Summary")) && operatorSetParams.custom_operator_set != null)
                                {
                                    // Only reached when operatorSetParams.custom_operator_set is
                                    // present. Otherwise the function is configured directly below.
                                    foreach (var x in operatorSetParams.custom_operator_set)
                                    {
                                        foreach (XmlNode item in opSet.SelectSingleNode("custom_operator_set").SelectNodes("custom_operator"))
                                        {
                                            // Every custom_operator element is expected to have an
                                            // operator_name child; the lookup then compares its
                                            // text with the nested operator's name.
                                            string name = item.SelectSingleNode("operator_name").InnerText;
                                            if (name != null && name == x.operator_name)
                                            {
                                                // SelectSingleNode returns null for a missing child,
                                                // so either entry of this two-element array can be
                                                // null.
                                                XmlNode[] para_param = { item.SelectSingleNode("no_of_sentences"), // Creating XmlNode for no_of_sentences
                                                                        item.SelectSingleNode("percentage") }; // Creating XmlNode for percentage
                                                x.operator_parameter_set = para_param;
                                            }
                                        }
                                    }
                                    function.Configure(NormFieldManager, operatorSetParams);
                                }
                                else
                                {
                                    function.Configure(NormFieldManager, operatorSetParams);
                                }
                                // After the typed configuration, the raw operator_parameter_set
                                // node is also passed to the function, so one function can receive
                                // two Configure calls for the same operator.
                                XmlNode parameterNode = opSet.SelectSingleNode("operator_parameter_set");

                                if (parameterNode != null)
                                {
                                    trace.WriteFine("Configure application: operator_parameter_set");
                                    function.Configure(parameterNode);

                                    // Only the exact text "true" deactivates the function; "True"
                                    // or "1" leave it active.
                                    XmlNode skipNode = parameterNode.SelectSingleNode("boolean[@name='skip']");
                                    if (skipNode != null && skipNode.InnerText == "true")
                                        function.Inactive = true;
                                }
                            }

                        }
                    }
                }

            }
        }

        /// <summary>
        /// Passes the whole scenario set to every function whose runtime type name is exactly
        /// Bob.DateFunction. Subclasses of that type have other full names and are not matched.
        /// </summary>
        private void ConfigureDateLimits(XmlNode scenarioParams)
        {
            if (scenarioParams.SelectSingleNode("struct[@name='DateLimits']") != null)
            {
                trace.WriteFine("Configure application: DateLimits");
                foreach (BobFunction function in this.BobFunctions.Where(x => x.GetType().FullName == "Bob.DateFunction").ToArray())
                {
                    function.Configure(scenarioParams);
                }
            }
        }

        /// <summary>
        /// Replaces Cultures with the inner XML of each list entry, in document order. An empty or
        /// missing list leaves the current cultures untouched.
        /// </summary>
        private void ConfigureFormatInterpretationList(XmlNode scenarioParams)
        {
            var fil = scenarioParams.SelectSingleNode("list[@name='FormatInterpretationList']");
            if (fil != null)
            {
                trace.WriteFine("Configure application: FormatInterpretationList");
                List<string> cultureInfos = new List<string>();
                foreach (XmlNode x in fil)
                {
                    cultureInfos.Add(x.InnerXml);
                }
                if (cultureInfos.Any())
                {
                    trace.WriteInfo(string.Format("Overwriting default culture list. Length: {0}, first one: {1}", cultureInfos.Count, cultureInfos[0]));
                    Cultures = cultureInfos.ToArray();
                }
            }
        }

        /// <summary>
        /// Returns the named function's profile model, or an empty string when no function has that
        /// name. It throws if two functions share the name.
        /// </summary>
        public string GetProfileModel(string function)
        {
            var fl = BobFunctions.Where(x => x.Name == function).SingleOrDefault();
            if (fl != null)
            {
                return fl.GetProfileModel();
            }
            return string.Empty;
        }
        /// <summary>
        /// Hands each operator's model element to the function with the matching name. Operators
        /// without a model element, and names that match no function, are skipped.
        /// </summary>
        public void SetProfileModel(XmlDocument modelData)
        {
            XmlNode customOpSet = modelData.SelectSingleNode("//custom_operator_set");
            if (customOpSet != null)
            {
                foreach (XmlNode opSet in customOpSet)
                {
                    var operatorSetParams = DeserializeFieldParams(opSet);
                    if (operatorSetParams != null)
                    {
                        var function = BobFunctions.Where(x => x.Name == operatorSetParams.operator_name).SingleOrDefault();
                        if (function != null)
                        {
                            XmlNode parameterNode = opSet.SelectSingleNode("model");
                            if (parameterNode != null)
                            {
                                function.SetProfileModel(parameterNode);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Deserializes scenario_operator and custom_operator elements and returns null for any
        /// other node. Custom operator names get the prefix "Custom_", so "cs" becomes "Custom_cs".
        /// BobFunctions names are compared in this prefixed form, and InitDocument strips the
        /// prefix again to find the XML element.
        /// </summary>
        private static IXRARIX.Base.scenario_operator DeserializeFieldParams(XmlNode node)
        {
            IXRARIX.Base.scenario_operator retVal = null;
            if (node.Name == "scenario_operator")
            {
                retVal = (IXRARIX.Base.scenario_operator)IXRARIX.Base.BaseHelper.Deserialize(node.OuterXml, typeof(IXRARIX.Base.scenario_operator));
            }
            else if (node.Name == "custom_operator")
            {
                retVal = (IXRARIX.Base.custom_operator)IXRARIX.Base.BaseHelper.Deserialize(node.OuterXml, typeof(IXRARIX.Base.custom_operator));
                retVal.operator_name = "Custom_" + retVal.operator_name;
            }

            return retVal;
        }

        /// <summary>
        /// Looks up a scenario parameter by its name attribute and configures the function named
        /// bfName with it. A null document, a missing parameter or a missing function makes the
        /// call a no-op.
        /// </summary>
        protected void transferScenarioParam(XmlDocument parameters, string paramName, string bfName)
        {
            if (parameters == null)
                return;
            XmlNode paramNode = parameters.SelectSingleNode("//scenario_parameter_set/*[@name='" + paramName + "']");
            if (paramNode == null)
                return;

            var function = BobFunctions.Where(x => ((OutputField)x).Name == bfName).SingleOrDefault();
            if (function == null)
                return;

            function.Configure(paramNode);
        }

        public void SetFieldProperties(string status, OutputField bf)
        {
            switch (status)
            {
                case "R":
                    bf.PresentationProperties.Visible = true;
                    bf.CommonProperties.NotNull = true;                         // sonst werden erkannte werte nicht angezeigt
                    bf.PresentationProperties.ReadOnly = false;
                    break;

                case "I":
                    bf.PresentationProperties.Visible = true;
                    bf.CommonProperties.NotNull = false;
                    bf.PresentationProperties.ReadOnly = false;
                    break;

                case "D":
                    bf.PresentationProperties.Visible = true;
                    bf.CommonProperties.NotNull = false;
                    bf.PresentationProperties.ReadOnly = true;
                    break;

                case "H":
                    bf.PresentationProperties.Visible = false;
                    bf.CommonProperties.NotNull = false;
                    bf.PresentationProperties.ReadOnly = false;
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Runs the fulltext engine on the union of pages all functions need, embeds the resulting
        /// XML fulltexts into the sources, and reports the end of the document to the engine data.
        /// Documents flagged as knowledge-base only are reported as not regular. It clears
        /// runtimeDocument, so it must come after every step that reads that field.
        /// </summary>
        protected virtual void EndDocument(string profileID, string sessionID, string requestID, BobRuntimeDocument bobDoc, BobResult[] results)
        {
            UsedPages fulltextUsedPages = this.GetUsedPagesForAllFields();
            applicationData.GetFulltextEngine().WorkDocument(fulltextUsedPages);
            EmbedAllFulltexts(bobDoc, "xml");
            bool isRegularDoc = !bobDoc.KnowledgebaseOnly;
            applicationData.EndDocument(profileID, sessionID, requestID, bobDoc.Template, bobDoc.Asian, isRegularDoc, results);
            runtimeDocument = null;
        }

        /// <summary>
        /// Combines the engine's fulltexts with the page transformations recorded at the end of
        /// Extract, passing page numbers that start at 1.
        /// </summary>
        public XmlDocument[] GetAllFulltexts()
        {
            XmlDocument[] fullTextsFromEngine = applicationData.GetFulltextEngine().GetAllFulltexts();

            // When the engine has more fulltexts than there are transformation entries, they are
            // returned unchanged. Otherwise every source gets a document, and sources with no
            // fulltext get an empty "drabetix" root.
            if (imageTransformationDatas.Length < fullTextsFromEngine.Length)
            {
                trace.WriteWarning("Cannot add image transformation data");
                return fullTextsFromEngine;
            }

            // Example: with three transformations and two engine fulltexts, pages 1 and 2 get
            // their engine documents plus transformation data, and page 3 gets a new drabetix root
            // that carries only its transformation data.
            XmlDocument[] fullTextsList = new XmlDocument[this.imageTransformationDatas.Length];
            for (int i = 0; i < fullTextsList.Length; i++)
            {
                if (i < fullTextsFromEngine.Length && fullTextsFromEngine[i] != null)
                {
                    fullTextsList[i] = fullTextsFromEngine[i];
                    AddImageTransformationData(fullTextsList[i], imageTransformationDatas[i], i + 1);
                }
                else
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.AppendChild(xmlDoc.CreateElement("drabetix"));
                    AddImageTransformationData(xmlDoc, imageTransformationDatas[i], i + 1);
                    fullTextsList[i] = xmlDoc;
                }
            }
            return fullTextsList;
        }

        /// <summary>
        /// Prepares the first document of the pool for extraction. The order is: create the runtime
        /// document, apply page limits, optionally rebuild the norm manager, initialize engine
        /// data, separate attachments, and initialize each function with its custom parameters. The
        /// eText mode and the DSE operator list are applied last. It returns the new runtime
        /// document, which is also stored in runtimeDocument.
        /// </summary>
        public virtual BobRuntimeDocument InitDocument(Repository.IRepo repo, string profileID, string requestID, DataPool pool, string engineBaseDir, string dseCacheDir, XmlDocument parameters, IXRARIX.Base.Content[] inputContents = null)
        {
            if (trace.IsFinestEnabled)
            {
                string spars = (parameters == null) ? "(null)" : parameters.InnerXml;
                trace.WriteFinest(String.Format("Document params for profile '{0}', request '{1}': '{2}'", profileID, requestID, spars));
            }

            // Custom operator parameters are looked up once here, then matched to each function in
            // the loop below.
            XmlNode customOp = (parameters != null) ? parameters.SelectSingleNode("extract/custom_operator_set") : null;

            runtimeDocument = this.CreateBobDoc(pool.RootNode.Documents[0], dseCacheDir, repo, engineBaseDir, this.BobOcrClassifier);
            ConsiderPageLimitations(parameters);

            // When the session holds an RDA project file, NormFieldManager is rebuilt from it for
            // this document, and the stored login culture is reset to null.
            if (!string.IsNullOrEmpty(BobSession.Instance.RdaProjectFile))
            {
                InitNormalizationBCC(BobSession.Instance.RdaProjectFile);
            }

            applicationData.InitDocument(runtimeDocument, inputContents, profileID, requestID, fieldNormalizer);
            // Runs after applicationData.InitDocument so that the fulltext engine exists. It may
            // drop trailing sources from the runtime document before any function sees the
            // document.
            AttachmentSeparation(applicationData.GetFulltextEngine());

            // A fresh map for this document. Entries added after this point, for example through
            // AddDSEOperator, reach ConsiderDSEOperators at the end of this method.
            usedDSEOperators = new Dictionary<string, UsedPages>();
            foreach (BobFunction function in this.BobFunctions)
            {
                string functionName = ((OutputField)function).Name;
                // Strips the prefix that DeserializeFieldParams adds, because the XML names the
                // operator without it; "Custom_cs" is looked up as "cs".
                if (((OutputField)function).Name.StartsWith("Custom_"))
                {
                    functionName = ((OutputField)function).Name.Substring("Custom_".Length, ((OutputField)function).Name.Length - "Custom_".Length);
                }

                XmlNode custParNode = (customOp == null) ? null : customOp.SelectSingleNode("custom_operator[operator_name/text() = " + "'" + functionName + "'" + "]");

                // A function without a matching custom_operator element, or whose element lacks
                // operator_parameter_set, receives null.
                function.InitDocument(applicationData, runtimeDocument, (custParNode == null) ? null : custParNode.SelectSingleNode("operator_parameter_set"));
            }

            ConsiderEtextMode(parameters);
            ConsiderDSEOperators(usedDSEOperators);
            // Left empty here; Extract fills it again after EndDocument.
            imageTransformationDatas = new DrabeTix.Data.Xml.TransformationData[0];
            return runtimeDocument;
        }

        /// <summary>
        /// Maps extract/etext, ignoring case, to an engine value: ignore becomes 0, consider
        /// becomes 1 and prefer becomes 3. An unknown value is only traced and the engine keeps its
        /// setting; a missing element does nothing.
        /// </summary>
        private void ConsiderEtextMode(XmlDocument parameters)
        {
            XmlNode eTextModeParam = (parameters == null) ? null : parameters.SelectSingleNode("extract/etext");
            if (eTextModeParam == null)
            {
                return;
            }
            string eTextModeValueToWrite = null;
            switch (eTextModeParam.InnerText.ToLower())
            {
                case "ignore":
                    eTextModeValueToWrite = "0";
                    break;

                case "consider":
                    eTextModeValueToWrite = "1";
                    break;

                case "prefer":
                    eTextModeValueToWrite = "3";
                    break;

                default:
                    trace.WriteWarning(string.Format("unknown ETextMode '{0}' ignored", eTextModeParam.InnerText));
                    break;
            }

            if (eTextModeValueToWrite != null)
            {
                trace.WriteFine(string.Format("using ETextMode '{0}'", eTextModeValueToWrite));
                // Builds a one-element config string, for example <ETextMode>3</ETextMode> for
                // "prefer", and expands it into the fulltext engine.
                string configStr = string.Format("<{0}>{1}</{0}>", "ETextMode", eTextModeValueToWrite);
                applicationData.GetFulltextEngine().ExpandWaf(configStr);
            }
        }

        /// <summary>
        /// Reads the first-n and last-n page limits from the parameters. A missing element or
        /// non-numeric text leaves that limit at int.MaxValue.
        /// </summary>
        protected void ConsiderPageLimitations(XmlDocument parameters)
        {
            int numFirstPages = int.MaxValue;
            int numLastPages = int.MaxValue;

            XmlNode firstPagePara = (parameters == null) ? null : parameters.SelectSingleNode("extract/read_first_n_pages");
            if (firstPagePara != null)
            {
                int number = int.MaxValue;
                if (int.TryParse(firstPagePara.InnerText, out number))
                {
                    numFirstPages = number;
                    trace.WriteFine(String.Format("Stopping extract after '{0}' pages", numFirstPages));
                }
                else
                {
                    trace.WriteFine(String.Format("Invalid value '{0}' for parameter read_first_n_pages, ignoring", firstPagePara.InnerText));
                }
            }

            XmlNode lastPagePara = (parameters == null) ? null : parameters.SelectSingleNode("extract/read_last_n_pages");
            if (lastPagePara != null)
            {
                int number = int.MaxValue;
                if (int.TryParse(lastPagePara.InnerText, out number))
                {
                    numLastPages = number;
                    trace.WriteFine(String.Format("Stopping extract before '{0}' pages", numLastPages));
                }
                else
                {
                    trace.WriteFine(String.Format("Invalid value '{0}' for parameter read_last_n_pages, ignoring", lastPagePara.InnerText));
                }
            }

            // When only one limit is given, the other becomes 0. read_first_n_pages=2 alone gives
            // (2, 0), and read_last_n_pages=1 alone gives (0, 1). With neither given both stay at
            // int.MaxValue, and with both given both values are kept.
            if (numFirstPages < int.MaxValue && numLastPages == int.MaxValue) numLastPages = 0;
            else if (numLastPages < int.MaxValue && numFirstPages == int.MaxValue) numFirstPages = 0;

            myUsedPages = new UsedPages(numFirstPages, numLastPages, false);
        }

        /// <summary>
        /// Looks for a separator sheet on each used page. A page counts as a separator when both
        /// barcode engines find a code, or when one does and the page's OCR text is close to the
        /// expected attachment marker. At the first such page, every source from that index on is
        /// removed and the search stops.
        /// </summary>
        private void AttachmentSeparation(FulltextEngine fulltextEngine)
        {
            // Both engines receive ExpectSeparatorBarcode, which reduces any content other than
            // "I" to an empty string. A non-empty Value below therefore means that code was read.
            using (BarcodeEngine barcodeEngineHorizontal = new BarcodeEngine(null, null, 3, ExpectSeparatorBarcode))
            {
                using (BarcodeEngine barcodeEngineVertical = new BarcodeEngine(null, null, 4, ExpectSeparatorBarcode))
                {
                    foreach (int pageIndex in runtimeDocument.GetUsedPageNumbers(ProjectBaseIEE.UsedPages.All()))
                    {
                        ProjectBaseIEE.UsedPages pages = new ProjectBaseIEE.UsedPages(new int[] { pageIndex });
                        int recognizedSeparators = 0;

                        BobStringResult respHor = new BobStringResult("dummy");
                        respHor = barcodeEngineHorizontal.Work(runtimeDocument, pages, null, true);
                        if (respHor.Value.Length > 0)
                        {
                            recognizedSeparators++;
                            trace.WriteFine(String.Format("Hor separator barcode '{0}' found on page {1}", respHor.Value, respHor.PageNumber));
                        }

                        BobStringResult respVer = new BobStringResult("dummy");
                        respVer = barcodeEngineVertical.Work(runtimeDocument, pages, null, true);
                        if (respVer.Value.Length > 0)
                        {
                            recognizedSeparators++;
                            trace.WriteFine(String.Format("Ver separator barcode '{0}' found on page {1}", respVer.Value, respVer.PageNumber));
                        }

                        if (recognizedSeparators == 1 && ConfirmAttachmentSheetText(fulltextEngine, pageIndex)) // only one barcode found, so check the attachment marker text
                            recognizedSeparators++;

                        if (recognizedSeparators >= 2)
                        {
                            // Removes the element at pageIndex until the list is no longer than
                            // pageIndex. With five sources and pageIndex 3, the sources at indices
                            // 3 and 4 are removed and three remain.
                            while (runtimeDocument.PoolDoc.Sources.Count > pageIndex)
                            {
                                runtimeDocument.PoolDoc.Sources.RemoveAt(pageIndex);
                            }
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs OCR on a fixed rectangle of the page. The page is accepted as an attachment sheet
        /// when fewer than 8 single-character edits separate that text from the expected marker
        /// text.
        /// </summary>
        private static bool ConfirmAttachmentSheetText(FulltextEngine fulltextEngine, int pageNumber)
        {
            string patchText = "\nPatchcode: 1\nBarcode Value: 'C'\n18.07.2007\n";
            Page p = fulltextEngine.WorkPage(pageNumber);
            DrabeTixOcrPage ocrPage = new DrabeTixOcrPage(p.DseFulltext, p.FileName, new System.Drawing.Rectangle(500, 1000, 1000, 1000), true);
            return BobApplication.Levenshtein(patchText, ocrPage.Content) < 8;
        }

        /// <summary>
        /// Returns the content only when it is exactly "I"; anything else, including lowercase "i",
        /// becomes an empty string.
        /// </summary>
        private static string ExpectSeparatorBarcode(string content)
        {
            if (content == "I") return content;
            return string.Empty;
        }

        protected void CreateOperatorNode(XmlDocument parameters, string bobFunction, string[] paramNames)
        {
            XmlNode customOperators = parameters.SelectSingleNode("/extract/custom_operator_set");
            XmlNode scenarioParameters = parameters.SelectSingleNode("/extract/scenario_parameter_set");
            XmlNode currentOperatorNode = null;
            foreach (string name in paramNames)
            {
                string[] parts = name.Split('/');
                string xpath = String.Format("*[@name='{0}']", parts[0]);
                if (parts.Length > 1)
                {
                    xpath += "/" + String.Format("*[@name='{0}']", parts[1]);
                }
                XmlNode paramNode = scenarioParameters?.SelectSingleNode(xpath);
                if (paramNode != null)
                {
                    if (currentOperatorNode == null)
                    {
                        XmlNode customOperatorNode = parameters.CreateElement("custom_operator");
                        customOperators.AppendChild(customOperatorNode);

                        XmlNode operatorNameNode = parameters.CreateElement("operator_name");
                        XmlText t = parameters.CreateTextNode(bobFunction);
                        operatorNameNode.AppendChild(t);
                        customOperatorNode.AppendChild(operatorNameNode);

                        currentOperatorNode = parameters.CreateElement("operator_parameter_set");
                        customOperatorNode.AppendChild(currentOperatorNode);
                    }
                    // Appends a clone, so the original parameter stays in scenario_parameter_set.
                    currentOperatorNode.AppendChild(paramNode.Clone());
                }
            }
        }

        /// <summary>
        /// One-time engine setup, called by Extract on its first run. It resolves the DSE
        /// assemblies, disposes and rebuilds the field normalizer, registers every function's
        /// engines, initializes the engine data and then each function in array order.
        /// </summary>
        protected virtual void InitApplication(string engineBaseDir, bool autorotate)
        {
            InitDSEApi();
            if (this.fieldNormalizer != null)
            {
                fieldNormalizer.Dispose();
            }

            InitFieldNormalizer();

            applicationData = RegisterEngines(engineBaseDir, autorotate);

            applicationData.GetFulltextEngine();
            applicationData.InitApplication();
            foreach (BobFunction item in this.BobFunctions)
            {
                trace.WriteFine("start InitRuntime: " + ((OutputField)item).Name);
                item.InitApplication(engineBaseDir);
                trace.WriteFine("end InitRuntime: " + ((OutputField)item).Name);
            }
        }

        /// <summary>
        /// Uses the cultures configured in NormFieldManager and falls back to Cultures joined by
        /// spaces, so {"de-DE","en-US"} becomes "de-DE en-US". NormFieldManager must be non-null
        /// when this runs.
        /// </summary>
        protected void InitFieldNormalizer()
        {
            string cultureList = NormFieldManager.Cultures;
            if (cultureList == null)  // fall back
            {
                cultureList = string.Join(" ", this.Cultures);
            }
            fieldNormalizer = new BobFieldRuleTransform(NormFieldManager, cultureList, saploginCulture);
        }

        /// <summary>
        /// Guards InitDSEApi so that the assembly resolver is set up at most once per instance.
        /// </summary>
        private bool initializedDSEApi;
        /// <summary>
        /// Preparation outside extraction. It registers engines under the sitemap path and prepares
        /// the engine data and each function with one shared context. When the RDA project file
        /// exists, it stores the file in the session for later InitDocument calls and rebuilds
        /// NormFieldManager from it.
        /// </summary>
        public void Prepare(string appName, string rdaProjectFile, string sitemapBasePath, DbConnection dbConn)
        {
            InitDSEApi();

            BobContext context = new BobContext(appName, sitemapBasePath);
            RegisterEngines(sitemapBasePath, false);
            trace.WriteFine("Prepare: fulltextManager");
            trace.WriteFine("Prepare: engineManager");
            applicationData.Prepare(context, dbConn);

            foreach (BobFunction item in BobFunctions)
            {
                trace.WriteFine("Prepare: " + ((OutputField)item).Name);
                item.Prepare(context, applicationData);
            }

            if (File.Exists(rdaProjectFile))
            {
                BobSession.Instance.RdaProjectFile = rdaProjectFile;
                NormFieldManager = new NormFieldManager(rdaProjectFile, false);
            }
        }

        /// <summary>
        /// Points the assembly resolver at the DSE bin folder next to the executing assembly, only
        /// on the first call for this instance.
        /// </summary>
        private void InitDSEApi()
        {
            if (!initializedDSEApi)
            {
                AssemblyResolver.Initialize(Path.GetFullPath(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), @"DSE\bin")));
                initializedDSEApi = true;
            }
        }

        /// <summary>
        /// Hook for subclasses. Extract runs it after WorkDocument and before the results are
        /// written into the pool; it is empty here.
        /// </summary>
        protected virtual void BobResultPostProcessing(BobRuntimeDocument bobDoc)
        {
        }

        /// <summary>
        /// Applies post-document rules that contain a column-sum check or a function sequence.
        /// Custom rules, whose group key ends in "_Cust", are merged over the standard ones and
        /// replace a standard rule for the same field name. For each result, the function's own
        /// field is checked first, then each sub-field of its group, and the matching pool field or
        /// nested field is transformed.
        /// </summary>
        protected virtual void DataPoolPostProcessing(BobRuntimeDocument bobDoc, BobFieldRuleTransform bfrt)
        {
            // Both the standard and the "_Cust" rule groups must exist in FieldRules, or the
            // indexer throws.
            Dictionary<string, FieldRule> fieldRules = bfrt.FieldRules[NormActionPoint.PostDocument.ToString()];
            foreach (KeyValuePair<string, FieldRule> rule in bfrt.FieldRules[NormActionPoint.PostDocument.ToString() + "_Cust"])
            {
                if (fieldRules.ContainsKey(rule.Key))
                {
                    fieldRules[rule.Key] = rule.Value;
                }
                else
                {
                    fieldRules.Add(rule.Key, rule.Value);
                }
            }
            foreach (KeyValuePair<BobFunction, BobResult> resultDictEntry in bobDoc.BobResultDict)
            {
                bool containsFunction = false;
                // Result keys are cast to OutputField and OutputGroup; BobFunction is assignable
                // to OutputGroup, which GetBobFunction also relies on.
                if (fieldRules.ContainsKey(((OutputField)resultDictEntry.Key).Name))
                {
                    foreach (RuleSequence rSeq in fieldRules[((OutputField)resultDictEntry.Key).Name].Sequences)
                    {
                        if (rSeq is FieldSequenceCheckColumnSum || rSeq is FieldSequenceFunction)
                        {
                            containsFunction = true;
                            break;
                        }
                    }
                }
                if (containsFunction)
                {
                    bfrt.Transform(bobDoc.PoolDoc.Fields[((OutputField)resultDictEntry.Key).Name], NormActionPoint.PostDocument);
                }
                // Sub-fields go through the same sequence test as the top-level field. A match
                // transforms the nested pool field found under the function's field.
                for (int i = 0; i < ((OutputGroup)resultDictEntry.Key).Fields.Count; i++)
                {
                    OutputField item = ((OutputGroup)resultDictEntry.Key).Fields[i];
                    containsFunction = false;
                    if (fieldRules.ContainsKey(item.Name))
                    {
                        foreach (RuleSequence rSeq in fieldRules[item.Name].Sequences)
                        {
                            if (rSeq is FieldSequenceCheckColumnSum || rSeq is FieldSequenceFunction)
                            {
                                containsFunction = true;
                                break;
                            }
                        }
                    }
                    if (containsFunction)
                    {
                        bfrt.Transform(bobDoc.PoolDoc.Fields[((OutputField)resultDictEntry.Key).Name].Fields[item.Name], NormActionPoint.PostDocument);
                    }
                }
            }
        }

        /// <summary>
        /// Serializes the results read back from the pool's first document, labelled with the pool
        /// name.
        /// </summary>
        public XmlDocument GetCloudResult(DataPool pool)
        {
            trace.WriteFinest("BobApplication:GetCloudResult begin");
            XmlDocument retVal = IXRARIX.Base.BaseHelper.Serialize(new BobCloudResult(ConvertToBobResults(pool.RootNode.Documents[0]), pool.Name), true);
            trace.WriteFinest("BobApplication:GetCloudResult end");
            return retVal;
        }

        public void ToDataPool(XmlDocument cloudresult, DataPool pool)
        {
            ToDataPool(cloudresult, pool, null);
        }

        /// <summary>
        /// Deserializes a cloud result, and each function that finds a result under its own name
        /// rebuilds a BobResult from it; functions without one are skipped. The resulting fields
        /// are added to the first document. When a normalizer is given, post-document rules are
        /// then applied through a temporary runtime document.
        /// </summary>
        public void ToDataPool(XmlDocument cloudresult, DataPool pool, BobFieldRuleTransform bfrt)
        {
            BobCloudResult crs = (BobCloudResult)IXRARIX.Base.BaseHelper.Deserialize(cloudresult.InnerXml, typeof(BobCloudResult));

            Dictionary<BobFunction, BobResult> bobResultList = new Dictionary<BobFunction, BobResult>();
            foreach (BobFunction function in BobFunctions)
            {
                SerializationResult serResult = crs.GetResult(((OutputField)function).Name);
                if (serResult != null)
                {
                    BobResult bobResult = function.ReadCloudResult(serResult);

                    bobResultList.Add(function, (BobResult)bobResult);
                }
            }

            var fields = ToDataPool(bobResultList, pool.RootNode.Documents[0]);
            foreach (var f in fields)
            {
                // Fields are added, not replaced, unlike the ImportFields step in Extract.
                pool.RootNode.Documents[0].Fields.Add(f);
            }
            if (bfrt != null)
            {
                BobRuntimeDocument bobDoc = new BobRuntimeDocument(pool.RootNode.Documents[0]);
                bobDoc.BobResultDict = bobResultList;
                this.DataPoolPostProcessing(bobDoc, bfrt);
            }
        }

        /// <summary>
        /// Collects the pool fields produced by each function, in the dictionary's enumeration
        /// order.
        /// </summary>
        protected IEnumerable<Field> ToDataPool(Dictionary<BobFunction, BobResult> bobResultList, Document doc)
        {
            List<DrabeTix.Data.Xml.Field> fields = new List<Field>();

            foreach (BobFunction function in bobResultList.Keys)
            {
                BobResult bobResult = bobResultList[function];
                trace.WriteFine(String.Format("start ToDataPool for bobFunction {0}", bobResult.Name));
                var retArr = function.ToDataPool(bobResult, doc).ToArray();
                trace.WriteFine(String.Format("end ToDataPool for bobFunction {0}", bobResult.Name));
                fields.AddRange(retArr);
            }
            return fields;
        }

        /// <summary>
        /// Creates its own cache folder under the temp path, named from the profile, the session
        /// and a new GUID. It makes that folder the global DataPool cache folder and runs the full
        /// Extract with the engine templates found next to the assembly.
        /// </summary>
        public virtual BobRuntimeDocument Extract(IXRARIX.Base.Content[] inputImages, Repository.IRepo repo, string profileID, string sessionID, string requestID, XmlDocument parameters, bool useSplitter, string dseCacheDir = null)
        {
            string engineCacheDir = Path.GetTempPath();
            CacheBase cacheManager = new DrabeTix.Runtime.Processor.CacheBase();
            cacheManager.Init(engineCacheDir, 32, CacheLifetime.NonBuffered, "IEECache", string.Format("{0}_{1}_{2}", profileID, sessionID, System.Guid.NewGuid().ToString("N")));
            DrabeTix.Data.Xml.DataPool.CacheFolder = cacheManager.CacheDirectory;
            this.LastCacheDir = cacheManager.CacheDirectory;
            cacheManager.Clear();
            string engineBaseDir = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "pluginsBob", "BobTemplates");
            try
            {
                return Extract("BobApp", inputImages, repo, profileID, sessionID, requestID, engineBaseDir, cacheManager.CacheDirectory, dseCacheDir, null, parameters, useSplitter);
            }
            finally
            {
                // The finally block runs after success and after an exception alike.
                File.WriteAllText(cacheManager.CacheDirectory + @"\result.xml", ""); //console expects result.xml in every case => create an empty one in case of error
            }
        }

        /// <summary>
        /// Makes InitApplication run only on the first Extract of this instance. Later calls reuse
        /// those engines, and the useSplitter value from the first call also stays the autorotate
        /// setting.
        /// </summary>
        private bool initializedForRuntime;

        /// <summary>
        /// Full extraction pipeline: evaluate contents into a pool, initialize the document, run
        /// layout analysis, run the functions, post-process, write fields and raw values, end the
        /// document, and store cloudResult.xml and inputParams.xml in the cache folder. When it
        /// returns, imageTransformationDatas holds the transformation of each root source for
        /// GetAllFulltexts.
        /// </summary>
        public BobRuntimeDocument Extract(string outputChannelName, IXRARIX.Base.Content[] inputContents, Repository.IRepo repo, string profileID, string sessionID, string requestID, string engineBaseDir, string cacheDirectory, string dseCacheDir, DataPool pool, XmlDocument parameters, bool useSplitter)
        {
            if (!initializedForRuntime)
            {
                InitApplication(engineBaseDir, useSplitter);
                initializedForRuntime = true;
            }

            // The page limits must be known before the used-page union is computed for content
            // evaluation and the splitter.
            ConsiderPageLimitations(parameters);
            UsedPages fulltextUsedPages = this.GetUsedPagesForAllFields();
            pool = EvaluateContents(pool, inputContents, fulltextUsedPages, cacheDirectory, useSplitter);

            //rename doc channel and create extract result doc for every input image
            DrabeTix.Data.Xml.Document doc = pool.RootNode.Documents[0];
            // The document is renamed to the output channel, and each of its sources is cloned
            // into the pool's root source list, which later supplies imageTransformationDatas.
            doc.Rename(outputChannelName);
            foreach (DrabeTix.Data.Xml.Source source in doc.Sources)
            {
                pool.RootNode.Sources.Add((DrabeTix.Data.Xml.Source)((DataNode)source).Clone());
            }

            BobRuntimeDocument runtimeDoc = InitDocument(repo, profileID, requestID, pool, engineBaseDir, dseCacheDir, parameters, inputContents);

            //run layout analysis
            if (applicationData.ZENRATOREngine != null)
            {
                // Layout analysis runs only when a ZENRATOR engine was registered. The template is
                // assigned first, through the runtimeDocument field, which InitDocument set to the
                // same object as runtimeDoc.
                GetTemplate(runtimeDocument, profileID, requestID, false, repo);
                applicationData.ZENRATOREngine.WorkDocument(runtimeDoc, profileID, requestID);
            }

            // Results are computed only after layout analysis, so functions can see the template
            // the ZENRATOR engine assigned.
            runtimeDoc.BobResultDict = WorkDocument();

            trace.WriteFine("starting BobResultPostProcessing");
            BobResultPostProcessing(runtimeDoc);
            trace.WriteFine("ending BobResultPostProcessing");

            IEnumerable<Field> resultFields = this.ToDataPool(runtimeDoc.BobResultDict, runtimeDoc.PoolDoc);
            trace.WriteFine("start ImportFields");

            // Any existing pool field with a result's name is replaced by the imported new field.
            ImportFields(runtimeDoc.PoolDoc, resultFields);

            trace.WriteFine("starting SolutionPostProcessing");
            DataPoolPostProcessing(runtimeDoc, fieldNormalizer);
            trace.WriteFine("ending SolutionPostProcessing");

            trace.WriteFine("start writing __RawValue");
            // Runs after post-processing, so fields still lacking a raw-value annotation receive
            // their post-processed value.
            WriteDefaultRawValueAnnotations(pool, runtimeDoc.PoolDoc);
            trace.WriteFine("end writing __RawValue");

            BobResult[] results = runtimeDoc.BobResultDict.Select(x => x.Value).ToArray();
            // EndDocument clears runtimeDocument, so nothing after this call reads that field.
            this.EndDocument(profileID, sessionID, requestID, runtimeDoc, results);

            XmlDocument result = IXRARIX.Base.BaseHelper.Serialize(new BobCloudResult(results, "ExtractionResult"), true);

            // Written indented and in UTF-8 into the cache folder.
            using (var xmlWriter = new XmlTextWriter(Path.Combine(cacheDirectory, "cloudResult.xml"), System.Text.Encoding.UTF8)
            {
                Formatting = Formatting.Indented
            })
                result.Save(xmlWriter);

            if (parameters != null)
            {
                using (var xmlWriter = new XmlTextWriter(Path.Combine(cacheDirectory, "inputParams.xml"), System.Text.Encoding.UTF8)
                {
                    Formatting = Formatting.Indented
                })
                    parameters.Save(xmlWriter);
            }
            // Recorded after EndDocument; InitDocument emptied this array earlier in the call.
            this.imageTransformationDatas = new DrabeTix.Data.Xml.TransformationData[pool.RootNode.Sources.Count];
            for (int i = 0; i < pool.RootNode.Sources.Count; i++)
            {
                this.imageTransformationDatas[i] = pool.RootNode.Sources[i].PageInstance.Transformation;
            }
            return runtimeDoc;
        }

        /// <summary>
        /// Appends page image info to the drabetix root. It uses the resolution from
        /// result/image/resolution when present and 0 for both axes otherwise. The document's root
        /// element must be named drabetix, and x and y must hold integers when resolution exists.
        /// </summary>
        private void AddImageTransformationData(XmlDocument xmlDoc, DrabeTix.Data.Xml.TransformationData trData, int pageNo)
        {
            XmlNode drabetixNode = xmlDoc.SelectSingleNode("drabetix");
            int resX = 0;
            int resY = 0;
            XmlNode resNode = drabetixNode.SelectSingleNode("result/image/resolution");
            if (resNode != null)
            {
                resX = int.Parse(resNode.SelectSingleNode("x").InnerText);
                resY = int.Parse(resNode.SelectSingleNode("y").InnerText);
            }
            drabetixNode.AppendChild(FulltextEngine.WriteImageInfo(xmlDoc, trData, resX, resY, pageNo));
        }

        /// <summary>
        /// Gives every top-level field and every cell of table fields a raw-value annotation.
        /// </summary>
        private static void WriteDefaultRawValueAnnotations(DataPool pool, Document doc)
        {
            foreach (Field field in doc.Fields)
            {
                WriteDefaultRawValue(field);

                Table table = field as Table;
                if (table == null)
                    continue;

                foreach (TableRow row in table.Rows)
                {
                    foreach (Field cell in row.Fields)
                    {
                        WriteDefaultRawValue(cell);
                    }
                }
            }
        }

        /// <summary>
        /// Keeps an existing annotation; otherwise the field's current value is stored as its raw
        /// value.
        /// </summary>
        private static void WriteDefaultRawValue(Field field)
        {
            if (field.Annotations[BobResult.RawValueAnnotation] == null)
                field.Annotations.Add(new Annotation(field.OwnerDataPool, BobResult.RawValueAnnotation, field.Value));
        }

        /// <summary>
        /// Replaces fields by name: an existing field with the same name is removed before the new
        /// field is imported into the document's pool and added.
        /// </summary>
        private static void ImportFields(Document doc, IEnumerable<Field> poolResultFields)
        {
            foreach (Field newField in poolResultFields)
            {
                IField oldField = doc.Fields[newField.Name];
                if (oldField != null)
                    doc.Fields.Remove(oldField);

                Field importedField = (Field)doc.OwnerDataPool.ImportNode(newField);
                doc.Fields.Add(importedField);
            }
        }

        /// <summary>
        /// Sets the fulltext engine's DSE operator list, or null when performAllDseOperators is
        /// true.
        /// </summary>
        private void ConsiderDSEOperators(Dictionary<string, UsedPages> DSEOperatorList)
        {
            if (performAllDseOperators)
            {
                applicationData.GetFulltextEngine().DSEOperatorList = null;
                return;
            }
            applicationData.GetFulltextEngine().DSEOperatorList = DSEOperatorList;
        }

        /// <summary>
        /// Runs each function in order over the pages it needs, limited to the document-wide page
        /// set. Empty results of required fields are marked Retracted. An exception from any
        /// function is traced and rethrown, so none of the results from this call are returned.
        /// </summary>
        public virtual Dictionary<BobFunction, BobResult> WorkDocument()
        {
            UsedPages fulltextUsedPages = this.GetUsedPagesForAllFields();

            var bobResults = new Dictionary<BobFunction, BobResult>();

            try
            {
                foreach (BobFunction item in this.BobFunctions)
                {
                    trace.WriteFine(String.Format("start WorkDocument for bobFunction {0}", ((OutputField)item).Name));
                    // The page set is cloned so that And does not change the function's own
                    // parameters.
                    UsedPages used = item.BobFunctionParams.UsedPages.Clone();
                    used.And(fulltextUsedPages);
                    BobResult bobResult = item.WorkDocument(applicationData, used, this.Cultures, null);
                    // Example: a NotNull field whose result prints as an empty string becomes
                    // Retracted, while an optional field with an empty result keeps its state.
                    if (String.IsNullOrEmpty(bobResult.ToString()) && ((OutputField)item).CommonProperties != null && ((OutputField)item).CommonProperties.NotNull)
                    {
                        bobResult.State = BobResultState.Retracted;
                    }
                    bobResults.Add(item, bobResult);
                    trace.WriteFine(String.Format("end WorkDocument for bobFunction {0}", ((OutputField)item).Name));
                }
            }
            catch (Exception ex)
            {
                trace.WriteError("BobApplication:WorkDocument : " + ex.ToString());
                throw;
            }
            return bobResults;
        }

        /// <summary>
        /// Builds the pool to process. Any plain-text content switches to text mode, where every
        /// content must be plain text and unnamed contents get "plainText.txt". In text mode the
        /// pool gets a document without written pages. Otherwise the splitter processes only the
        /// first content, or every content is written out as one page.
        /// </summary>
        public static DataPool EvaluateContents(DataPool pool, IXRARIX.Base.Content[] inputContents, UsedPages usedPages, string cacheDir, bool useSplitter)
        {
            trace.WriteFine("entering EvaluateContents");
            DataPool processableDataPool;
            if (inputContents.Any(x => x.MimeType == ("text/plain")))
            {
                foreach (var inputContent in inputContents)
                {
                    if (inputContent.MimeType != "text/plain")
                    {
                        trace.WriteError("Mixed input of plain text and images not supported!");
                        throw new Exception("Mixed input of plain text and images not supported!");
                    }
                    if (String.IsNullOrEmpty(inputContent.FileName))
                    {
                        inputContent.FileName = "plainText.txt";
                    }
                }
                processableDataPool = BuildImageSources(inputContents, cacheDir, false);
            }
            else if (useSplitter)
                processableDataPool = CallSplitter(pool, inputContents[0], cacheDir, usedPages);
            else
                processableDataPool = BuildImageSources(inputContents, cacheDir, true);
            trace.WriteFine("leaving EvaluateContents");
            return processableDataPool;
        }

        /// <summary>
        /// Configures the splitter for the single country UnitedStates, with no upright image,
        /// binary imaging, and the page limits as stop and last-page settings. It creates a pool
        /// when none is passed, adds a document named "doc" with the content as image source, and
        /// lets the splitter transform it into cacheDir.
        /// </summary>
        private static DataPool CallSplitter(DataPool pool, IXRARIX.Base.Content image, string cacheDir, UsedPages usedPages)
        {
            trace.WriteFine("entering CallSplitter");
            using (DrabeTix.Splitter.Splitter splitter = new DrabeTix.Splitter.Splitter())
            {
                string[] countryNames = new string[] {
                "UnitedStates"
            };

                List<RsoApi.Language> languages = new List<RsoApi.Language>();
                foreach (string countryName in countryNames)
                {
                    languages.Add(LanguageKnowledge.Instance.GetLanguageByName(countryName));
                }

                SplitterSettings splitterSettings = new SplitterSettings
                {
                    Countries = languages,
                    CreateUprightImage = false,
                    IppMode = ImagingMode.IPP_BIN,
                    StopSplitPage = usedPages.NumFirstPages,
                    SplitLastPages = usedPages.NumLastPages
                };
                splitter.Configure(splitterSettings);

                if (pool == null)
                    pool = new DataPool();

                DrabeTix.Data.Xml.Document doc = new DrabeTix.Data.Xml.Document(pool, "doc");
                DrabeTix.Data.Xml.ImageSource imageSource = new DrabeTix.Data.Xml.ImageSource(pool, image.FileName, image.BinaryData, false);
                doc.Sources.Add(imageSource);
                pool.RootNode.Documents.Add(doc);

                splitter.Transform(pool, cacheDir);
            }
            trace.WriteFine("leaving CallSplitter");

            return pool;
        }

        /// <summary>
        /// Sets the global cache folder to path. With writeContents it creates one image source
        /// named after the first content and one page per content, numbered from 1. Each page's
        /// bytes are written to &lt;cache&gt;/&lt;pageId&gt;.tif and added as the OCR image
        /// variant. Without writeContents the document has no sources.
        /// </summary>
        private static DataPool BuildImageSources(IXRARIX.Base.Content[] images, string path, bool writeContents)
        {
            DataPool retVal = new DataPool();
            DataPool.CacheFolder = path;
            DrabeTix.Data.Xml.Document mydoc = new DrabeTix.Data.Xml.Document(retVal, "doc");
            if (writeContents)
            {
                ImageSourceInstance sic = (ImageSourceInstance)new DrabeTix.Data.Xml.ImageSource(retVal, images[0].FileName).Instance;
                int pageNumber = 0;
                foreach (IXRARIX.Base.Content ip in images)
                {
                    PageInstance pi = sic.CreatePageInstance(pageNumber + 1);
                    mydoc.Sources.Add(pi.GetSource());
                    // DSE hat probleme mit TIFF in memory
                    //location of the input image - has to be a tif file
                    string fileName = Path.Combine(DataPool.CacheFolder, pi.Id + ".tif");
                    File.WriteAllBytes(fileName, ip.BinaryData);
                    ImageVariantInstance ii = new ImageVariantInstance(retVal, fileName, SourceInstance.DefaultVariantName_OcrImage)
                    {
                        Producer = "Splitter"
                    };

                    pi.Variants.Add(ii);
                    pageNumber++;
                }
            }
            retVal.RootNode.Documents.Add(mydoc);
            return retVal;
        }

        /// <summary>
        /// Factory for the runtime document, copying the cache dir, repository, engine dir and
        /// classifier into it; subclasses can return a derived type.
        /// </summary>
        protected virtual BobRuntimeDocument CreateBobDoc(Document doc, string dseCacheDir, Repository.IRepo repo, string engineBaseDir, BobOcrClassifierType bobOcrClassifier)
        {
            return new BobRuntimeDocument(doc)
            {
                DseCacheDir = dseCacheDir,
                Repo = repo,
                EngineBaseDir = engineBaseDir,
                BobOcrClassifier = bobOcrClassifier
            };
        }

        /// <summary>
        /// Union of every function's page needs, restricted to the page limits and then widened by
        /// the required minimum. The minimum therefore survives even very strict limits.
        /// </summary>
        public UsedPages GetUsedPagesForAllFields()
        {
            UsedPages usedPagesForAllFields = new UsedPages(true);

            foreach (var function in this.BobFunctions)
            {
                usedPagesForAllFields.Or(function.BobFunctionParams.UsedPages);
            }
            usedPagesForAllFields.And(myUsedPages);
            usedPagesForAllFields.Or(UsedPages.RequiredMinimum());
            return usedPagesForAllFields;
        }

        /// <summary>
        /// For each source without a fulltext variant, looks for a file beside the source URL with
        /// the given extension, so page1.tif becomes page1.xml. When that file exists, its bytes
        /// are embedded as the fulltext variant; missing files are skipped.
        /// </summary>
        protected void EmbedAllFulltexts(BobRuntimeDocument bobDoc, string extension)
        {
            Document doc = bobDoc.PoolDoc;
            DataPool pool = doc.OwnerDataPool;
            foreach (DrabeTix.Data.Xml.Source source in doc.Sources)
            {
                PageInstance pageInstance = (PageInstance)source.Instance;
                if (pageInstance.SelectInstance(SourceInstance.DefaultVariantName_FullText) == null)
                {
                    // file name relative
                    string fullTextFile = Path.ChangeExtension(source.Url, extension);
                    FullTextVariantInstance fti = new FullTextVariantInstance(pool, pageInstance.Id, fullTextFile, "xml", SourceInstance.DefaultVariantName_FullText);
                    if (File.Exists(fullTextFile))
                    {
                        using (FileStream fs = new FileStream(fullTextFile, FileMode.Open, FileAccess.Read))
                        {
                            byte[] bytes = new byte[fs.Length];
                            fs.Read(bytes, 0, (int)fs.Length);
                            fti.MakeEmbedded(pageInstance.Id, bytes);
                        }
                        pageInstance.Variants.Add(fti);
                    }
                }
            }
        }

        /// <summary>
        /// Creates engine data from the autorotate flag, base dir, classifier and start IPJ, stores
        /// it in applicationData, and lets each function register its engines there.
        /// </summary>
        private ApplicationData RegisterEngines(string engineBaseDir, bool autorotate)
        {
            FulltextParams param = new FulltextParams { Autorotate = autorotate, EngineBaseDir = engineBaseDir, Classifier = this.BobOcrClassifier, StartIpj = this.GetStartIpj() };
            applicationData = new ApplicationData(param);
            foreach (BobFunction item in BobFunctions)
            {
                trace.WriteFine("start GetEngines " + ((OutputField)item).Name);
                item.RegisterEngines(applicationData);
                trace.WriteFine("end GetEngines " + ((OutputField)item).Name);
            }

            return applicationData;
        }

        /// <summary>
        /// Learns from validated results of a stored request. It needs FileContent temp data with
        /// stored recognition results and returns early otherwise. It reads the layout reference
        /// from the export header and updates the layout models, then completes the validated
        /// results. Each learning-enabled function with both a recognized and a validated result
        /// then learns, and the model cache is saved at the end.
        /// </summary>
        public void Learn(Repository.IRepo repo, string profileID, string sessionID, string requestID, BobCloudResult valResults)
        {
            trace.WriteFinest("Start BobApplication:Learn");
            if (trace.IsFinestEnabled)
            {
                string valResultsSer = IXRARIX.Base.BaseHelper.Serialize(valResults, true).InnerXml;
                trace.WriteFinest(string.Format("Learning data for profile '{0}', session '{1}', request '{2}': {3}", profileID, sessionID, requestID, valResultsSer));
            }

            Dictionary<TmpDataType, FB_TempPool> tmps = repo.GetTemp(profileID, sessionID, requestID);
            // Without a FileContent entry there is nothing to learn from; only a warning is
            // traced.
            if (!tmps.Keys.Any(t => t == TmpDataType.FileContent))
            {
                trace.WriteWarning("No temp data found for session " + sessionID + ", profile " + profileID);
                return;
            }
            var tmp = tmps[TmpDataType.FileContent];
            ZENRATOR_ExportData_CSV zenratorExportCsv = new ZENRATOR_ExportData_CSV(tmp.PoolChar);
            if (string.IsNullOrEmpty(zenratorExportCsv.BobResults))
            {
                return;
            }
            // The normalizer is rebuilt so that Complete and each function's Learn use the current
            // NormFieldManager cultures.
            InitFieldNormalizer();

            tmps.TryGetValue(TmpDataType.MetaData, out FB_TempPool metaData);
            tmps.TryGetValue(TmpDataType.ExportLayout, out FB_TempPool layout);

            if (layout != null)
            {
                // Layout binary data is copied into the file-content pool before tempPoolExt reads
                // that pool below.
                tmp.PoolBin = layout.PoolBin;
            }

            Dictionary<string, string> metaDataNames = new Dictionary<string, string>();
            if (metaData != null)
            {
                metaDataNames = ParseMetaDataJSON(metaData.PoolChar);
            }

            var zenratorExportReader = new ZENRATOR_ExportData_CSV_Reader(zenratorExportCsv.ExportDataCSV);
            string reference = zenratorExportReader.GetCField("Header", "__Ref").RawValue;
            // The header field __RelTriVer must hold an integer; any non-zero value sets the flag.
            bool isReverseTrimVert = int.Parse(zenratorExportReader.GetCField("Header", "__RelTriVer").RawValue) != 0;
            var bobResults = (BobResult[])IXRARIX.Base.BaseHelper.Deserialize(zenratorExportCsv.BobResults, typeof(BobResult[]));

            string JStr_ValData = IXRARIX.Base.BaseHelper.Serialize(valResults, false).InnerXml;
            tmps.TryGetValue(TmpDataType.LayoutModel, out FB_TempPool oldTemp);
            // Must be assigned before PrepareUpdateModels, which receives the GetTemplate method
            // group; the learn-mode templating input reads ZENRATOR_Data.
            ZENRATOR_Data = new ZENRATOR_ExportData_CSV_Reader(zenratorExportCsv.ExportDataCSV);
            // Returns the layout reference to use from here on. The model cache is loaded for that
            // reference, and an empty reference only produces a trace.
            reference = FB_FrameWork.PrepareUpdateModels(oldTemp, profileID, sessionID, requestID, reference, GetTemplate, isReverseTrimVert, zenratorExportCsv, JStr_ValData, repo);
            repo.LoadModelCache(profileID, requestID, RepoCacheState.ReadWrite, reference);
            if (reference == "")
            {
                trace.WriteFine(string.Format("No layout found for profile '{0}', sessionID '{1}', request '{2}' -> Some algorithms will not learn from this document.", profileID, sessionID, requestID));
            }

            var tempPoolExt = new ZENRATOR_TempReaderExt(tmp);
            foreach (var bobFunc in BobFunctions)
            {
                if (bobFunc.BobFunctionParams.Learning)
                {
                    // Recognized results are matched by name, and only the first match is passed
                    // to Learn.
                    var bobRes = bobResults.Where(x => x.Name == bobFunc.Name).ToArray();
                    if (bobRes.Any())
                    {
                        var valRes = valResults.GetResult(((OutputField)bobFunc).Name);
                        if (valRes != null)
                        {
                            BobResult valBobResult = bobFunc.ReadCloudResult(valRes);
                            // The validated result gets missing raw values filled from the temp
                            // data before it serves as the learning target.
                            valBobResult = Complete(valBobResult, tempPoolExt);
                            bobFunc.Learn(bobRes[0], tempPoolExt, valBobResult, reference, fieldNormalizer);
                        }
                    }
                }
            }
            // Saves what the functions put into the model cache under this reference.
            SaveModelCache(repo, profileID, requestID, reference);
            trace.WriteFinest("End BobApplication:Learn");
        }

        /// <summary>
        /// Assigns the document template from its page count and Asian flag; virtual so that
        /// subclasses can change the lookup.
        /// </summary>
        protected virtual void GetTemplate(BobRuntimeDocument runtimeDoc, string profileID, string requestID, bool learn, Repository.IRepo repo)
        {
            runtimeDoc.Template = GetTemplate(profileID, requestID, repo, runtimeDoc.PoolDoc.Sources.Count, runtimeDoc.Asian, learn);
        }

        /// <summary>
        /// learn selects the templating input source. The cache is locked for a LocalRepo only when
        /// learning, and always for any other repository.
        /// </summary>
        private string GetTemplate(string profileID, string requestID, Repository.IRepo repo, int numPages, bool asian, bool learn)
        {
            FB_FrameWork.DlgGetTemplatingInput inputDlg = null;
            if (learn)
            {
                inputDlg = GetTemplatingInputLearn;
            }
            else
            {
                inputDlg = GetTemplatingInputExtract;
            }

            bool lockCache = (repo is Repository.LocalRepo) ? learn : true;

            return FB_FrameWork.GetOrCreateLayout(profileID, requestID, inputDlg, repo, numPages, asian, lockCache);
        }

        /// <summary>
        /// Uses the plain text of an existing page result when present, and otherwise runs WorkPage
        /// to get the page's DSE fulltext.
        /// </summary>
        private CompactField[] GetTemplatingInputExtract(int page)
        {
            FulltextEngine engine = applicationData.GetFulltextEngine();
            CompactField[] words = new CompactField[0];
            if (engine.GetPageResult(page)?.PlainText != null)
            {
                words = FB_FrameWork.BuildTemplatingInput(engine.GetPageResult(page).PlainText, page);
            }
            else
            {
                words = FB_FrameWork.BuildTemplatingInput(engine.WorkPage(page).DseFulltext, page);
            }
            return words;
        }

        /// <summary>
        /// Reads the raw words of one page from the static reader, which Learn must have assigned
        /// first.
        /// </summary>
        private static CompactField[] GetTemplatingInputLearn(int page)
        {
            return ZENRATOR_Data.GetRawWords(page, page, 1500).ToArray();
        }

        /// <summary>
        /// Stamps every pending model parameter with the profile, saves the cache, then clears the
        /// static list so that the next save starts empty.
        /// </summary>
        public static void SaveModelCache(Repository.IRepo repo, string profileID, string requestID, string layout)
        {
            foreach (var x in RepoCache.FbParamList)
            {
                x.AppName = profileID;
            }
            repo.SaveModelCache(profileID, requestID, RepoCacheState.ReadWrite, layout);
            RepoCache.FbParamList.Clear();
        }

        /// <summary>
        /// Fills missing raw values of a validated result from temp data. For tables, only cells
        /// with an empty raw value and a non-empty zone are replaced. For amount blocks, the
        /// totals, the net amount and each tax block's total, net, VAT amount and rate are
        /// completed in place. Any other result is replaced by what Complete returns.
        /// </summary>
        private BobResult Complete(BobResult recResult, ZENRATOR_TempReaderExt tempReader)
        {
            if (recResult is BobTableResult)
            {
                foreach (var recTableRow in (recResult as BobTableResult).Items)
                {
                    for (int i = 0; i < recTableRow.Cells.Length; i++)
                    {
                        if (string.IsNullOrEmpty(recTableRow.Cells[i].RawResult))
                        {
                            if (!recTableRow.Cells[i].Zone.IsEmpty)
                            {
                                recTableRow.Cells[i] = FieldCompletion.CompleteRawvalue(recTableRow.Cells[i], tempReader);
                                trace.WriteFinest(string.Format("Complete added rawValue '{0}' for normedValue '{1}' to field {2}", recTableRow.Cells[i].RawResult, recTableRow.Cells[i].ToString(), recTableRow.Cells[i].Name));
                            }
                        }
                    }
                }
            }
            else if (recResult is BobAmountBlockResult)
            {
                BobAmountBlockResult recAB = recResult as BobAmountBlockResult;
                FieldCompletion.Complete(recAB.TotalAmount, recResult.Name, tempReader, fieldNormalizer);
                FieldCompletion.Complete(recAB.NetAmount, recResult.Name, tempReader, fieldNormalizer);
                foreach (BobTaxBlock recTB in recAB.TaxBlocks)
                {
                    FieldCompletion.Complete(recTB.TotalAmount, recResult.Name, tempReader, fieldNormalizer);
                    FieldCompletion.Complete(recTB.NetAmount, recResult.Name, tempReader, fieldNormalizer);
                    FieldCompletion.Complete(recTB.VatAmount, recResult.Name, tempReader, fieldNormalizer);
                    FieldCompletion.Complete(recTB.VatRate, recResult.Name, tempReader, fieldNormalizer);
                }
            }
            else
            {
                recResult = FieldCompletion.Complete(recResult, "", tempReader, fieldNormalizer);
            }

            return recResult;
        }

        /// <summary>
        /// Adjusts the back-page thresholds of a layout from the validated pages. Each validated
        /// page that is not digit-heavy and has more characters than the first threshold raises
        /// that threshold. If the page also exceeds the second threshold and the alpha percentage,
        /// whichever rate is smaller is raised as well. The result is stored back under "BackPage".
        /// </summary>
        private static void LearnTermsConditions(FB_TempPool tempPool, string layout, string strValData)
        {
            // Page numbers from every page_number attribute of the validation data. They are
            // 1-based, which is why the loop below tests page + 1.
            IEnumerable<int> valsPage = XElement.Parse(strValData).Descendants().
                            SelectMany(d => d.Attributes("page_number")).
                            Select(a => int.Parse(a.Value)).Distinct();
            ZenratorBaseFunctions zenratorCbf = new ZenratorBaseFunctions();

            FB_Param param1 = zenratorCbf.GetOptParamStr(layout, "BackPage");
            BackPageModel parameters = new BackPageModel();
            // When the layout has no parameters yet, defaults of 1000, 400 and 50 are stored and
            // read back, so param1 is non-null below.
            if (param1 == null)
            {
                parameters.MinSkipPageChars1 = 1000;
                parameters.MinSkipPageChars2 = 400;
                parameters.MinAlphaCharsPercent = 50;
                string par1Str = ZENRATOREngine.SerializeJStr(parameters);
                zenratorCbf.SetOptParamStr(par1Str, layout, "BackPage");
                param1 = zenratorCbf.GetOptParamStr(layout, "BackPage");
            }
            ZENRATOR_TempReaderExt kibBOBSand = new ZENRATOR_TempReaderExt(tempPool);
            parameters = ZENRATOREngine.DeSerializeJStr<BackPageModel>(param1.ParamChar);
            for (int page = 0; page < kibBOBSand.GetD_PageDataCount(); page++)
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(kibBOBSand.GetD_PageData(page));
                XmlNode pageText = xmlDoc.SelectSingleNode("/drabetix/result[1]/belravel[1]/ocr[1]/value[1]/text()");
                if (pageText != null)
                {
                    int chars;
                    int chars_alpha;
                    int chars_Digit;
                    int chars_Freez;
                    int chars_Other;
                    bool highDigit;

                    ZENRATOREngine.GetCharacterClasses(pageText.Value, out chars, out chars_alpha, out chars_Digit, out chars_Freez, out chars_Other, out highDigit);
                    if (valsPage.Contains(page + 1) && !highDigit)
                    {
                        // Example: 2000 characters, 1600 of them alphabetic, give 80 percent.
                        // MinSkipPageChars1 1000 becomes 2200. rateLow is (2000-400)*100/2000 = 80
                        // and rateHigh is (80-50)*100/80 = 37, so MinAlphaCharsPercent becomes 80
                        // + 8 = 88.
                        int percent_alpha = (chars_alpha * 100) / chars;
                        if (chars > parameters.MinSkipPageChars1)
                        {
                            parameters.MinSkipPageChars1 = chars + (chars / 10);
                            if (chars > parameters.MinSkipPageChars2 && percent_alpha > parameters.MinAlphaCharsPercent)
                            {
                                int rateLow = ((chars - parameters.MinSkipPageChars2) * 100) / chars;
                                int rateHigh = ((percent_alpha - parameters.MinAlphaCharsPercent) * 100) / percent_alpha;
                                if (rateLow <= rateHigh)
                                {
                                    parameters.MinSkipPageChars2 = chars + (chars / 10);
                                }
                                else if (rateHigh <= rateLow)
                                {
                                    parameters.MinAlphaCharsPercent = percent_alpha + (percent_alpha / 10);
                                }
                            }
                        }
                    }
                }
            }
            string par1StrRez = ZENRATOREngine.SerializeJStr(parameters);
            zenratorCbf.SetOptParamStr(par1StrRez, layout, "BackPage");
        }

        /// <summary>
        /// Parses JSON into a string dictionary. Invalid JSON is traced at the finest level and
        /// yields an empty dictionary instead of an exception.
        /// </summary>
        private static Dictionary<string, string> ParseMetaDataJSON(string metaDataJSON)
        {
            Dictionary<string, string> returnStrings = null;
            using (MemoryStream ms = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(metaDataJSON.ToCharArray())))
            {
                System.Runtime.Serialization.Json.DataContractJsonSerializer ser = new System.Runtime.Serialization.Json.DataContractJsonSerializer(typeof(Dictionary<string, string>));
                try
                {
                    returnStrings = (Dictionary<string, string>)ser.ReadObject(ms);
                }
                catch (Exception ex)
                {
                    returnStrings = new Dictionary<string, string>();
                    trace.WriteFinest(ex);
                }
            }
            return returnStrings;
        }

        /// <summary>
        /// Looks up the pool field named after each function; a missing field or a null conversion
        /// result is skipped.
        /// </summary>
        public BobResult[] ConvertToBobResults(Document doc)
        {
            var retVal = new List<BobResult>();
            foreach (var func in this.BobFunctions)
            {
                trace.WriteFinest("Calling " + func.Name + ":ConvertToBobResult (from Datapool)");
                IField itemF = doc.Fields[((OutputField)func).Name];
                if (itemF != null)
                {
                    BobResult res = func.ConvertToBobResult(itemF);
                    if (res != null)
                        retVal.Add(res);
                }
            }
            return retVal.ToArray();
        }

        /// <summary>
        /// Converts compact fields into results. Functions whose result type is one of the six
        /// listed types are skipped. Afterwards every non-table field whose name starts with "__"
        /// is added as a plain string result.
        /// </summary>
        public BobResult[] ConvertToBobResults(CompactField[] cfields)
        {
            List<CompactField> list = cfields.ToList();
            var retVal = new List<BobResult>();
            foreach (var func in this.BobFunctions)
            {
                if (func.ResultType != typeof(BobAmountBlockResult) && func.ResultType != typeof(BobSwissQRCodeResult)
                    && func.ResultType != typeof(BobIndiaQRCodeResult) && func.ResultType != typeof(BobPortugueseQRCodeResult)
                    && func.ResultType != typeof(BobStringSetsResult) && func.ResultType != typeof(BobAddressesResult))
                {
                    trace.WriteFinest("Calling " + func.Name + ":ConvertToBobResult (from CompactField)");
                    retVal.Add(func.ConvertToBobResult(list));
                }
            }
            foreach (var cfield in list.Where(x => !(x is CompactTableField) && x.Name.StartsWith("__")).ToArray())
            {
                BobStringResult dummy = new BobStringResult(cfield);
                retVal.Add(dummy);
            }

            return retVal.ToArray();
        }

        /// <summary>
        /// Looks for parameters beside the image. For scan.tif it tries
        /// scan.PS02_ORDER_STEP2.params.xml, then scan.params.xml, then Extract.params.xml relative
        /// to the current directory. It returns null when none exists or the image name is empty.
        /// </summary>
        public static XmlDocument LoadDocumentParams(string imageFile)
        {
            XmlDocument retVal = null;
            if (!String.IsNullOrEmpty(imageFile))
            {
                string file = Path.ChangeExtension(imageFile, "PS02_ORDER_STEP2.params.xml");
                if (!File.Exists(file))  //backwards compatibility for PS02 (1 screen)
                    file = Path.ChangeExtension(imageFile, "params.xml");

                if (!File.Exists(file))  //backwards compatibility with IEE
                    file = "Extract.params.xml";

                if (File.Exists(file))
                {
                    retVal = new XmlDocument();
                    retVal.Load(file);
                }
            }

            return retVal;
        }

        /// <summary>
        /// Returns the same array instance, not a copy.
        /// </summary>
        public OutputGroup[] GetBobFunction()
        {
            OutputGroup[] grp = this.BobFunctions;
            return grp;
        }

        /// <summary>
        /// Takes the inner text of every child node, in order, so text and comment children also
        /// produce entries.
        /// </summary>
        public static string[] EvaluateCountries(XmlNode xmlParameter)
        {
            XmlNodeList xmlChildrens = xmlParameter.ChildNodes;
            string[] countriesLists = new string[xmlChildrens.Count];
            for (int i = 0; i < xmlChildrens.Count; i++)
            {
                countriesLists[i] = xmlChildrens[i].InnerText;
            }
            return countriesLists;
        }

        //https://de.wikibooks.org/wiki/Algorithmen_und_Datenstrukturen_in_F-Sharp/_Levenshtein-Distanz
        private static int Levenshtein(string s, string t)
        {
            //	 `m` and `n` are the lengths of `s` and `t`, respectively
            int m = s.Length;
            int n = t.Length;
            //
            //	 `d` is a table with `m+1` rows and `n+1` columns
            //
            //	 for all i and j, d[i,j] will hold the Levenshtein distance between
            //	 the first i characters of s and the first j characters of t
            //	 note that d has (m+1)*(n+1) values
            //
            if (m == 0) return n;
            // An empty string is as far from the other as the other's length, e.g. ("", "abc")
            // gives 3.
            if (n == 0) return m;

            // The table is stored flat and row-major, so cell (i, j) sits at i * n1 + j; for m = 6
            // and n = 7, n1 is 8 and the 56 cells end at index 55.
            int m1 = m + 1;
            int n1 = n + 1;
            int matSize = m1 * n1;

            int[] d = new int[matSize];
            int i = 0;
            for (; i < m1; ++i)
            {
                // First column: turning the first i characters of s into an empty string takes i
                // deletions.
                d[i * n1] = i;
            }
            int j = 0;
            for (; j < n1; ++j)
            {
                // First row: building the first j characters of t from nothing takes j insertions.
                d[j] = j;
            }
            i = 1;
            for (; i < m1; ++i)
            {
                int im1 = (i - 1);
                int im1xn1 = im1 * n1;
                int ixn1 = i * n1;
                for (j = 1; j < n1; ++j)
                {
                    int jm1 = j - 1;
                    int cost = (t[jm1] == s[im1]) ? 0 : 1;

                    int left = d[im1xn1 + j] + 1;
                    int top = d[ixn1 + jm1] + 1;
                    int right = d[im1xn1 + jm1] + cost;
                    // Each cell takes the cheapest of deletion, insertion or substitution, where
                    // substitution is free on equal characters; "kitten" against "sitting" ends at
                    // 3.
                    d[ixn1 + j] = Math.Min(Math.Min(left, top), right);
                }
            }
            // The last cell holds the distance between the full strings.
            return d[matSize - 1];
        }
    }
}

/*
 * Classifies a document into one of the configured classes and learns from corrections.
 * WorkDocument tries a DSE server, then an ACT operator, then an NLP operator, each only when the
 * earlier steps left the value empty. If nothing is found it falls back to the first configured
 * class with an Error state. The per-classifier predictions are stored as temporary results under
 * fixed names, and Learn reads them back to train the enabled operators against the validated
 * class. The operator fields follow the UseACT/UseNLP flags through UpdateOperatorInstances.
 * InitApplication must run before WorkDocument when UseDSE is on, because it creates the DSE
 * server. The profile model methods move the operators' indexes in and out of a small XML document
 * as Base64.
 */
namespace Bob
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Xml;
    using System.Xml.Serialization;
    using Rectangle = System.Drawing.Rectangle;
    using ContSelfAdapt;
    using ZENRATOR.Table;
    using DrabeTix.Act.Engine;
    using DrabeTix.Data.Xml;
    using DalmeVia.Common;
    using Field = DrabeTix.Data.Xml.Field;

    [Serializable]
    public class ClassificationFunction : BobFunction
    {
        /// <summary>
        /// Names under which WorkDocument stores each classifier's prediction as a temporary result
        /// and Learn looks it up again. Both sides must use the same strings.
        /// </summary>
        private static readonly string actName = "ActClassif";

        private static readonly string nlpName = "NlpClassif";

        /// <summary>
        /// Assigned only in InitApplication when UseDSE is set; WorkDocument uses it unguarded
        /// under the same flag.
        /// </summary>
        private BobDSEServer myDseServer;

        /// <summary>
        /// Null whenever UseACT is off; replaced by a new instance each time
        /// UpdateOperatorInstances runs.
        /// </summary>
        private ZENRATOR_ACT_Op actOperator;

        private ZENRATOR_NLPClassification_Op nlpOperator;

        [XmlIgnore]
        public ZENRATOR_ACT_Op ActOperator
        {
            get => actOperator;
            set => actOperator = value;
        }

        [XmlIgnore]
        public ZENRATOR_NLPClassification_Op NlpOperator
        {
            get => nlpOperator;
            set => nlpOperator = value;
        }

        protected DrabeTix.Diagnostics.Tracing.ITrace trace =
            DrabeTix.Diagnostics.Tracing.TraceManager.GetTracer(System.Reflection.MethodBase.GetCurrentMethod()
                .DeclaringType);

        /// <summary>
        /// Unlike the other constructors this one does not call Init, so parameters and operators
        /// stay as the base class leaves them.
        /// </summary>
        public ClassificationFunction()
        {
        }

        public ClassificationFunction(string name) : this(name, new ClassificationParams())
        {
        }

        public ClassificationFunction(string name, ClassificationParams parameters) : base(name, parameters)
        {
            this.Init();
        }

        public ClassificationFunction(NormFieldManager nfm, DataSourceField dataSourceField, AutomationProperties ap, CommonProperties cp, PresentationProperties pp) : base(nfm, dataSourceField, ap, cp, pp)
        {
            this.Init();
        }

        protected override void DefineTypes()
        {
            this.Parameters = typeof(ClassificationParams);
            this.ResultType = typeof(BobStringResult);
        }

        protected override void DefineUI()
        {
            this.PresentationProperties.ControlType = ControlType.Dropdown;
            this.DisplayName = "Classification";
        }

        public override BobResult ReadCloudResult(SerializationResult result)
        {
            return new BobStringResult(result as StringSerializationResult);
        }

        /// <summary>
        /// Only UseACT and UseNLP are read from the node. A missing element or text that is not a
        /// boolean leaves the current setting unchanged. Operators are then rebuilt to match the
        /// flags.
        /// </summary>
        public override void Configure(XmlNode paramsNode)
        {
            // null if: old profile, use function in learning
            if (paramsNode != null)
            {
                ClassificationParams learnParams = (ClassificationParams)this.BobFunctionParams;
                XmlNode useACT = paramsNode.SelectSingleNode("*[@name='UseACT']");
                if (useACT != null && bool.TryParse(useACT.InnerText, out bool actValue))
                {
                    learnParams.UseACT = actValue;
                }
                XmlNode useNLP = paramsNode.SelectSingleNode("*[@name='UseNLP']");
                if (useNLP != null && bool.TryParse(useNLP.InnerText, out bool nlpValue))
                {
                    learnParams.UseNLP = nlpValue;
                }

                this.UpdateOperatorInstances();
            }
        }

        public override void RegisterEngines(ApplicationData applicationData)
        {
            base.RegisterEngines(applicationData);
            applicationData.CreateFulltextEngine();
            // The fulltext engine is always created; the classifier engine only when ACT or NLP is
            // enabled.
            if (((ClassificationParams)this.BobFunctionParams).UseClassifier)
            {
                applicationData.CreateZENRATOREngine();
            }
        }

        public override void Prepare(BobContext bobContext, ApplicationData applicationData)
        {
            string[] dseFiles = ((ClassificationParams)this.BobFunctionParams).DseFiles;
            CopyDseFiles(bobContext.BobRecognitionBaseDir, this.Name, dseFiles);
        }

        /// <summary>
        /// Each file comes from the templates folder. A name ending in ".ipj" is renamed per field,
        /// so "x.ipj" for field "DocType" becomes "Classification_DocType.ipj". A destination that
        /// already exists is kept, not overwritten.
        /// </summary>
        public static void CopyDseFiles(string recognitionBaseDir, string fieldName, string[] dseFiles)
        {
            foreach (string src in dseFiles)
            {
                string srcFile = Path.Combine(GetBobTemplatesFolder(), src);
                string destFile = Path.Combine(recognitionBaseDir, src.EndsWith(".ipj") ? GetIpjFileName(fieldName) : src);
                if (!File.Exists(destFile))
                {
                    File.Copy(srcFile, destFile);
                }
            }
        }

        /// <summary>
        /// A preset DSE file is resolved against the directory of the executing assembly and takes
        /// precedence over the per-field .ipj in engineBaseDir.
        /// </summary>
        public override void InitApplication(string engineBaseDir)
        {
            ClassificationParams para = (ClassificationParams)this.BobFunctionParams;
            if (para.UseDSE)
            {
                string ipjFile;
                if (string.IsNullOrEmpty(para.PreSetDseFileName))
                {
                    ipjFile = Path.Combine(engineBaseDir, this.IpjFileName);
                }
                else
                {
                    string self = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                    ipjFile = Path.Combine(self, para.PreSetDseFileName);
                }
                this.myDseServer = new BobDSEServer(ipjFile);
            }
        }

        /// <summary>
        /// Returns an empty string when neither classifier is enabled. Otherwise it returns version
        /// "1" XML in which a disabled classifier's element is empty.
        /// </summary>
        public override string GetProfileModel()
        {
            ClassificationParams bobParams = (ClassificationParams)this.BobFunctionParams;
            string toSave = string.Empty;
            byte[] actModel = null;
            byte[] nlpModel = null;

            if (bobParams.UseClassifier)
            {
                if (bobParams.UseACT)
                {
                    actModel = this.actOperator.GetIndexFromDb();
                }
                if (bobParams.UseNLP)
                {
                    nlpModel = this.nlpOperator.GetIndexFromDb();
                }

                toSave = this.createModelAsXml(actModel, nlpModel, "1");
            }

            return toSave;
        }

        /// <summary>
        /// Both indexes are parsed whatever the flags say, but only enabled operators receive
        /// theirs.
        /// </summary>
        public override void SetProfileModel(XmlNode node)
        {
            ClassificationParams bobParams = (ClassificationParams)this.BobFunctionParams;
            byte[] actIndex = this.getModelFromString(node.InnerXml, "act");
            byte[] nlpIndex = this.getModelFromString(node.InnerXml, "nlp");

            if (bobParams.UseACT)
            {
                this.actOperator.SaveIndexToDb(actIndex);
            }
            if (bobParams.UseNLP)
            {
                this.nlpOperator.SaveIndexToDb(nlpIndex);
            }
        }

        /// <summary>
        /// When the text is not XML at all, the whole string is read as Base64 for "act" and null
        /// is returned for any other element. Only XmlException reaches that fallback; other errors
        /// propagate.
        /// </summary>
        private byte[] getModelFromString(string model, string elementName)
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(model);
                return Convert.FromBase64String(doc.GetElementsByTagName(elementName)[0].InnerText);
            }
            catch (XmlException)
            {
                this.trace.WriteWarning("ClassificationFunction getModelFromString failed");
            }

            if (elementName == "act")
            {
                return Convert.FromBase64String(model);
            }

            return null;
        }

        /// <summary>
        /// Null models become empty elements. Base64 text contains no XML-special characters, so
        /// the strings are inserted without escaping.
        /// </summary>
        private string createModelAsXml(byte[] act_model, byte[] nlp_model, string version)
        {
            string actString = string.Empty;
            string nlpString = string.Empty;
            if (act_model != null)
            {
                actString = Convert.ToBase64String(act_model);
            }
            if (nlp_model != null)
            {
                nlpString = Convert.ToBase64String(nlp_model);
            }

            return "<classification_model>" +
                $"<version>{version}</version>" +
                $"<act>{actString}</act>" +
                $"<nlp>{nlpString}</nlp>" +
                "</classification_model>";
        }

        /// <summary>
        /// The predictions come from the temporary results that WorkDocument attached; one that is
        /// absent yields null. SingleOrDefault throws if a name appears more than once. valResult
        /// must be a BobStringResult holding the correct class.
        /// </summary>
        public override void Learn(BobResult recResult, ZENRATOR_TempReaderExt tempReader, BobResult valResult, string layout, BobFieldRuleTransform fieldNormalizer)
        {
            BobStringResult actClass = (BobStringResult)recResult.TempResults
                .Where(x => x is BobStringResult && x.Name == actName).SingleOrDefault();
            BobStringResult nlpClass = (BobStringResult)recResult.TempResults
                .Where(x => x is BobStringResult && x.Name == nlpName).SingleOrDefault();

            string actSimpleClass = actClass?.Value;
            string nlpSimpleClass = nlpClass?.Value;
            string correctClass = ((BobStringResult)valResult).Value;

            // One fulltext XML document per page; ACT needs them wrapped as classification input,
            // while NLP takes them directly.
            System.Xml.XmlDocument[] docs = this.GetFulltexts(tempReader);
            ClassificationParams parameters = (ClassificationParams)this.BobFunctionParams;

            // Update classification knowledge base
            if (parameters.UseACT)
            {
                DrabeTix.Act.Core.ClassificationInput input = ContentProvider.GetContentProvider()
                                                                       .ContentFromFulltext(docs, new Rectangle[0], int.MaxValue);

                this.actOperator.Learn(input, actSimpleClass, correctClass);
            }

            if (parameters.UseNLP)
            {
                this.nlpOperator.Learn(docs, nlpSimpleClass, correctClass);
            }
        }

        public override BobResult WorkDocument(ApplicationData applicationData, ProjectBaseIEE.UsedPages usedPages, string[] cultures, string parentname)
        {
            BobStringResult result = new BobStringResult(this.Name) { Value = string.Empty };
            ClassificationParams parameters = (ClassificationParams)this.BobFunctionParams;

            if (parameters.UseDSE)
            {
                // The DSE step uses the first pool source, which must be an ImageSource. Its
                // output goes next to the image with the extension replaced, e.g. "scan.tif"
                // yields "scan.classification.xml".
                ImageSource imageSource = this.runtimeDocument.PoolDoc.Sources[0] as ImageSource;
                string resultFile = Path.ChangeExtension(imageSource.Url, "classification.xml");

                // Call Here DSE 
                this.myDseServer.RecognizeLocal(imageSource.Url, 0, resultFile, null);

                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.Load(resultFile);

                // Read the XML Structure for DSE Classification
                XmlNode classResult = xmlDoc.SelectSingleNode("/drabetix/result/classify");

                // Retrieve class information
                XmlNode foundClass = classResult.SelectSingleNode("foundtype");
                // "Unknown" and classes missing from Classes both leave Value empty, which lets
                // ACT and NLP try next. Confidence is read only for an accepted class.
                if (foundClass.InnerText == "Unknown")
                {
                    result.Value = string.Empty;
                }
                else if (!parameters.Classes.Contains(foundClass.InnerText))
                {
                    this.trace.WriteWarning($"Class '{foundClass.InnerText}' found by CDE was not configured; mapping to default class.");
                    result.Value = string.Empty;
                }
                else
                {
                    result.Value = foundClass.InnerText;
                    XmlNode confidenceNode = classResult.SelectSingleNode("documenttype/confidence");
                    result.Confidence = int.Parse(confidenceNode.InnerText);
                }
            }

            BobStringResult actResult = null;
            BobStringResult nlpResult = null;

            // Runs only when DSE is off or found nothing. The empty result is then replaced by
            // ACT's simplified result, whether or not ACT found a class.
            if (parameters.UseACT && result.Value == string.Empty)
            {
                BobClassificationResult actResponse = this.actOperator.Usage(applicationData, this.runtimeDocument, usedPages);

                // Operator not available => return default (empty) result
                if (actResponse == null)
                {
                    actResponse = new BobClassificationResult(this.Name);
                }
                actResult = SimplifyActResult(actResponse, parameters, this.Name);
                this.trace.WriteFine($"ACT returns class '{actResult.Value}'");
                result = actResult;
            }

            // Runs only when no earlier step produced a class, so an ACT hit skips NLP entirely.
            if (parameters.UseNLP && result.Value == string.Empty)
            {
                BobClassificationResult nlpResponse = this.nlpOperator.Usage(applicationData, this.runtimeDocument, usedPages);

                // Operator not available => return default (empty) result
                if (nlpResponse == null)
                {
                    nlpResponse = new BobClassificationResult(this.Name);
                }
                nlpResult = SimplifyNlpResult(nlpResponse, parameters, this.Name);
                this.trace.WriteFine($"NLP returns class '{nlpResult.Value}'");
                result = nlpResult;
            }

            // Per-classifier predictions are kept as temporary results so Learn can read them back
            // by name. They are taken before the default class below, which is written into the
            // same result, so a default is never learned as a classifier's prediction.
            if (actResult is object)
            {
                result.TempResults.Add(new BobStringResult(actName, actResult.Value));
            }

            if (nlpResult is object)
            {
                result.TempResults.Add(new BobStringResult(nlpName, nlpResult.Value));
            }

            // With the defaults from ClassificationParams, Classes[0] is an empty string, so the
            // fallback value can itself be empty.
            if (result.Value == string.Empty)
            {
                result.Confidence = 0;
                result.State = BobResultState.Error; // We change this from NotRequested
                result.Value = parameters.Classes[0];
                this.trace.WriteFine($"ClassifyFunction found no result and returned default class '{result.Value}'");
            }
            else
            {
                this.trace.WriteFine($"ClassifyFunction found class '{result.Value}'");
            }

            return this.NormalizeResult(result, applicationData.FieldNormalizer, parentname, out _);
        }

        // The return value here contains no temporary results, since it is only called internally where no result structure is available.
        public BobStringResult WorkDocument(DrabeTix.Act.Core.ClassificationInput input)
        {
            ClassificationParams parameters = (ClassificationParams)this.BobFunctionParams;
            BobClassificationResult actResponse = this.actOperator.Usage(input);

            // Operator not available => return default (empty) result
            if (actResponse == null)
            {
                actResponse = new BobClassificationResult(this.Name);
            }

            return SimplifyActResult(actResponse, parameters, this.Name);
        }

        public static string GetIpjFileName(string fieldName)
        {
            return "Classification_" + fieldName + ".ipj"; // can't have "-" in file name!
        }

        /// <summary>
        /// The target file is deleted first because File.Move fails when the destination exists.
        /// Nothing happens if the old file is absent.
        /// </summary>
        public override void RenameFieldName(string oldname, string newname, string recognitionBaseDir)
        {
            string oldFile = Path.Combine(recognitionBaseDir, GetIpjFileName(oldname));

            if (File.Exists(oldFile))
            {
                string newFile = Path.Combine(recognitionBaseDir, GetIpjFileName(newname));
                File.Delete(newFile);
                File.Move(oldFile, newFile);
            }
        }

        /// <summary>
        /// Init rebuilds the operators from the current parameters before the ACT operator removes
        /// the classes, so UseACT must be on.
        /// </summary>
        public void RemoveClasses(string[] classesToRemove)
        {
            this.Init();
            this.actOperator.RemoveClasses(classesToRemove);
        }

        public override IEnumerable<Field> ToDataPool(BobResult result, Document doc)
        {
            return ((BobStringResult)result).ToDataPool(doc);
        }

        /// <summary>
        /// Writing an empty index to each existing operator resets what it has learned.
        /// </summary>
        public void ClearDB()
        {
            if (this.actOperator != null)
            {
                this.actOperator.SaveIndexToDb(new byte[] { });
            }

            if (this.nlpOperator != null)
            {
                this.nlpOperator.SaveIndexToDb(new byte[] { });
            }
        }

        // Turns a classification result from a BOB classification operator into a simple
        // string result of either the best-ranked class or the empty string.
        public static BobStringResult SimplifyActResult(BobClassificationResult actResult, ClassificationParams parameters, string name)
        {
            float actThreshold = parameters.ActThreshold / 100f;
            float actDistance = parameters.ActDistanceTo2nd / 100f;

            if (actResult.Classes.Length > 0 && actResult.Confidences[0] >= actThreshold)
            {
                if (actResult.Classes.Length == 1 ||
                    actResult.Confidences[0] - actResult.Confidences[1] >= actDistance)
                {
                    return new BobStringResult(name)
                    {
                        Confidence = (int)Math.Floor(100d * actResult.Confidences[0] + 0.5),
                        Value = actResult.Classes[0],
                        State = BobResultState.Recognized,
                    };
                }
            }

            return new BobStringResult(name) { Value = string.Empty };
        }

        // Turns a classification result from a BOB classification operator into a simple
        // string result of either the best-ranked class or the empty string.
        public static BobStringResult SimplifyNlpResult(BobClassificationResult nlpResult, ClassificationParams parameters, string name)
        {
            float nlpThreshold = parameters.NlpThreshold / 100f;
            float nlpDistance = parameters.NlpDistanceTo2nd / 100f;

            if (nlpResult.Classes != null &&
                nlpResult.Classes.Length > 0 &&
                nlpResult.Confidences[0] >= nlpThreshold)
            {
                if (nlpResult.Classes.Length == 1 ||
                    nlpResult.Confidences[0] - nlpResult.Confidences[1] >= nlpDistance)
                {
                    return new BobStringResult(name)
                    {
                        Confidence = (int)Math.Floor(100d * nlpResult.Confidences[0] + 0.5),
                        Value = nlpResult.Classes[0],
                        State = BobResultState.Recognized,
                    };
                }
            }

            return new BobStringResult(name) { Value = string.Empty };
        }

        /// <summary>
        /// Defaults and the dropdown list are filled only when no parameters exist yet. Each entry
        /// pairs Classes[i] with ClassesDisplay[i], so ClassesDisplay must be at least as long as
        /// Classes. Operators are rebuilt on every call.
        /// </summary>
        private void Init()
        {
            if (this.BobFunctionParams == null)
            {
                ClassificationParams parameters = new ClassificationParams();

                this.BobFunctionParams = parameters;
                this.BobFunctionParams.Id = this.GetType().FullName;

                this.PresentationProperties.ComboBoxSettings.List.Clear();

                for (int i = 0; i < parameters.Classes.Length; i++)
                {
                    this.PresentationProperties.ComboBoxSettings.List.Add(new ComboBoxItem(parameters.Classes[i], parameters.ClassesDisplay[i]));
                }
            }

            this.UpdateOperatorInstances();
        }

        /// <summary>
        /// Every call creates and registers fresh instances. The "_NLP" suffix keeps the NLP
        /// operator's name distinct from the ACT operator's.
        /// </summary>
        private void UpdateOperatorInstances()
        {
            ClassificationParams parameters = (ClassificationParams)this.BobFunctionParams;

            if (parameters.UseACT)
            {
                this.actOperator = new ZENRATOR_ACT_Op(this.Name);
                this.RegisterZENRATORInstance(this.actOperator as ZENRATOR_Instance);
            }
            else
            {
                this.actOperator = null;
            }

            if (parameters.UseNLP)
            {
                this.nlpOperator = new ZENRATOR_NLPClassification_Op(this.Name + "_NLP");
                this.RegisterZENRATORInstance(this.nlpOperator as ZENRATOR_Instance);
            }
            else
            {
                this.nlpOperator = null;
            }
        }

        /// <summary>
        /// The array is sized by the page count once, and each slot is filled with that page's XML
        /// by index.
        /// </summary>
        private System.Xml.XmlDocument[] GetFulltexts(ZENRATOR_TempReaderExt tempReader)
        {
            System.Xml.XmlDocument[] docs = new System.Xml.XmlDocument[tempReader.GetD_PageDataCount()];

            for (int i = 0; i < tempReader.GetD_PageDataCount(); i++)
            {
                docs[i] = tempReader.GetPageDataXml(i);
            }

            return docs;
        }

        private string GetFunctionFolder()
        {
            string self = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            return Path.Combine(self, "pluginsBob", "BobTemplates");
        }

        private string IpjFileName => GetIpjFileName(this.Name);
    }
}

using DalmeVia.Common;
using DrabeTix.Data.Xml;
using DrabeTix.Diagnostics.Tracing;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml;
using ContSelfAdapt;
using System.Globalization;
using Bob.Memory;

using ProjectBaseIEE; // Needed for UsedPages

namespace Bob
{
    /// <summary>
    /// An abstract base class for building bob functions.
    /// </summary>
    [Serializable]
    public class UserPlainFieldFunction : BobFunction
    {

        /// <summary>
        /// Created in Init only when UseZENRATOR is set; every use below is guarded by the same flag, so
        /// it stays null otherwise.
        /// </summary>
        protected ZENRATOR_Simple_Op ZENRATOROperatorHandle;
        protected ZENRATOR_Voting_Op ZENRATORVotingHandle;
        /// <summary>
        /// Created in Init only when UseLUPL is set; SetProfileModel skips the model when it is
        /// null.
        /// </summary>
        private ZENRATOR_LUPL_Op LUPL_OperatorHandle;
        /// <summary>
        /// Built by the same InitLUPL as the LUPL operator, but template specific and with a height
        /// factor of 0.5 instead of 0.3.
        /// </summary>
        protected ZENRATOR_LUPL_Op LSPL_OperatorHandle;
        /// <summary>
        /// Exists only when IntelligentNormalization is StringReplacement; Learn and
        /// NormalizeResult check the same setting before using it.
        /// </summary>
        protected ZENRATOR_Normalization_Op normalizationZENRATOROperatorHandle;

        protected static ITrace trace = TraceManager.GetTracer(MethodInfo.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Default Candidates / Examples used in Magellan search
        /// </summary>
        public virtual string[] DefaultExamples
        {
            get
            {
                // Null means no default examples; InitLUPL passes this value on to both LUPL
                // operators unchanged.
                return null;
            }
        }

        /// <summary>
        /// Initializaes a new instance of the <see cref="UserPlainFieldFunction"/> class.
        /// </summary>
        public UserPlainFieldFunction()
        {
        }

        /// <summary>
        /// Initializaes a new instance of the <see cref="UserPlainFieldFunction"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        public UserPlainFieldFunction(string name)
            : this(name, new UserPlainFieldParams())
        {
        }

        /// <summary>
        /// Initializaes a new instance of the <see cref="UserPlainFieldFunction"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="parameters">The parameters.</param>
        public UserPlainFieldFunction(string name, UserPlainFieldParams parameters)
            : base(name, parameters)
        {
            // Init reads BobFunctionParams, so the base constructor must have stored the
            // parameters before this call.
            Init();
        }

        /// <summary>
        /// Initializaes a new instance of the <see cref="UserPlainFieldFunction"/> class.
        /// </summary>
        /// <param name="nfm">The NFM.</param>
        /// <param name="dataSourceField">The data source field.</param>
        /// <param name="ap">The ap.</param>
        /// <param name="cp">The cp.</param>
        /// <param name="pp">The pp.</param>
        public UserPlainFieldFunction(NormFieldManager nfm, DataSourceField dataSourceField,
                                      AutomationProperties ap, CommonProperties cp, PresentationProperties pp)
            : base(nfm, dataSourceField, ap, cp, pp)
        {
            // Parameters loaded from a project can be absent; defaults are put in place so the
            // cast in Init cannot meet null.
            if (BobFunctionParams == null)
            {
                BobFunctionParams = new UserPlainFieldParams();
            }
            Init();
        }

        /// <summary>
        /// Defines the types.
        /// </summary>
        protected override void DefineTypes()
        {
            Parameters = typeof(UserPlainFieldParams);
            ResultType = typeof(BobStringResult);
        }

        /// <summary>
        /// Sets the display language.
        /// </summary>
        protected override void DefineUI()
        {
            DisplayName = "String";
        }

        /// <summary>
        /// Creates specific ZENRATOROperators, LUPL and LSPL
        /// </summary>
        private void Init()
        {
            UserPlainFieldParams parameters = (UserPlainFieldParams)BobFunctionParams;

            // The voting operator is always created, whatever the settings, because WorkDocument
            // and Learn call it unconditionally.
            ZENRATORVotingHandle = new ZENRATOR_Voting_Op(Name);
            RegisterZENRATORInstance(ZENRATORVotingHandle);

            if (parameters.IntelligentNormalization == IntelligentNormalization.StringReplacement)
            {
                normalizationZENRATOROperatorHandle = new ZENRATOR_Normalization_Op(Name);
                RegisterZENRATORInstance(normalizationZENRATOROperatorHandle);
            }

            // ZENRATOR TAB
            if (parameters.UseZENRATOR)
            {
                // Fixed position turns on position learning, and both Fixed and LeftAligned turn
                // on prefix learning; RightAligned turns on neither.
                ZENRATOROperatorHandle = new ZENRATOR_Simple_Op(Name, // instanceName
                                                      Name,
                                                      parameters.ZENRATORPosition == ZENRATOR_Position.Fixed,
                                                      parameters.ZENRATORPosition == ZENRATOR_Position.Fixed || parameters.ZENRATORPosition == ZENRATOR_Position.LeftAligned, //prefixLearning, 
                                                      parameters.ZENRATORType == ZENRATOR_Type.StringMatch); // freetextLearnng

                RegisterZENRATORInstance(ZENRATOROperatorHandle);
            }

            // LUPL TAB
            if (parameters.UseLUPL)
            {
                // LUPL is learned across templates (templateSpecific false), while LSPL below is
                // per template; the suffix keeps their learned data apart.
                LUPL_OperatorHandle = InitLUPL(parameters, Name, "_LUPL", false, 0.3M);
                RegisterZENRATORInstance(LUPL_OperatorHandle);
            }

            // LSPL TAB
            if (parameters.UseLSPL)
            {
                LSPL_OperatorHandle = InitLUPL(parameters, Name, "_LSPL", true, 0.5M);
                RegisterZENRATORInstance(LSPL_OperatorHandle);
            }
        }

        /// <summary>
        /// Reads the cloud result.
        /// </summary>
        /// <param name="result">The result.</param>
        /// <returns>a BobStringResult object</returns>
        public override BobResult ReadCloudResult(SerializationResult result)
        {
            return new BobStringResult((StringSerializationResult)result);
        }

        /// <param name="oldProjectVersion">Version of old project file</param>
        /// <param name="newProjectVersion">Version of project file after installation</param>
        public override void Compatibility(int oldProjectVersion, int newProjectVersion)
        {
            // Projects from before version 3200 that move to 3250 or later get LSPL switched off,
            // even though new parameters default it to on.
            if (oldProjectVersion < 3200 && newProjectVersion >= 3250)
            {
                UserPlainFieldParams parameters = (UserPlainFieldParams)BobFunctionParams;
                if (parameters.UseLSPL)
                {
                    parameters.UseLSPL = false;
                }
            }
        }

        /// <summary>
        /// Registers neccessary engines for extraction with this field
        /// </summary>
        /// <param name="applicationData">Instance of ApplicationData that can register new Engines</param>
        public override void RegisterEngines(ApplicationData applicationData)
        {
            base.RegisterEngines(applicationData);

            UserPlainFieldParams parameters = (UserPlainFieldParams)BobFunctionParams;
            // The ZENRATOR engine is created for every field, even when UseZENRATOR is off, since voting and
            // learning go through ZENRATOR operators.
            applicationData.CreateZENRATOREngine();

            if (parameters.UseDSE)
            { // DSE engine can also make use of Bob Dic files (like ZENRATOR)
                if (parameters.UseScenarioDSE)
                {
                    applicationData.CreateDSEEngine();
                }
                else
                {
                    applicationData.CreateUserDSEEngine();
                }
            }

            // A chosen LUPL candidate field also needs the user DSE engine, whether or not DSE
            // extraction itself is on.
            if (!String.IsNullOrEmpty(parameters.SelectedLUPLField))
            {
                applicationData.CreateUserDSEEngine();
            }
        }

        /// <summary>
        /// Initialize ZENRATOR_LUPL_Op operator
        /// </summary>
        /// <param name="parameters">The parameters.</param>
        /// <param name="LUPL_InstanceName">Name of the LUPL_ instance.</param>
        /// <param name="suffix">String to append to identifiers to make them unique (per Instance)</param>
        /// <param name="templateSpecific">if set to <c>true</c> [template specific].</param>
        /// <returns>a ZENRATOR_LUPL_Op object</returns>
        private ZENRATOR_LUPL_Op InitLUPL(UserPlainFieldParams parameters, string LUPL_InstanceName, string suffix, bool templateSpecific, decimal heightFac)
        {
            // SyntaxLearning starts off and is turned on below only for the MachineLearning type.
            ZENRATOR_LUPL_Op LUPL_OperatorHandle = new ZENRATOR_LUPL_Op(LUPL_InstanceName, suffix, heightFac)
            {
                TemplateSpecific = templateSpecific,
                SyntaxLearning = false,
            };

            if (parameters.LUPLType == LUPL_Type.UserField)
            {
                if (!String.IsNullOrEmpty(parameters.SelectedLUPLField))
                {
                    LUPL_OperatorHandle.DSECandidateField = parameters.SelectedLUPLField;
                }
            }
            else if (parameters.LUPLType == LUPL_Type.Regexp)
            {
                if (!String.IsNullOrEmpty(parameters.SelectedLUPLRegexp))
                {
                    LUPL_OperatorHandle.CandidateRegExp = parameters.SelectedLUPLRegexp;
                }
            }
            else
            { // LUPL_Type.MachineLearning
                LUPL_OperatorHandle.SyntaxLearning = true;
            }

            // The analyze string repeats the operator settings as "key=value" pairs joined by ';',
            // for example "<templ>=true;<syntax>=false".
            string luplPrefix = ZENRATOR_LUPL_Op.pNameTemplateSpecific + "=false";
            if (templateSpecific)
            {
                luplPrefix = ZENRATOR_LUPL_Op.pNameTemplateSpecific + "=true";
            }
            // A Regexp type with no expression counts as syntax learning in the analyze string,
            // though the SyntaxLearning property above stays false in that case.
            if (parameters.LUPLType == LUPL_Type.MachineLearning || (parameters.LUPLType == LUPL_Type.Regexp && string.IsNullOrEmpty(parameters.SelectedLUPLRegexp)))
            {
                luplPrefix += ";" + ZENRATOR_LUPL_Op.pNameSyntaxLearning + "=true";
            }
            else
            {
                luplPrefix += ";" + ZENRATOR_LUPL_Op.pNameSyntaxLearning + "=false";
            }
            LUPL_OperatorHandle.AnalyzeParamString = luplPrefix;

            LUPL_OperatorHandle.DefaultExamples = DefaultExamples;

            return LUPL_OperatorHandle;
        }

        /// <summary>
        /// Learning ZENRATOR
        /// </summary>
        /// <param name="recResult">recognition result</param>
        /// <param name="tempReader">ZENRATOR_TempReader</param>
        /// <param name="valResult">valudation result</param>
        /// <param name="layout">The layout.</param>
        /// <param name="fieldNormalizer">The field normalizer.</param>
        public override void Learn(BobResult recResult, ZENRATOR_TempReaderExt tempReader, BobResult valResult, string layout, BobFieldRuleTransform fieldNormalizer)
        {
            // This is a duplicate of the local variable possible rec results, may be not used if UseZENRATOR is not set
            CompactField[] possibleRecResults = new CompactField[] { recResult.ToCompactField() };
            // Each locator learns from one pair only: the recognized value and the validated
            // value.
            CompactField[] possibleValResults = new CompactField[] { valResult.ToCompactField() };

            UserPlainFieldParams parameters = (UserPlainFieldParams)BobFunctionParams;

            if (parameters.UseZENRATOR)
            {
                CompactField[] extractionResults = new CompactField[] { recResult.ToCompactField() };
                CompactField[] validationResults = new CompactField[] { valResult.ToCompactField() };
                ZENRATOROperatorHandle.Learn(extractionResults, tempReader, validationResults, layout, fieldNormalizer);
            }

            if (parameters.UseLUPL)
            {
                // LUPL and LSPL also get the intermediate candidates kept on the recognition
                // result, so they can learn which candidate was right.
                LUPL_OperatorHandle.Learn(possibleRecResults, recResult.TempResultsCF.ToArray(), tempReader, possibleValResults, Name, layout, fieldNormalizer);
            }

            if (parameters.UseLSPL)
            {
                LSPL_OperatorHandle.Learn(possibleRecResults, recResult.TempResultsCF.ToArray(), tempReader, possibleValResults, Name, layout, fieldNormalizer);
            }

            if (parameters.IntelligentNormalization == IntelligentNormalization.StringReplacement)
            {
                normalizationZENRATOROperatorHandle.Learn(new BobResult[] { recResult }, new BobResult[] { valResult });
            }

            // Voting always learns last, from the same single pair plus all candidates, so it can
            // weight the locators against the validated value.
            ZENRATORVotingHandle.Learn(possibleRecResults, recResult.TempResultsCF.ToArray(), possibleValResults, layout, fieldNormalizer);
        }

        /// <summary>
        /// Inits the document. Called before using specific operators for this document
        /// </summary>
        /// <param name="applicationData">Represents the global data</param>
        /// <param name="doc">the runtime document</param>
        /// <param name="xmlParameters">the Bob configuration</param>
        public override void InitDocument(ApplicationData applicationData, BobRuntimeDocument doc, XmlNode xmlParameters)
        {
            UserPlainFieldParams parameters = (UserPlainFieldParams)BobFunctionParams;
            // DSE operators must be registered before base.InitDocument runs, so that they take
            // part in processing this document.
            if (!string.IsNullOrEmpty(parameters.UserFieldName))
            {
                BobApplication.AddDSEOperator(parameters.UserFieldName, parameters.UsedPages);
            }
            if (!string.IsNullOrEmpty(parameters.SelectedLUPLField))
            {
                BobApplication.AddDSEOperator(parameters.SelectedLUPLField, parameters.UsedPages);
            }
            base.InitDocument(applicationData, doc, xmlParameters);
        }

        /// <summary>
        /// Implements running the function to get a result. DoResult() needs to be called first.
        /// </summary>
        /// <param name="applicationData">The application data.</param>
        /// <param name="usedPages">Defines through a bit array which page in a document should be evaluated.</param>
        /// <param name="cultures">An array of cultures that may lead to a usable result.</param>
        /// <param name="parentname">Name of the parent function (if not null the result should have the same state as the result of the current function).</param>
        /// <returns>a BobResult object</returns>
        public override BobResult WorkDocument(ApplicationData applicationData, UsedPages usedPages, string[] cultures, string parentname)
        {
            UserPlainFieldParams parameters = (UserPlainFieldParams)BobFunctionParams;

            BobResult ZENRATORResult = null; // ZENRATOR
            BobResult DSEResult = null; // Data Structure Extraction (CDE, DSE)
            BobResult LUPLResult = null; // RegExp
            BobResult LSPLResult = null;
            BobResult ARTResult = null;
            CultureInfo usedCulture;
            List<CompactField> tempResults = new List<CompactField>();

            if (parameters.UseZENRATOR)
            {
                BobStringsResult result = ZENRATOROperatorHandle.Usage(applicationData, runtimeDocument, usedPages, Name);
                if (result.Elements.Length != 0)
                {
                    // When ZENRATOR finds hits on several pages, the one on the lowest page number is
                    // used.
                    ZENRATORResult = (BobStringResult)result.Elements.OrderBy(r => r.PageNumber).First();
                    ZENRATORResult = NormalizeResult(ZENRATORResult, applicationData.FieldNormalizer, parentname, out usedCulture);
                    // Candidates are collected before the empty check, so they are kept even when
                    // this locator yields nothing.
                    tempResults.AddRange(ZENRATORResult.TempResultsCF);
                    if (!ResultFound(ZENRATORResult))
                    {
                        ZENRATORResult = null;
                    }
                }
            }

            if (parameters.UseLSPL)
            {
                // Unlike ZENRATOR, LSPL and LUPL results are normalized without a null check, so Usage
                // is expected to return an object every time.
                LSPLResult = LSPL_OperatorHandle.Usage(applicationData, runtimeDocument, usedPages, Name);
                LSPLResult = NormalizeResult(LSPLResult, applicationData.FieldNormalizer, parentname,out usedCulture);
                tempResults.AddRange(LSPLResult.TempResultsCF);
                if (!ResultFound(LSPLResult))
                {
                    LSPLResult = null;
                }
            }

            if (parameters.UseLUPL)
            {
                LUPLResult = LUPL_OperatorHandle.Usage(applicationData, runtimeDocument, usedPages, Name);
                LUPLResult = NormalizeResult(LUPLResult, applicationData.FieldNormalizer, parentname, out usedCulture);
                tempResults.AddRange(LUPLResult.TempResultsCF);
                if (!ResultFound(LUPLResult))
                {
                    LUPLResult = null;
                }
            }

            if (parameters.UseDSE)
            {
                DSEResult = null;
                BobDSEStringResult[] DSEResults = DSEFunction.GetDseResults(applicationData, parameters, usedPages);
                if (DSEResults.Any())
                {
                    BobDSEStringResult dbr = new BobDSEStringResult(Name);

                    // For "invoicetotals" the last DSE result is taken instead of the first.
                    if (DSEResults[0].Name == "invoicetotals")
                    { // Use last result
                        dbr = DSEResults[DSEResults.Length - 1];
                        // invoicetotals defines 4 values, separated by '\t', use only result[0], rightmost prob. value
                        if (parameters.UseZENRATOR || parameters.UseLSPL || parameters.UseLUPL)
                        {
                            string[] values = dbr.Value.Split('\t');
                            if (values.Length >= 1)
                            {
                                dbr.Value = values[0];
                            }
                        }
                    }
                    else
                    {
                        // For KID numbers the last result that passes CheckKIDNumber wins; if none
                        // passes, dbr stays the empty result created above.
                        if (this is KIDNumberFunction) // CDE field KIDNumber contains more nodes, of which only one matches the validation
                        {
                            foreach (BobDSEStringResult dv in DSEResults)
                            {
                                if (KIDNumberFunction.CheckKIDNumber(dv.Value))
                                {
                                    dbr = dv;
                                }
                            }
                        }
                        else
                        {
                            dbr = DSEResults[0];
                        }
                    }
                    // Name and state are overwritten so the vote treats this result like those of
                    // the other locators.
                    dbr.Name = Name; // Copied results could have different names, fit it to the expected result
                    dbr.State = BobResultState.OK; // and state

                    if (ResultFound(dbr))
                    {
                        DSEResult = dbr;

                        if (this is DateFunction)
                        {
                            XmlNode dateEndian = dbr.DSEResult.SelectSingleNode("dateendian");
                            XmlNode dateEndianReliable = dbr.DSEResult.SelectSingleNode("dateendianreliable");

                            if (dateEndian != null && dateEndianReliable != null)
                            {
                                // Only the exact text "true" (any case) marks the endian as
                                // reliable; any other text counts as not reliable.
                                bool dateEndianRel = (dateEndianReliable.InnerText.ToLower() == "true") ? true : false;
                                DSEResult = ((DateFunction)this).NormalizeResult(applicationData, (BobStringResult)DSEResult, dateEndian.InnerText, dateEndianRel);
                            }
                            else
                            {
                                DSEResult = NormalizeResult(DSEResult, applicationData.FieldNormalizer, parentname, out usedCulture);
                            }
                        }
                        else
                        {
                            DSEResult = NormalizeResult(DSEResult, applicationData.FieldNormalizer, parentname, out usedCulture);
                        }
                    }
                }
            }

            // The order ART, ZENRATOR, LSPL, LUPL, DSE is what the voter receives; ARTResult is always
            // null here, and locators that are off or found nothing are null.
            BobResult[] possibleResults = new BobResult[] {ARTResult,
                                                           ZENRATORResult,
                                                           LSPLResult,
                                                           LUPLResult,
                                                           DSEResult };

            ZENRATOR_Voting_Op voter = ZENRATORVotingHandle;

            BobResult votedResult = voter.Usage(runtimeDocument, possibleResults, Name);

            // All locator candidates are added to the voted result so that Learn can later pass
            // them to LUPL, LSPL and voting.
            votedResult.TempResultsCF.AddRange(tempResults);

            // An empty vote gets an empty string instead of null, so later string handling does
            // not meet a null value.
            if (votedResult.State == BobResultState.Empty)
            {
                BobStringResult vr = votedResult as BobStringResult;
                if (vr != null)
                {
                    vr.Value = string.Empty;
                }
            }

            return votedResult;
        }

        /// <summary>
        /// Normalizes the result data (value is not set).
        /// </summary>
        /// <param name="result">The BobResult.</param>
        /// <param name="fieldNormalizer">The field normalizer.</param>
        /// <param name="parentname">Name of the parent function (if not null the result should have the same state as the result of the current function).</param>
        /// <param name="usedCultureInfo">This is an out parameter. It is set to the culture info that was used for normalizing.</param>
        /// <returns>
        /// a BobResult object
        /// </returns>
        public override BobResult NormalizeResult(BobResult result, BobFieldRuleTransform fieldNormalizer, string parentname, out CultureInfo usedCultureInfo)
        {
            usedCultureInfo = null;
            
            // With StringReplacement the base normalization is skipped entirely, and
            // usedCultureInfo stays null.
            if (((UserPlainFieldParams)BobFunctionParams).IntelligentNormalization == IntelligentNormalization.StringReplacement)
            {
                BobStringResult strResult = (BobStringResult)result;
                // The value before normalization is kept as RawResult; ToDataPool exports it as an
                // annotation when it differs from the final value.
                strResult.RawResult = strResult.Value;
                BobStringResult normalizedStrResult = normalizationZENRATOROperatorHandle.Usage(strResult.Value);
                // A null from the normalizer marks the result Empty but leaves the raw value in
                // Value.
                if (normalizedStrResult.Value == null)
                {
                    strResult.State = BobResultState.Empty;
					trace.WriteFine("Field '" + Name + "': Value '" + strResult.Value + "' could not be normalized");
				}
                else
                {
                    strResult.Value = normalizedStrResult.Value;
                    trace.WriteFine("Field '" + Name + "': Normalized value '" + strResult.RawResult + "' -> '" + strResult.Value + "'");
				}
                // Set even when normalization failed, so the result is still annotated as ZENRATOR
                // normalized.
                strResult.ZENRATORNormalized = true;

                return strResult;
            }

            return base.NormalizeResult(result, fieldNormalizer, parentname, out usedCultureInfo);
        }

        /// <summary>
        /// Results the found.
        /// </summary>
        /// <param name="res">The res.</param>
        /// <returns>
        ///   <c>true</c> if [is result found]; otherwise, <c>false</c>.
        /// </returns>
        private bool ResultFound(BobResult res)
        {
            // A result counts as found only when its string form is not empty; a null result
            // counts as not found.
            if (res != null && !string.IsNullOrEmpty(res.ToString()))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Converts Bob Result to a DataSource Pack
        /// </summary>
        /// <param name="bobResult">The bob result.</param>
        /// <param name="doc">The document used for processing.</param>
        /// <returns>
        /// a ContSelfAdapt.CompactField object
        /// </returns>
        public override IEnumerable<Field> ToDataPool(BobResult bobResult, Document doc)
        {
            IEnumerable<Field> fields = bobResult.ToDataPool(doc);
            // Annotations are added only to the first exported field.
            if (fields.Any())
            {
                Field field = fields.First();

                //Annotate Raw Value
                if (!string.IsNullOrEmpty(bobResult.RawResult) && bobResult.RawResult != bobResult.ToString())
                {
                    field = AddAnnotation(field, BobResult.RawValueAnnotation, bobResult.RawResult);
                }

                //Annotate ZENRATOR normalized fields
                if (bobResult is BobStringResult && (bobResult as BobStringResult).ZENRATORNormalized)
                {
                    field = AddAnnotation(field, BobResult.ZENRATORNormalizedAnnotation, "true");
                }
            }

            return fields;
        }

        /// <summary>
        /// Sets the profile model.
        /// </summary>
        /// <param name="node">The XmlNode.</param>
        public override void SetProfileModel(XmlNode node)
        {
            string pmVal = node != null ? node.InnerText : null;
            if (string.IsNullOrEmpty(pmVal) || LUPL_OperatorHandle == null)
            {
                return;
            }

            // The model is Base64 of UTF-8 text holding two parts separated by '●': the char model
            // first, then the syntax. Fewer than two parts make the index below throw.
            byte[] fromBase64 = Convert.FromBase64String(pmVal);
            string modelValue = Encoding.UTF8.GetString(fromBase64, 0, fromBase64.Length);
            string[] modelValues = modelValue.Split('●');

            //CharModel an neuen Kontext anpassen
            LUPL_OperatorHandle.SetCharModel(modelValues[0], "global_LUPL");

            LUPL_OperatorHandle.LearnSyntax(modelValues[1], "global_LUPL", ZENRATOR_LUPL_Op.LUSLPrefix);
        }

        /// <summary>
        /// Sets the value of the named annotation of a field, creating the annotation if needed.
        /// </summary>
        /// <param name="field">The field.</param>
        /// <param name="name">The annotation name.</param>
        /// <param name="value">The annotation value.</param>
        /// <returns>the annotated field</returns>
        private static Field AddAnnotation(Field field, string name, string value)
        {
            // An existing annotation with this name is overwritten rather than duplicated.
            Annotation annotation = field.Annotations[name];
            if (annotation == null)
            {
                annotation = new Annotation(field.OwnerDataPool, name);
                field.Annotations.Add(annotation);
            }
            annotation.Value = value;
            return field;
        }
    }
}

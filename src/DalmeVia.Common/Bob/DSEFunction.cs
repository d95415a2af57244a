/*
 * Runs a rule-based field extraction through one of two DSE engines, then can pass the found text
 * through a ZENRATOR normalization operator. RegisterEngines creates the engines that the
 * parameters call for. InitDocument registers the DSE operator named by UserFieldName.
 * WorkDocument then queries the matching engine, takes the first hit and hands it to
 * NormalizeResult. ToDataPool writes the result out and adds annotations for the raw text and for
 * whether ZENRATOR normalization ran. The normalization handle is shared state: Init builds it,
 * and RegisterEngines rebuilds it whenever string replacement is configured.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalmeVia.Common;
using ProjectBaseIEE;
using System.Xml;
using System.Globalization;
using DrabeTix.Data.Xml;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.SnapMatch.Engine;

namespace Bob
{
    /// <summary>
    /// Bob function using DSE engine
    /// </summary>
    [Serializable]
    public class DSEFunction : BobFunction
    {
        /// <summary>
        /// Tracer keyed to the declaring type; NormalizeResult logs each normalization outcome
        /// through it at fine level.
        /// </summary>
        protected ITrace trace = TraceManager.GetTracer(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Column names for this instance; only the constructor taking a data source field assigns
        /// it, pointing it at the shared Cols array.
        /// </summary>
        protected string[] ColNames;

        /// <summary>
        /// Shared default column list holding a single empty name.
        /// </summary>
        private static string[] Cols = new string[] { "" };

        /// <summary>
        /// ZENRATOR Operator handle
        /// </summary>
        protected ZENRATOR_Normalization_Op normalizationZENRATOROperatorHandle;

        /// <summary>
        /// Default constructor for serialization
        /// </summary>
        public DSEFunction():base()
        {
        }

        /// <summary>
        /// Constructor for deserialization 
        /// </summary>
        /// <param name="name">instance name</param>
        /// <param name="parameters"></param>
        public DSEFunction(string name, DSEParams parameters)
            : base(name, parameters)
        {
            // Builds the ZENRATOR handle from the instance name, so NormalizeResult has an
            // operator even before RegisterEngines runs.
            Init();
        }


        public DSEFunction(NormFieldManager nfm, DataSourceField dataSourceField,
            AutomationProperties ap, CommonProperties cp, PresentationProperties pp) 
            : base(nfm, dataSourceField, ap, cp, pp)
        {
            this.ColNames = DSEFunction.Cols;
            // Replaces the parameters when the base left none or left another type, because every
            // later method casts BobFunctionParams to UserPlainFieldParams.
            if (!(BobFunctionParams is DSEParams))
            {
                BobFunctionParams = new DSEParams();
            }
            Init();
        }

        /// <summary>
        /// sets the input and output data types
        /// </summary>
        protected override void DefineTypes()
        {
            this.Parameters = typeof(DSEParams);
            this.ResultType = typeof(BobStringResult);
        }

        protected override void DefineUI()
        {
            this.DisplayName = "RuleBased";
        }

        private void Init()
        {
            normalizationZENRATOROperatorHandle = new ZENRATOR_Normalization_Op(Name);
        }

        /// <summary>
        /// Read the result from a cloud server
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        public override BobResult ReadCloudResult(SerializationResult result)
        {
            // Expects a StringSerializationResult; any other type fails the cast.
            return new BobStringResult((StringSerializationResult)result);
        }

        public override void RegisterEngines(ApplicationData applicationData)
        {
            base.RegisterEngines(applicationData);
            UserPlainFieldParams dseParams = (UserPlainFieldParams)this.BobFunctionParams;

            // Common parameters

            if (dseParams.IntelligentNormalization == IntelligentNormalization.StringReplacement)
            {
                // Recreates the handle from the current Name alongside creating the ZENRATOR
                // engine that string replacement needs.
                normalizationZENRATOROperatorHandle = new ZENRATOR_Normalization_Op(Name);
                applicationData.CreateZENRATOREngine();
            }
            
            // The engine choice mirrors GetDseResults: UseScenarioDSE selects the scenario engine,
            // otherwise the user engine; no DSE engine is created when UseDSE is false.
            if (dseParams.UseDSE)
            {
                if (dseParams.UseScenarioDSE)
                {
                    applicationData.CreateDSEEngine();   
                }
                else
                {
                    applicationData.CreateUserDSEEngine();
                }
            }
        }

        public override void InitDocument(ApplicationData applicationData, BobRuntimeDocument doc, XmlNode xmlParameters)
        {
            UserPlainFieldParams parameters = (UserPlainFieldParams)this.BobFunctionParams;
            // The DSE operator for UserFieldName and its pages is registered before the base
            // initialization runs.
            BobApplication.AddDSEOperator(parameters.UserFieldName, parameters.UsedPages);

            base.InitDocument(applicationData, doc, xmlParameters);
        }


        /// <summary>
        /// Returns an empty array when no operator name is set; otherwise it returns whatever the
        /// engine selected by UseScenarioDSE yields for the used pages. It does not check UseDSE.
        /// </summary>
        public static BobDSEStringResult[] GetDseResults(ApplicationData applicationData, UserPlainFieldParams parameters, UsedPages usedPages)
        {
            string operatorName = parameters.UserFieldName;
            BobDSEStringResult[] ret = new BobDSEStringResult[0];
            if (!string.IsNullOrEmpty(operatorName))
            {
                if (parameters.UseScenarioDSE)
                {
                    ret = applicationData.DSEEngine.WorkDocument(operatorName, usedPages);
                }
                else
                {
                    ret = applicationData.UserDSEEngine.WorkDocument(operatorName, usedPages);
                }
            }
            return ret;
        }

        public override BobResult WorkDocument(ApplicationData applicationData, 
                                      UsedPages usedPages, string[] cultures, string parentname)
        {
            UserPlainFieldParams parameters = (UserPlainFieldParams)this.BobFunctionParams;

            BobDSEStringResult[] dseResults = GetDseResults(applicationData, parameters, usedPages);

            // Every hit is renamed to this function's name, but only the first one is normalized
            // and returned.
            foreach (BobDSEStringResult dseResult in dseResults)
            {
                dseResult.Name = this.Name;
            }

            // With no hits, for example when UserFieldName is empty, a string result built from
            // the name alone is returned.
            if (dseResults.Any())
            {
                BobResult ret = dseResults[0];
                CultureInfo usedCultureInfo;
                // The culture picked by normalization is not used here.
                ret = this.NormalizeResult(ret, applicationData.FieldNormalizer, parentname, out usedCultureInfo);
                return ret;              
            }
            else
            {
                return new BobStringResult(this.Name);
            }
        }

        public override BobResult NormalizeResult(BobResult result, BobFieldRuleTransform fieldNormalizer, 
                                                  string parentname, out CultureInfo usedCultureInfo)
        {
            // The string-replacement path picks no culture; the base path assigns its own.
            usedCultureInfo = null;
            
                UserPlainFieldParams parameters = (UserPlainFieldParams)this.BobFunctionParams;
                if (parameters.IntelligentNormalization == IntelligentNormalization.StringReplacement)
                {
                    BobStringResult normResult = (BobStringResult)result;

                    // Keeps the extracted text as RawResult before Value may be replaced, so
                    // ToDataPool can annotate the original value.
                    normResult.RawResult = normResult.Value;

                    BobStringResult zenratorNormResult = normalizationZENRATOROperatorHandle.Usage(normResult.Value);
                    // A null value from the operator means normalization failed: the state becomes
                    // Null and Value keeps the raw text, which the trace line then shows.
                    if (zenratorNormResult.Value == null)
                    {
                        normResult.State = BobResultState.Null;
                        trace.WriteFine("Field '" + this.Name + "': Value '" + normResult.Value + "' could not be normalized");
                    }
                    else
                    {
                        normResult.Value = zenratorNormResult.Value;
                        trace.WriteFine("Field '" + this.Name + "': Normalized value '" + normResult.RawResult + "' -> '" + normResult.Value + "'");

                    }
                    // Set even when normalization failed, so the field is still annotated as
                    // processed by ZENRATOR.
                    normResult.ZENRATORNormalized = true;
                    return normResult;
                }
                else
                {
                    return base.NormalizeResult(result, fieldNormalizer, parentname, out usedCultureInfo);
                }
        }

        private bool ResultFound(BobResult res)
        {
            return res != null && !string.IsNullOrEmpty(res.ToString());
        }

        public override IEnumerable<Field> ToDataPool(BobResult bobResult, DrabeTix.Data.Xml.Document doc)
        {
            // Only the first field of the sequence receives annotations; the same sequence is
            // returned.
            IEnumerable<Field> dpResult = bobResult.ToDataPool(doc);
            if (dpResult.Any())
            {
                Field tmpField = dpResult.First();

                // The raw value is attached only when it is non-empty and differs from the final
                // text, e.g. raw '1.000' normalized to '1000'.
                if (bobResult.RawResult != null && bobResult.RawResult.Length > 0 && bobResult.RawResult != bobResult.ToString())
                {
                    tmpField = AddAnnotation(tmpField, BobResult.RawValueAnnotation, bobResult.RawResult);
                }
                // Marks fields that went through ZENRATOR, including those where normalization
                // failed.
                if (bobResult is BobStringResult && ((BobStringResult)bobResult).ZENRATORNormalized)
                {
                    tmpField = AddAnnotation(tmpField, BobResult.ZENRATORNormalizedAnnotation, "true");
                }
            }

            return dpResult;
        }

        /// <summary>
        /// Reuses an annotation with the same name when one exists and creates it only when absent,
        /// so repeated calls overwrite the value instead of adding duplicates.
        /// </summary>
        private static Field AddAnnotation(Field field, string name, string value)
        {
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

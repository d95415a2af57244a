/*
 * Runs a ZENRATOR document-separation operator over a document's used pages and returns its string
 * output. Init creates default parameters when none exist, then builds the operator from the
 * instance name and registers it. RegisterEngines creates the fulltext and ZENRATOR engines. Learn
 * forwards the recognized and validated string values, and WorkDocument wraps the operator's
 * output as a string result.
 */
using System;
using System.Windows.Forms;
using ContSelfAdapt;
using DalmeVia.Common;
using ProjectBaseIEE;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.SnapMatch.Engine;
using System.Reflection;

namespace Bob
{
    [Serializable]
    public class DocumentSeparationFunction : BobFunction
    {
        private ZENRATOR_DocumentSeparation_Op operatorHandle;

        protected ITrace trace = TraceManager.GetTracer(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// The serializer constructor skips Init, leaving no operator handle.
        /// </summary>
        public DocumentSeparationFunction() :
            base()
        {

        }

        public DocumentSeparationFunction(string name, DocumentSeparationParams parameters)
            : base(name, parameters)
        {
            Init();
        }

        public DocumentSeparationFunction(NormFieldManager nfm, DataSourceField dataSourceField,
            AutomationProperties ap, CommonProperties cp, PresentationProperties pp)
            : base(nfm, dataSourceField, ap, cp, pp)
        {
            Init();
        }

        /// <summary>
        /// sets the input and output data types
        /// </summary>
        protected override void DefineTypes()
        {
            Parameters = typeof(Bob.DocumentSeparationParams);
            this.ResultType = typeof(BobStringResult);
        }

        protected override void DefineUI()
        {
            this.DisplayName = "DocumentSeparation";
        }

        private void Init()
        {
            if (BobFunctionParams == null)
            {
                DocumentSeparationParams documentSeparationParams = new DocumentSeparationParams();
                BobFunctionParams = documentSeparationParams;
                // The Id comes from the runtime type, so a derived function records its own full
                // name.
                BobFunctionParams.Id = this.GetType().FullName;
            }
            operatorHandle = new ZENRATOR_DocumentSeparation_Op(Name);
            RegisterZENRATORInstance(this.operatorHandle);
        }

        public override BobResult ReadCloudResult(SerializationResult result)
        {
            return new BobStringResult((StringSerializationResult)result); 
        }

        public override void RegisterEngines(ApplicationData applicationData)
        {
            base.RegisterEngines(applicationData);
            DocumentSeparationParams BobParams = (DocumentSeparationParams)this.BobFunctionParams;
            applicationData.CreateFulltextEngine();
            applicationData.CreateZENRATOREngine();
        }

        public override void Learn(BobResult recResult, ZENRATOR_TempReaderExt tempReader, BobResult valResult,
                                   string layout, BobFieldRuleTransform fieldNormalizer)
        {
            DocumentSeparationParams BobParams = (DocumentSeparationParams)this.BobFunctionParams;
            // Both results must be BobStringResult; only their Value strings reach the operator.
            string strRecResult = ((BobStringResult)recResult).Value;
            string strValResult = ((BobStringResult)valResult).Value;
            this.operatorHandle.Learn(strRecResult, strValResult, tempReader);
        }

        public override BobResult WorkDocument(ApplicationData applicationData, 
                                      UsedPages usedPages, string[] cultures, string parentname)
        {
            DocumentSeparationParams BobParams = (DocumentSeparationParams)this.BobFunctionParams;

            // The operator reads the runtime document and used pages directly; its string is
            // wrapped under this function's name.
            string ret = operatorHandle.Usage(applicationData, runtimeDocument, usedPages);
            return new BobStringResult(this.Name, ret);
        }
    }
}

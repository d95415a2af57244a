using System;
using ContSelfAdapt;
using DrabeTix.Data.Xml;
using DalmeVia.Common;
using ProjectBaseIEE;
using Bob;
using System.Globalization;

namespace Bob
{
    /// <summary>
    /// Partner recognition through a self-learning ZENRATOR operator, shown as a dropdown with the
    /// partner's address.
    /// </summary>
    [Serializable]
    public class PartnerFunction : BobFunction 
    {  
        /// <summary>
        /// The ZENRATOR operator handle
        /// </summary>
        protected ZENRATOR_Partner_Op operatorHandle;

        /// <summary>
        /// The installation parameters given by the function header
        /// </summary>
        protected string InstParams;

        /// <summary>
        /// The column names given by the function header
        /// </summary>
        protected string[] ColNames;

        public PartnerFunction()
        { }

        /// <summary>
        /// Creates a partnerfunction programatically. Among those from the KG, a PartnerParams must be passed, representing the XML-persisted parameter (eg: staging table Id).
        /// </summary>
        /// <param name="name">Name of the subfield</param>
        /// <param name="parameters">BobParams (runtime-configurable parameters)</param>
        public PartnerFunction(string name, PartnerParams parameters) : base(name, parameters)
        {
           // Init needs Name and dataSourceField, so it must follow the base constructor.
           Init();
        }

        public PartnerFunction(string name, PartnerParams parameters, string column, string lookupId) : this(name, parameters)
        {
            // This replaces the whole PresentationProperties object, discarding anything set on it
            // before.
            ConfigurePresentationProperties(column, lookupId);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PartnerFunction"/> class. Constructed from an xml-serialized version in the datasourcegroup/functionlist.
        /// </summary>
        public PartnerFunction(NormFieldManager nfm, DataSourceField dataSourceField, AutomationProperties ap, CommonProperties cp, PresentationProperties pp)
                    : base(nfm, dataSourceField, ap, cp, pp)
        {
            // Here the operator is created before the default parameters are assigned; Init does
            // not read them.
            Init();
            if (BobFunctionParams == null)
            {
                BobFunctionParams = new PartnerParams();
            }
            // Later code reads LookupListSettings fields directly, so a null value has to be
            // replaced here.
            if (PresentationProperties.LookupListSettings == null)
            {
                PresentationProperties.LookupListSettings = new LookupListSettings();
            }
        }

        protected override void DefineTypes() 
        {
            Parameters = typeof(PartnerParams);
            ResultType = typeof(BobStringResult);
        }
        
        protected override void DefineUI()
        {
            PresentationProperties.ControlType = ControlType.dropdown;
            DisplayName = "Partner";
        }

        private void Init()
        {
            operatorHandle = new ZENRATOR_Partner_Op(Name);
            // The operator's table is named after the data source field.
            operatorHandle.TableName = dataSourceField.Name;
            RegisterZENRATORInstance(operatorHandle);
        }

        private void ConfigurePresentationProperties(string column, string lookupId)
        {
            PresentationProperties = new PresentationProperties()
            {
                LookupListSettings = new LookupListSettings()
                {
                    Column = column,
                    DisplayFormat = "<" + column + ">\n <COMPANY>\n<STREET>\n<ZIP> <CITYNAME>",
                    LookupID = lookupId
                }
            };
        }

        #region Cloud
        public override BobResult ReadCloudResult(SerializationResult result)
        {
            return new BobStringResult((StringSerializationResult)result);
        }
        #endregion

        public override void RegisterEngines(ApplicationData applicationData)
        {
            base.RegisterEngines(applicationData);
            applicationData.CreateZENRATOREngine();
        }

        public override void InitApplication(string engineBaseDir)
        {
            base.InitApplication(engineBaseDir);
        }

        public override void Learn(BobResult recResult, ZENRATOR_TempReaderExt tempReader, BobResult valResult, string layout, BobFieldRuleTransform fieldNormalizer)
        {
            // Learning goes by text only, comparing the recognized and validated results as
            // strings.
            operatorHandle.Learn(recResult.ToString(), valResult.ToString(), tempReader, layout);
        }

        /// <summary>
        /// Works the document.
        /// </summary>
        /// <param name="applicationData">The application data.</param>
        /// <param name="usedPages">The used pages.</param>
        /// <param name="cultures">The cultures.</param>
        /// <param name="parentname">The name of the parent field (in dependency case).</param>
        public override BobResult WorkDocument(ApplicationData applicationData, UsedPages usedPages, string[] cultures, string parentname)
        {
            // work document
            var bobPartnerResult = (BobStringResult)((BobListResult)operatorHandle.Usage(applicationData, runtimeDocument, usedPages, Name)).Elements[0];

            // important: must do this so that the output is displayed. Can be either validated or proposal. This is the most likely case
            bobPartnerResult.State = BobResultState.Found;

            CultureInfo culture;
            var returnResult = NormalizeResult(bobPartnerResult, applicationData.FieldNormalizer, parentname, out culture);
            return returnResult;
        }

        public override void CheckFunction()
        {
            // The rule runs one way only: a column is required when a staging table is set, while
            // a column without a table passes.
            if (!String.IsNullOrEmpty(PresentationProperties.LookupListSettings.LookupID) && String.IsNullOrEmpty(PresentationProperties.LookupListSettings.Column))
            {
                throw new Exception("Column must be indicated if a Staging table is used.");
            }
        }

        public override string[] Subfields 
        {
            get 
            { 
                // return ColNames if it was defined in the Header
                if (ColNames != null)
                {
                    // ColNames is never assigned in this class, so a single empty name is what
                    // this returns unless a subclass sets it.
                    return ColNames;
                }
                else
                {
                    // no sub field
                    return new string[] { "" };
                }
            }
        }
    }
}

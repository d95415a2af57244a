using ContSelfAdapt;
using DalmeVia.Common;
using System;
using System.Xml;

namespace Bob
{
    /// <summary>
    /// Extended Bob classification function.
    /// </summary>
    [Serializable]
    public class ExtendedClassificationFunction : ClassificationFunction
    {
        /// <summary>
        /// Null until RegisterEngines or Learn runs; InitDocument and WorkDocument dereference it,
        /// so one of those must come first.
        /// </summary>
        private PartnerFunction partnerFunction;

        /// <summary>
        /// Initializes a new instance of the <see cref="ExtendedClassificationFunction"/>
        /// class.
        /// </summary>
        public ExtendedClassificationFunction()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ExtendedClassificationFunction"/>
        /// class.
        /// </summary>
        /// <param name="name">Unique function name</param>
        /// <param name="parameters">Bob parameters</param>
        public ExtendedClassificationFunction(string name, ExtendedClassificationParams parameters)
            : base(name, parameters)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ExtendedClassificationFunction"/>
        /// class using most generic constructor.
        /// </summary>
        /// <param name="nfm">Norm field manager</param>
        /// <param name="dataSourceField">Data source field</param>
        /// <param name="ap">Automation properties</param>
        /// <param name="cp">Common properties</param>
        /// <param name="pp">Presentation properties</param>
        public ExtendedClassificationFunction(
            NormFieldManager nfm,
            DataSourceField dataSourceField,
            AutomationProperties ap,
            CommonProperties cp,
            PresentationProperties pp)
            : base(nfm, dataSourceField, ap, cp, pp)
        {
        }

        /// <inheritdoc />
        protected override void DefineTypes()
        {
            Parameters = typeof(ExtendedClassificationParams);
            ResultType = typeof(BobStringResult);
        }

        /// <inheritdoc />
        protected override void DefineUI()
        {
            this.DisplayName = "ExtendedClassification";
        }

        /// <inheritdoc />
        public override void RegisterEngines(ApplicationData applicationData)
        {
            //create partner function for further use
            partnerFunction = new PartnerFunction(this.Name + "_Partner", new PartnerParams());

            base.RegisterEngines(applicationData);
            // Registered with the same application data, after the base function.
            partnerFunction.RegisterEngines(applicationData);
        }

        /// <inheritdoc />
        public override void InitDocument(ApplicationData applicationData, BobRuntimeDocument doc, XmlNode xmlParameters)
        {
            base.InitDocument(applicationData, doc, xmlParameters);
            // The partner gets the same document and XML parameters as the base.
            partnerFunction.InitDocument(applicationData, doc, xmlParameters);
        }

        /// <inheritdoc />
        public override BobResult WorkDocument(
            ApplicationData applicationData,
            ProjectBaseIEE.UsedPages usedPages,
            string[] cultures,
            string parentname)
        {
            // The base classification result is discarded; only the partner lookup result is
            // returned.
            base.WorkDocument(applicationData, usedPages, cultures, parentname);

            // Runs on the same pages, cultures and parent name as the base call. Its result is
            // then renamed so it is reported under this function's name, not the partner's.
            var partnerResult = partnerFunction.WorkDocument(
                applicationData,
                usedPages,
                cultures,
                parentname);

            //return partner result with new name
            partnerResult.Name = this.Name;
            return partnerResult;
        }

        /// <inheritdoc />
        public override void Learn(
            BobResult recResult,
            ZENRATOR_TempReaderExt tempReader,
            BobResult valResult,
            string layout,
            BobFieldRuleTransform fieldNormalizer)
        {
            base.Learn(recResult, tempReader, valResult, layout, fieldNormalizer);

            // Learn always builds a new partner with default parameters, replacing any instance
            // created by RegisterEngines.
            partnerFunction = new PartnerFunction(this.Name + "_Partner", new PartnerParams());
            partnerFunction.Learn(recResult, tempReader, valResult, layout, fieldNormalizer);
        }
    }
}

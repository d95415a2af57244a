/*
 * Defines a list-style field function for PO numbers. DefineTypes binds it to PONumberParams and
 * BobStringsResult, and DefineUI names it and presents it as a multi-value control. The
 * parameterless and two-argument constructors only pass their arguments to the base class, while
 * the five-argument one also checks the parameters object.
 */
namespace Bob
{
    using System;

    using DrabeTix.Diagnostics.Tracing;

    [Serializable]
    public class PONumberFunction : UserPlainListFunction
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the PONumberFunction class.
        /// </summary>
        public PONumberFunction()
        {
        }

        /// <summary>
        /// Initializes a new instance of the PONumberFunction class.
        /// </summary>
        public PONumberFunction(string name, PONumberParams parameters)
            : base(name, parameters)
        {
        }

        public PONumberFunction(DalmeVia.Common.NormFieldManager nfm,
                                 DalmeVia.Common.DataSourceField dataSourceField,
                                 DalmeVia.Common.AutomationProperties ap,
                                 DalmeVia.Common.CommonProperties cp,
                                 DalmeVia.Common.PresentationProperties pp)
        : base(nfm, dataSourceField, ap, cp, pp)
        {
            // A null value, or parameters of any other type, fails this is-check, so either case
            // is replaced with a fresh PONumberParams.
            if (!(BobFunctionParams is PONumberParams))
            {
                BobFunctionParams = new PONumberParams();
            }
        }

        #endregion Constructor

        #region HandleProperties

        /// <summary>
        /// DefineTypes implementation.
        /// </summary>
        protected override void DefineTypes()
        {
            this.Parameters = typeof(PONumberParams);
            this.ResultType = typeof(BobStringsResult);
        }

        /// <summary>
        /// DefineUI implementation.
        /// </summary>
        protected override void DefineUI()
        {
            this.DisplayName = "PONumber";


            // Besides the display name, the field is shown as a multi-value control, in line with
            // the list-style base class.
            PresentationProperties.ControlType = DalmeVia.Common.ControlType.MultiValue;
        }
    }
    #endregion HandleProperties
}

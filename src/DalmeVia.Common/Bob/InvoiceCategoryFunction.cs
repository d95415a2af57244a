using DalmeVia.Common;
using System;
using System.Linq;

namespace Bob
{
    /// <summary>
    /// Function distinguishing between the invoices of different origin based on the extracted attributes.
    /// Extrapolated from <see cref="DSEFunction"/>.
    /// </summary>
    [Serializable]
    public class InvoiceCategoryFunction : DSEFunction
    {
        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="InvoiceCategoryFunction"/> class.
        /// </summary>
        public InvoiceCategoryFunction()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="InvoiceCategoryFunction"/> class.
        /// </summary>
        /// <param name="name">Unique function name</param>
        /// <param name="parameters">Bob parameters</param>
        public InvoiceCategoryFunction(string name, InvoiceCategoryParams parameters)
            : base(name, parameters)
        {
        }

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="InvoiceCategoryFunction"/> class using
        /// most generic constructor.
        /// </summary>
        /// <param name="nfm">Norm field manager</param>
        /// <param name="dataSourceField">Data source field</param>
        /// <param name="ap">Automation properties</param>
        /// <param name="cp">Common properties</param>
        /// <param name="pp">Presentation properties</param>
        public InvoiceCategoryFunction(
            NormFieldManager nfm,
            DataSourceField dataSourceField,
            AutomationProperties ap,
            CommonProperties cp,
            PresentationProperties pp)
            : base(nfm, dataSourceField, ap, cp, pp)
        {
            // The base constructor can leave parameters of another type, or null; both fail this
            // check and are replaced by defaults, so the parameters can be treated as
            // InvoiceCategoryParams. Settings of any other type are dropped.
            if (!(BobFunctionParams is InvoiceCategoryParams))
            {
                BobFunctionParams = new InvoiceCategoryParams();
            }
        }

        /// <inheritdoc />
        protected override void DefineTypes()
        {
            // Must match the parameter type enforced in the constructor.
            Parameters = typeof(InvoiceCategoryParams);
            ResultType = typeof(BobStringResult);
        }

        /// <inheritdoc />
        protected override void DefineUI()
        {
            // The category is picked from a drop-down list rather than typed.
            PresentationProperties.ControlType = ControlType.ComboBox;
            this.DisplayName = "InvoiceCategory";
        }
    }
}

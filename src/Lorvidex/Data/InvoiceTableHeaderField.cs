using DalmeVia.Common;
using DrabeTix.Data.Xml;
using Microsoft.Practices.Unity;

namespace Lorvidex.Data
{
    /// <summary>
    /// ViewModel for the header of a table
    /// </summary>
    public class InvoiceTableHeaderField : ViewModel
    {
        private bool isHighlighted;
        private bool ruleError;
        /// <summary>
        /// Index of the column that this field is in
        /// </summary>
        public int DatagridColumnIndex = -1;
        /// <summary>
        /// Initializes a new instance of the <see cref="InvoiceTableHeaderField" /> class.
        /// </summary>
        /// <param name="services">The unity container.</param>
        /// <param name="parent">The parent.</param>
        /// <param name="field">The output field.</param>
        public InvoiceTableHeaderField(IUnityContainer services, ViewModel parent, OutputField field)
            : base(services, parent)
        {
            this.OutputField = field;
            ruleError = false;
            BusinessDataGrid bdg = Parent as BusinessDataGrid;
            if (bdg != null)
                DatagridColumnIndex = bdg.columns.IndexOf(this.OutputField.DataSourceField.Name);
        }

        /// <summary>
        /// Additional constructor for cases, where the highlighting is defined in the document class
        /// Ruleerror is ignored, because the invoicewindow does the mark and deletion of the ruleerrors, columns are independent.
        /// </summary>
        /// <param name="services">The unity container.</param>
        /// <param name="parent">The parent.</param>
        /// <param name="field">The output field.</param>
        /// <param name="headerfield">The header field.</param>
        public InvoiceTableHeaderField(IUnityContainer services, ViewModel parent, OutputField field, XmlBusinessField headerfield)
            : this(services, parent, field)
        {
            // The chained constructor has already set these values; repeating them here leaves the
            // result unchanged.
            this.OutputField = field;
            ruleError = false;
            this.HeaderField = headerfield;
            BusinessDataGrid bdg = Parent as BusinessDataGrid;
            if (bdg != null)
                DatagridColumnIndex = bdg.columns.IndexOf(this.OutputField.DataSourceField.Name);
        }

        /// <summary>
        /// Gets or sets the output field
        /// </summary>
        public OutputField OutputField { get; set; }
        /// <summary>
        /// Gets or sets the header field
        /// </summary>
        public XmlBusinessField HeaderField { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is highlighted.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is highlighted; otherwise, <c>false</c>.
        /// </value>
        public bool IsHighlighted
        {
            get
            {
                return isHighlighted;
            }

            set
            {
                isHighlighted = value;
                SendPropertyChanged("IsHighlighted");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is a RuleError.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance has a RuleError; otherwise, <c>false</c>.
        /// </value>
        public bool RuleError
        {
            get
            {
                return ruleError;
            }

            set
            {
                ruleError = value;
                SendPropertyChanged("RuleError");
                // The grid is notified as well so it can refresh its own error state whenever any
                // column's rule error changes.
                BusinessDataGrid bdg = Parent as BusinessDataGrid;
                if (bdg != null)
                    bdg.SendPropertyChanged("RuleError");
            }
        }

        /// <summary>
        /// Gets the name of the field
        /// </summary>
        public string Name
        {
            get { return OutputField.Name; }
        }

        /// <summary>
        /// Gets the label, taken from localization resources if not overridden in ruleo
        /// </summary>
        public string Label
        {
            get
            {
                if (string.IsNullOrEmpty(OutputField.PresentationProperties.Label))
                {
                    // Resource key is "PredefField_" + document model name + "_" + parent name +
                    // field name, with no separator between the last two; for model "Inv", parent
                    // "Items", field "Qty" the key is "PredefField_Inv_ItemsQty". The document is
                    // the parent, or the parent field's document (a grid or the invoice table).
                    var document = this.Parent as BusinessDocument ?? (this.Parent as BusinessField)?.Document;
                    if (document == null)
                        return this.OutputField.Name;
                    var resourceText = Lorvidex.Data.Properties.Resources.ResourceManager.GetString("PredefField_" + document.Model.Name + "_" + this.OutputField.Parent.Name + this.OutputField.Name);
                    // Falls back to the raw field name when no localized text exists.
                    return resourceText != null ? resourceText : this.OutputField.Name;
                }
                else return OutputField.PresentationProperties.Label;

            }
        }

        /// <summary>
        /// Gets or sets the name of the amount block sub field
        /// </summary>
        public string AmountBlockSubFieldName { get; set; }
    }
}

using System.Windows;
using DrabeTix.Data.Xml;
using DrabeTix.Data.Xml.Schema;
using Microsoft.Practices.Composite.Presentation.Commands;
using Microsoft.Practices.Unity;
using DrabeTix.Diagnostics.Tracing;
using DalmeVia.Common;

namespace Lorvidex.Data
{
    /// <summary>
    /// Extends <see cref="InvoiceItemBusinessField"/> to add correlating sign field support
    /// </summary>
    public class InvoiceItemBusinessFlagField : InvoiceItemBusinessField
    {
        private string dText;
        private bool credit;

        /// <summary>
        /// Initializes a new instance of the <see cref="InvoiceItemBusinessFlagField" /> class.
        /// </summary>
        /// <param name="services">The unity container.</param>
        /// <param name="parent">The parent.</param>
        /// <param name="parentField">The parentfield.</param>
        /// <param name="model">The model.</param>
        /// <param name="headerField">the header field.</param>
        public InvoiceItemBusinessFlagField(IUnityContainer services, BusinessDocument parent, BusinessField parentField, Field model, InvoiceTableHeaderField headerField)
            : base(services, parent, parentField, model, headerField)
        {
            InvoiceApplicationStrategy strategy = ProjectManager.Instance.CurrentProject.Project.ApplicationStrategy as InvoiceApplicationStrategy;
            string cCode = strategy.InvoiceDocumentTypeStrategy.Country.Windows;
            // Sets the culture on the shared resource class, so every later resource lookup
            // follows the display culture of the last document that created such a field.
            Properties.Resource1.Culture = parent.DisplayCulture;
        }

        /// <summary>
        /// Callback when the value is set by a rule
        /// </summary>
        protected override void ValueSetByScripting()
        {
            // A rule may have written the sign directly, so Credit and Value are re-read by the UI
            // before the base handling runs.
            SendPropertyChanged("Credit");
            SendPropertyChanged("Value");
            base.ValueSetByScripting();
        }

        /// <summary>
        /// Gets or sets the DText
        /// </summary>
        public string DText
        {
            get
            {
                // An empty or unset text falls back to the localized debit text, so a field never
                // shown as credit reads as debit.
                if (dText == null || dText == string.Empty)
                    dText = Properties.Resource1.DebitValue;
                return dText;
            }
            set
            {
                dText = value;
            }
        }

        /// <summary>
        /// Gets or sets a value whether this is a credit item
        /// </summary>
        public bool Credit
        {
            get
            {
                //validate the combination of value and number.
                //the value weights more than the number checkbox (the user could have tabbed into the cell and edit the number)
                bool isC = credit;
                // The stored value wins over the cached flag: a user may have typed the sign into
                // the cell instead of using the checkbox.
                if (Value == CreditSign)
                    isC = true;
                if (Value == DebitSign)
                    isC = false;

                // Re-syncs through the setter so Value, DText and the row flag are updated
                // together when the value disagrees with the flag.
                if (isC != credit)
                    Credit = isC;
                return credit;
            }
            set
            {
                if (value != credit)
                {
                    credit = value;
                    // UserCode is switched on only while the sign is written and then restored to
                    // its earlier state, so the write counts as user code without changing the
                    // mode for later edits.
                    bool adminMode = this.Document.Root.UserCode;
                    this.Document.Root.UserCode = true;
                    if (credit)
                    {
                        Value = CreditSign;
                        DText = Properties.Resource1.CreditValue;
                    }
                    else
                    {
                        Value = DebitSign;
                        DText = Properties.Resource1.DebitValue;
                    }
                    this.Document.Root.UserCode = adminMode;
                    InvoiceTableRow row = ParentField as InvoiceTableRow;
                    if (row != null)
                    {
                        // Lets the row raise its own CreditFlag change; the row reads the flag
                        // from the pool, not from this field.
                        row.CreditFlag = credit;
                    }

                    SendPropertyChanged("DText");
                    SendPropertyChanged("Value");
                }
            }
        }

        /// <summary>
        /// Gets or sets the value
        /// </summary>
        public override string Value
        {
            get
            {
                return base.Value;
            }

            set
            {
                // belravel stays true only while the base setter runs and is reset afterwards; an
                // exception in the base setter would leave it true.
                belravel = true;
                base.Value = value;
                belravel = false;
            }
        }
    }
}

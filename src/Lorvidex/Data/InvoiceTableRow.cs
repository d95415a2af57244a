using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Microsoft.Practices.Composite.Presentation.Commands;
using Microsoft.Practices.Unity;
using DrabeTix.Data.Xml;
using DrabeTix.Data.Xml.Schema;
using DalmeVia.Common;
using Lorvidex.Data.UI;

namespace Lorvidex.Data
{
    /// <summary>
    /// ViewModel of a table row
    /// </summary>
    public class InvoiceTableRow : XmlBusinessField
    {
        #region delegate commands
        /// <summary>
        /// Gets the AddInvoiceTableRowAboveCommand
        /// </summary>
        public DelegateCommand<object> AddInvoiceTableRowAboveCommand { get; private set; }
        /// <summary>
        /// Gets the DeleteInvoiceTableRowCommand
        /// </summary>
        public DelegateCommand<object> DeleteInvoiceTableRowCommand { get; private set; }
        /// <summary>
        /// Gets the AddInvoiceTableRowBelowCommand
        /// </summary>
        public DelegateCommand<object> AddInvoiceTableRowBelowCommand { get; private set; }
        #endregion

        /// <summary>
        /// Callback when the value is set by a rule
        /// </summary>
        protected override void ValueSetByScripting()
        {
            // A rule may have changed the sign flag in the pool, so CreditFlag is re-read by the
            // UI.
            SendPropertyChanged("CreditFlag");
            base.ValueSetByScripting();
        }

        /// <summary>
        /// Gets or sets the wellknown Poolrow
        /// </summary>
        public TableRow PoolRow { get; set; }

        /// <summary>
        /// Boolean value whether the second line is visible
        /// </summary>
        public bool SecondLineVisible
        {
            get 
            {
                return this.SecondLineFields.Count > 0;
            }
        }
        private bool isHighlighted;

        /// <summary>
        /// Boolean value whether the row has a sign flag
        /// </summary>
        public bool CreditFlag
        {
            get 
            {
                bool value = false;
                // Read straight from the pool row on every get, so the flag always reflects the
                // stored ItemSignFlag value.
                var s = PoolRow.Fields["ItemSignFlag"];

                if (s != null && s.Value == CreditSign)
                {
                    value = true;
                }
                return value;
            }
            set 
            { 
                // The setter stores nothing; it only triggers a re-read of the pool value.
                SendPropertyChanged("CreditFlag");
            }
        }
        /// <summary>
        /// Boolean value whether the fields within this row have a seocnd source value.
        /// </summary>
        public bool HasSecondSource { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the second source page.
        /// </summary>
        /// <value>
        ///    the page of the second source page.
        /// </value>
        public int SecondSourcePage { get; set; }

        /// <summary>
        /// Gets or sets the second source zone.
        /// </summary>
        /// <value>
        /// The second source zone.
        /// </value>
        public Rect SecondSourceZone { get; set; }

        /// <summary>
        /// Gets the rows collection
        /// </summary>
        public InvoiceTableRows Rows { get; }

        /// <summary>
        /// Gets the fields within this row.
        /// </summary>
        /// <value>The fields.</value>
        public ObservableCollection<BusinessField> Fields { get; private set; } = new ObservableCollection<BusinessField>();

        /// <summary>
        /// Gets the Guid
        /// </summary>
        public System.Guid Guid { get; }
        /// <summary>
        /// Gets the fields from the second line of the row.
        /// </summary>
        /// <value>The fields.</value>
        public ObservableCollection<BusinessField> SecondLineFields { get; private set; } = new ObservableCollection<BusinessField>();

        /// <summary>
        /// Initializes a new instance of the <see cref="InvoiceTableRow" /> class.
        /// </summary>
        /// <param name="services">The unity container.</param>
        /// <param name="parent">The parent collection.</param>
        /// <param name="innerRow">The inner row.</param>
        /// <param name="headers">The column headers.</param>
        /// <param name="secondLineHeaders">The column headers of the second line.</param>
        public InvoiceTableRow(IUnityContainer services, InvoiceTableRows parent, TableRow innerRow, ObservableCollection<InvoiceTableHeaderField> headers, ObservableCollection<InvoiceTableHeaderField> secondLineHeaders) :
            base(services, parent.TableField.Document, parent.TableField, innerRow)
        {
            PoolRow = innerRow;
            Guid = System.Guid.NewGuid();
            Rows = parent;
            SecondSourcePage = -1;


            if (Model != null)
            {
                Fields.Clear();
                int refPage = -1;
                this.HasSecondSource = false;
                foreach (var header in headers)
                {
                    // Every header column gets a pool field; missing ones are created so the row
                    // always has one field per column.
                    var bField = (Field)((Field)innerRow).Fields[header.Name];
                    InvoiceItemBusinessField tableBusinessField = null;

                    if (bField == null)
                    {
                        bField = new Field(innerRow.OwnerDataPool, header.Name);
                        innerRow.Fields.Add(bField);
                    }
                    if (bField.Sources.Count > 0)
                    {
                        // The page of the first sourced field becomes the reference; any later
                        // field sourced on another page marks the row as spread over pages.
                        if (refPage == -1)
                        {
                            refPage = bField.Sources[0].PageNumber;
                        }
                        // check for second source on another page
                        if (bField.Sources[0].PageNumber != refPage)
                        {
                            this.HasSecondSource = true;
                        }
                    }
                    switch (header.OutputField.PresentationProperties.ControlType)
                    {
                        case ControlType.ItemQualifier:
                            tableBusinessField = new ItemQualifierBusinessField(services, parent.TableField.Document, this, bField, header);
                            break;
                        case ControlType.CheckBox:
                            tableBusinessField = new InvoiceItemBusinessFlagField(services, parent.TableField.Document, this, bField, header);
                            break;
                        default:
                            tableBusinessField = new InvoiceItemBusinessField(services, parent.TableField.Document, this, bField, header);
                            break;
                    }
                    if (tableBusinessField != null)
                    {
                        // Scripting is switched off while the initial value is loaded unless
                        // automatic table completion is running, so loading a row fires no rules
                        // in normal use.
                        tableBusinessField.DisableScripting = !((BusinessDocument)Parent).TAuInProgress;
                        bool belravelOld = tableBusinessField.Belravel;
                        if (!tableBusinessField.DisableScripting)
                            tableBusinessField.Belravel = true;
                        tableBusinessField.Value = bField.Value;
                        tableBusinessField.DisableScripting = false;
                        tableBusinessField.Belravel = belravelOld;

                        Fields.Add(tableBusinessField);
                    }
                }
                foreach (var header in secondLineHeaders)
                {
                    // Looked up through PoolRow, which is the same object as innerRow.
                    var bField = (Field)this.PoolRow.Fields[header.Name];
                    InvoiceItemBusinessField tableBusinessField = null;

                    if (bField == null)
                    {
                        bField = new Field(PoolRow.OwnerDataPool, header.Name);
                        innerRow.Fields.Add(bField);
                    }
                    switch (bField.Name)
                    {
                        // The second line is matched by field name, not control type; only
                        // DebitRow gets sign handling.
                        case "DebitRow":
                            tableBusinessField = new InvoiceItemBusinessFlagField(services, parent.TableField.Document, this, bField, header);
                            break;
                        default:
                            tableBusinessField = new InvoiceItemBusinessField(services, parent.TableField.Document, this, bField, header);
                            break;
                    }
                    if (tableBusinessField != null)
                    {
                        // Here the field is added before its value is set and scripting is not
                        // suppressed, unlike the first line.
                        SecondLineFields.Add(tableBusinessField);
                        tableBusinessField.Value = bField.Value;
                    }
                }
                OutputGroup thisPoolRow = parent.TableField.OutputField as OutputGroup;
                if (thisPoolRow != null)
                {
                    foreach (OutputField field in thisPoolRow.Fields)
                    {
                        Field targettypeField = null;
                        // Every output field of the table group gets a pool field, even ones not
                        // shown as a column, so the pool row holds the full field set.
                        foreach (DataNode item in innerRow.Fields)
                        {
                            if (item.Name == field.Name)
                            {
                                targettypeField = (Field)item;
                                break;
                            }
                        }
                        if (targettypeField == null)
                        {
                            targettypeField = new Field(innerRow.OwnerDataPool, field.Name);
                            innerRow.Fields.Add(targettypeField);
                        }
                    }
                }
                // A row sourced on more than one page gets its zone enclosed through table
                // completion.
                if (HasSecondSource)
                    TableAutoCompletion.encloseZone(this);
            }
            AttachCommands();
        }

        /// <summary>
        /// Attaches the commands.
        /// </summary>
        private void AttachCommands()
        {
            DeleteInvoiceTableRowCommand = new DelegateCommand<object>(
                delegate(object o) { DeleteTableRow(); },
                delegate(object o) { return CanDeleteTableRow(); });

            AddInvoiceTableRowAboveCommand = new DelegateCommand<object>(
                delegate(object o) { AddTableRowAbove(); },
                delegate(object o) { return CanAddTableRowAbove(); });

            AddInvoiceTableRowBelowCommand = new DelegateCommand<object>(
                delegate(object o) { AddTableRowBelow(); },
                delegate(object o) { return CanAddTableRowBelow(); });
        }

        /// <summary>
        /// Gets a value indicating whether this instance can add a row above this row.
        /// </summary>
        /// <returns>
        /// Retursn true if the row above this row cann be added.
        /// </returns>
        public bool CanAddTableRowAbove()
        {
            return true;
        }

        /// <summary>
        /// Adds the row above this row.
        /// </summary>
        public void AddTableRowAbove()
        {
            Rows.AddRowAbove(this);
        }

        /// <summary>
        /// Gets a value indicating whether this instance can delete this table row.
        /// </summary>
        /// <returns>
        /// Retursn true if this row cann be deleted.
        /// </returns>
        public bool CanDeleteTableRow()
        {
            return true;
        }

        /// <summary>
        /// Deletes this table row.
        /// </summary>
        public void DeleteTableRow()
        {
            Rows.DeleteRow(this);
            // Detached from the table after removal, so the row no longer points to its parent
            // field.
            this.ParentField = null;
        }

        /// <summary>
        /// Gets a value indicating whether this instance can add a row below this row.
        /// </summary>
        /// <returns>
        /// Retursn true if the row below this row cann be added.
        /// </returns>
        public bool CanAddTableRowBelow()
        {
            return true;
        }

        /// <summary>
        /// Adds the row below this row.
        /// </summary>
        public void AddTableRowBelow()
        {
            Rows.AddRowBelow(this);
        }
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
        /// Sets the focus to first field.
        /// </summary>
        public void SetFocusToFirstField()
        {
            // Focus goes to the first editable visible field of the first line, then of the
            // second; if none exists focus stays where it was.
            foreach (BusinessField field in this.Fields)
            {
                if (!field.IsReadOnly && field.IsVisible)
                {
                    field.SetFocus();

                    return;
                }
            }

            foreach (BusinessField field in this.SecondLineFields)
            {
                if (!field.IsReadOnly && field.IsVisible)
                {
                    field.SetFocus();

                    return;
                }
            }
        }

        /// <summary>
        /// Sets the focus to last field.
        /// </summary>
        public void SetFocusToLastField()
        {
            // Searches backwards from the end of the second line, then of the first line,
            // mirroring SetFocusToFirstField.
            if (this.SecondLineFields.Count > 0)
            {
                for (int i = this.SecondLineFields.Count - 1; i >= 0; i--)
                {
                    BusinessField field = this.SecondLineFields[i];
                    if (!field.IsReadOnly && field.IsVisible)
                    {
                        field.SetFocus();

                        return;
                    }
                }
            }

            if (this.Fields.Count > 0)
            {
                for (int i = this.Fields.Count - 1; i >= 0; i--)
                {
                    BusinessField field = this.Fields[i];
                    if (!field.IsReadOnly && field.IsVisible)
                    {
                        field.SetFocus();

                        return;
                    }
                }
            }
        }
        /// <summary>
        /// Gets or sets a value whether this row is a sample row (produced by the sample table feature)
        /// </summary>
        public bool IsSampleRow {get;set;}

        /// <summary>
        /// Called when [terminating].
        /// </summary>
        protected override void OnTerminating()
        {
            if (Fields != null)
            {
                // Collections are cleared and dropped before base termination; later reads of
                // Fields or SecondLineFields return null.
                Fields.Clear();
            }
            if (SecondLineFields != null)
            {
                SecondLineFields.Clear();
            }
            Fields = null;
            SecondLineFields = null;
            base.OnTerminating();
        }
    }
}

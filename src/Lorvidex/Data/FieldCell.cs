/*
 * Wraps one IField as a BusinessDataGrid cell and keeps the grid text, the field and the table
 * state in step. The constructor subscribes to the field's PropertyChanged, and Terminate removes
 * that subscription. Reads of MyValue return a display string cached in formattedvalue, rebuilt by
 * BusinessTable.FieldToShowScriptingExtension only while valuechanged is set. Writes through
 * MyValue store the value, maintain the raw-value and modified-zone annotations, clear check
 * results, run scripting, toggle table emptiness and recompute the verify result before raising
 * notifications. When the field changes and this cell is not the grid's current cell, the new text
 * and state brush are pushed into the TextBox or TextBlock at the cell's row and column.
 */
#region Using directives

using System;
using System.Windows;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Media;
using DrabeTix.Data.Xml;
using DrabeTix.Diagnostics.Tracing;
using Lorvidex.Data.UI;
using DrabeTix.Data.Xml.Norm;
using Bob;
using DalmeVia.Common;
using System.Collections.Generic;
using System.Diagnostics;
using ImageSource = System.Windows.Media.ImageSource;
#endregion

namespace Lorvidex.Data
{
    public class FieldCell : INotifyPropertyChanged
    {
        /// <summary>
        /// Backing delegate for the explicit PropertyChanged accessors; SendPropertyChanged invokes
        /// it only when a handler is attached.
        /// </summary>
        private PropertyChangedEventHandler propertyChangedEvent;
        public IField Field { get; set; }
        public FieldRow FieldRow;
        private FieldSnippedCache snippetCache;
        /// <summary>
        /// When true, an empty value written through MyValue sets the field to Erroneous, and
        /// StateColor shows the error brush for Missing as well as Erroneous fields.
        /// </summary>
        private readonly bool pflichtfeld;
        /// <summary>
        /// Set only when the table is a Bob invoice and the field is named "Unit"; it makes the
        /// MyValue setter copy typed text into the raw-value annotation, as Belravel tables do.
        /// </summary>
        private readonly bool isItemUnit;
        /// <summary>
        /// While true, the MyValue setter ignores every write, including its annotations, scripting
        /// and notifications.
        /// </summary>
        public bool blockSetMyValue;
        private Brush _StateColor;

        /// <summary>
        /// Requires a non-null Field. The flag, bool and list subclasses override this to always
        /// return true, so FieldRow.emptyrow is decided by the other cells.
        /// </summary>
        public virtual bool emptycell
        {
            get { return Field.Value.Length == 0; }
        }

        public BusinessDataGrid BusinessTable { get; set; }

        public virtual ValueVerifyResult VerifyResult
        {
            get { return verifyResult; }
            set
            {
                bool s = value.Success;
                verifyResult = value;
            }
        }

        private String formattedvalue = "";
        /// <summary>
        /// Starts true so the first MyValue read formats the field instead of returning the empty
        /// initial string.
        /// </summary>
        internal bool valuechanged = true;
        protected ValueVerifyResult verifyResult = new ValueVerifyResult("", true);

        public FieldCell(IField field, FieldRow row, BusinessDataGrid table, bool pflichtfeld)
        {
            Field = field;
            ((DrabeTix.Data.Xml.Field)Field).PropertyChanged += Field_PropertyChanged;
            BusinessTable = table;
            FieldRow = row;
            this.pflichtfeld = pflichtfeld;
            if (table.isBobInvoice)
            {
                if (field.Name == "Unit")
                {
                    this.isItemUnit = true;
                }

            }

        }

        private void Field_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var thisAsFCFlag = this as FieldCellFlag;
            if(thisAsFCFlag != null)
            {
                var t = thisAsFCFlag.Field.Value.Length;
            }

            // Marks the cached text stale so the next MyValue read reformats it.
            valuechanged = true;

            // Visuals are refreshed only when the grid exists and this is not the grid's current
            // cell; flag cells return after marking the cache stale.
            if (BusinessTable.mygrid != null && this != BusinessTable.GetCurrentFieldCell())
            {
                if(thisAsFCFlag != null)
                {
                    var t = thisAsFCFlag.Field.Value.Length;
                    return;
                }

                // The row index comes from the grid's Items, and the cell's position in the row's
                // cells list is used as the column index.
                int row = BusinessTable.mygrid.Items.IndexOf(FieldRow);
                int col = FieldRow.cells.IndexOf(this);

                TextBox tb = BusinessTable.GetTextBox(BusinessTable.mygrid, row, col);
                if (tb != null)
                {
                    valuechanged = true;
                    // Because valuechanged was just set, reading MyValue here reformats the field
                    // before the text is assigned.
                    tb.Text = MyValue;
                    // Erroneous maps to the table's bgEr brush and any other state to bgOk;
                    // assigning StateColor raises a StateColor notification.
                    tb.Background = (Field.State == DataState.Erroneous ? BusinessTable.bgEr : BusinessTable.bgOk);
                    StateColor = Field.State == DataState.Erroneous ? BusinessTable.bgEr : BusinessTable.bgOk;
                }
                else
                {
                    TextBlock tbl = BusinessTable.GetTextBlock(BusinessTable.mygrid, row, col);
                    if (tbl != null)
                    {
                        valuechanged = true;
                        tbl.Background = (Field.State == DataState.Erroneous ? BusinessTable.bgEr : BusinessTable.bgOk);
                        StateColor = Field.State == DataState.Erroneous ? BusinessTable.bgEr : BusinessTable.bgOk;
                    }
                }
            }
        }

        public void Terminate()
        {
            ((DrabeTix.Data.Xml.Field)Field).PropertyChanged -= Field_PropertyChanged;
        }

        /// <summary>
        /// Unlike the MyValue getter, this always reformats regardless of valuechanged and then
        /// clears the flag; it returns "" when there is no field.
        /// </summary>
        public override string ToString()
        {
            if(Field != null)
            {
                valuechanged = false;

                if (Field.Value.Length == 0)
                {
                    formattedvalue = string.Empty;
                }
                else
                {
                    formattedvalue = BusinessTable.FieldToShowScriptingExtension(this);
                }
            return formattedvalue;
            }
            return "";
        }

        public virtual string MyValue
        {
            get
            {
                // Lazy cache: an empty field gives an empty string without calling the scripting
                // formatter.
                if (valuechanged && Field != null)
                {
                    valuechanged = false;

                    if (Field.Value.Length == 0)
                    {
                        formattedvalue = string.Empty;
                    }
                    else
                    {
                        formattedvalue = BusinessTable.FieldToShowScriptingExtension(this);
                    }
                }
                return formattedvalue;
            }
            set
            {
                if (!blockSetMyValue)
                {
                    string oldValue = Field.Value;
                    Field.Value = value;
                    // A missing raw-value annotation is added with empty text; it receives the
                    // typed value only for Belravel tables or unit cells.
                    Annotation rawValue = Field.Annotations[BobResult.RawValueAnnotation];
                    if (rawValue == null)
                    {
                        rawValue = new Annotation(Field.OwnerDataPool, BobResult.RawValueAnnotation, "");
                        Field.Annotations.Add(rawValue);
                    }
                    if (BusinessTable.Belravel || isItemUnit)
                    {
                        rawValue.Value = value;
                    }
                    // The as-cast passes null when the table's output field is not an OutputGroup.
                    TableAutoCompletion.encloseZone(this.FieldRow, BusinessTable.outputField as OutputGroup);

                    // Check results are addressed by a one-based row number, so RowIndex 0 is
                    // passed as 1; on removal both the cell and the table are reset to a
                    // successful result.
                    if (BusinessTable.Document.RemoveCheckResult((DrabeTix.Data.Xml.Field)Field, this.FieldRow.RowIndex + 1))
                    {
                        VerifyResult = new ValueVerifyResult("", true);
                        BusinessTable.ValueVerifyResult = VerifyResult;
                    }

                    // With DisableScripting set, as the flag cell's Credit setter does, both the
                    // empty-value reset and FieldChangedScriptingExtension are skipped.
                    if (!BusinessTable.DisableScripting)
                    {
                        if (string.IsNullOrEmpty(value))
                        {
                            // An empty value resets the field: the state depends on pflichtfeld,
                            // the zone and sources are cleared, and the raw-value annotation is
                            // removed.
                            Field.State = pflichtfeld ? DataState.Erroneous : DataState.Valid;
                            Field.Zone = System.Drawing.Rectangle.Empty;
                            Field.Sources.Clear();
                            Field.Annotations.Remove(rawValue);
                        }
                        else
                        {
                            BusinessTable.FieldChangedScriptingExtension(value, this);
                        }
                    }

                    valuechanged = true;
                    if (BusinessTable is BusinessTaxDataGrid)
                    {
                        ((BusinessTaxDataGrid)BusinessTable).ClearAllInvisibleFileds();
                    }
                    // The modified-zone annotation is added once and never duplicated on later
                    // edits.
                    if (Field.Annotations[BaseXmlBusinessField.ANNOTATION_MODIFIED_ZONE] == null)
                    {
                        Field.Annotations.Add(new Annotation(Field.OwnerDataPool, BaseXmlBusinessField.ANNOTATION_MODIFIED_ZONE));
                    }

                    // Exact type test: FieldCellFlag cells never change table emptiness. For
                    // example, on an empty table, writing "12" calls changeemptytable and selects
                    // the table; on a non-empty table, clearing a value does the same.
                    if (!(GetType() == typeof(FieldCellFlag)))
                    {
                        if (BusinessTable.emptytable)
                        {
                            if (Field.Value.Length > 0)
                            {
                                BusinessTable.changeemptytable();
                                BusinessTable.Document.SelectedField = BusinessTable;
                            }
                        }
                        else if (Field.Value.Length == 0)
                        {
                            BusinessTable.changeemptytable();
                            BusinessTable.Document.SelectedField = BusinessTable;
                        }
                    }
                    // validation update
                    if (Field.State == DataState.Valid && verifyResult.Success)
                    {
                        verifyResult = new ValueVerifyResult("", true);
                    }
                    else
                    {
                        verifyResult = new ValueVerifyResult("", false);
                    }
                    BusinessTable.SendPropertyChanged("State");
                    BusinessTable.SendPropertyChanged("StateColor");
                    this.SendPropertyChanged("ValueVerifyResult");
                }
            }
        }

        /// <summary>
        /// The getter derives the brush on each read: a selected row gives selectedrow, Erroneous
        /// or (Missing and pflichtfeld) gives stateError, and anything else gives stateOk.
        /// </summary>
        public Brush StateColor
        {
            get
            {
                Brush b = BusinessTable.stateOk;

                if (FieldRow.IsSelected)
                {
                    b = BusinessDataGrid.selectedrow;
                }
                else if (Field != null)
                {
                    if (Field.State == DataState.Erroneous
                        || (Field.State == DataState.Missing && pflichtfeld))
                    {
                        b = BusinessTable.stateError;
                    }
                }
                return b;
            }
            set
            {
                // The setter stores the brush and raises StateColor so bindings read the getter
                // again.
                _StateColor = value;
                SendPropertyChanged("StateColor");
            }
        }

        public Rect Zone
        {
            get
            {
                if (Field == null)
                {
                    return Rect.Empty;
                }
                else
                {
                    // Converts the field's System.Drawing rectangle into a WPF Rect, returning
                    // Rect.Empty when there is no field.
                    return new Rect(Field.Zone.X, Field.Zone.Y, Field.Zone.Width, Field.Zone.Height);
                }
            }
        }

        public ImageSource ImageSource
        {
            get
            {
                // Returns null when there is no field, no sources or an empty zone; otherwise each
                // read builds a new FieldSnippedCache from the document's image of the field and
                // this zone.
                if (Field == null ||
                    Field.Sources.Count == 0 ||
                    Field.Zone == System.Drawing.Rectangle.Empty)
                {
                    return null;
                }
                else
                {
                    BusinessImage bi = BusinessTable.Document.GetBusinessImage((DrabeTix.Data.Xml.Field)Field);
                    Rect snipRect = new Rect(Zone.X, Zone.Y, Zone.Width, Zone.Height);
                    snippetCache = new FieldSnippedCache(bi, snipRect);
                    return snippetCache.ImageSource;

                }
            }
        }

        public ContextMenu CMenu
        {
            // Requires BusinessTable.mygrid to be non-null.
            get { return BusinessTable.mygrid.ContextMenu; }
        }

        public event PropertyChangedEventHandler PropertyChanged
        {
            add { propertyChangedEvent += value; }
            remove { propertyChangedEvent -= value; }
        }

        public void SendPropertyChanged(string propertyName)
        {
            if (propertyChangedEvent != null)
            {
                propertyChangedEvent(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Calls to this method are kept only in builds that define the symbol "Debug", and its
        /// body is empty.
        /// </summary>
        [Conditional("Debug")]
        protected void VerifyCalledOnUIThread()
        {

        }

    }
}

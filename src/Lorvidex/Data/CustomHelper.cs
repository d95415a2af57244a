/*
 * Lets custom code reach the on-screen business fields behind data-model fields. It maps an IField
 * or Table back to the business field or table field that shows it. Through that mapping it sets
 * or clears errors, reports error state and text, reads or sets confirmation on the selected
 * field, refreshes tables and shows or hides fields. It also looks up per-field setup in the
 * current project's first output channel. Every lookup needs the internally assigned business root
 * and searches CurrentDocument before the root's other documents.
 */
using DrabeTix.Data.Xml;
using Lorvidex.Services;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

namespace Lorvidex.Data
{
    public class CustomHelper : ICustomHelper
    {
        /// <summary>
        /// Set only through the internal BusinessRoot property; until it is assigned, every lookup
        /// below returns null and IsConfirmed reads false.
        /// </summary>
        private BusinessRoot businessRoot;
        /// <summary>
        ///  business Root it 
        /// </summary>
        internal BusinessRoot BusinessRoot { set { this.businessRoot = value; } }
        /// <summary>
        /// current Document
        /// </summary>
        public BusinessDocument CurrentDocument { get; set; }

        /// <summary>
        /// Fallback target in SetError when GetBusinessField finds no business field for the given
        /// model field.
        /// </summary>
        public BaseXmlBusinessField LoadingBusinessField { get; set; }


        /// <summary>
        /// Can custom help. can set or get IsConfirmed for currentBusinessField
        /// </summary>
        public bool IsConfirmed
        {
            get
            {
                // False when no field is selected, because GetSelectedBusinessField returns null
                // then.
                return this.GetSelectedBusinessField()?.IsConfirmed == true;
            }
            set
            {
                // Assigning does nothing when no field in the current document is selected.
                var businessField = this.GetSelectedBusinessField();
                if (businessField != null)
                {
                    businessField.IsConfirmed = value;
                }
            }
        }

        /// <summary>
        /// Can custom help. can set errors for currentBusinessField
        /// </summary>
        public void SetError(IField field, string message)
        {
            // The model field is marked as an error before any lookup, so its state changes even
            // when no shown field matches.
            field.State = DataState.Error;

            // SetError reads the root directly, so BusinessRoot must be set before it is called.
            // If UserCode was false on entry, it is held true while the message is set and then
            // put back to false; if it was already true, it stays true.
            var userCodeIsModified = this.businessRoot.UserCode == false;
            this.businessRoot.UserCode = true;

            // Order of preference is the shown business field for this model field, then
            // LoadingBusinessField; when neither exists, only the model field's state changes.
            var businessField = this.GetBusinessField(field);
            if (businessField != null)
            {
                businessField.SetError(message);
            }
            else if (this.LoadingBusinessField != null)
            {
                this.LoadingBusinessField.SetError(message);
            }

            if (userCodeIsModified)
            {
                this.businessRoot.UserCode = false;
            }
        }

        /// <summary>
        /// Can custom help. clear Error for currentBusinessField
        /// </summary>
        public void ClearError(IField field)
        {
            // The model field's state is reset before the lookup, so it changes even when no shown
            // field matches.
            field.State = DataState.Unknown;

            var businessField = this.GetBusinessField(field);

            if (businessField != null)
            {
                // A grid shows many model fields in one control, so only this field's cell is
                // reset instead of the whole grid; when the grid has no cell for the field,
                // nothing more happens.
                if (businessField is BusinessDataGrid)
                {
                    FieldCell cell = (businessField as BusinessDataGrid).GetFieldCell(field);

                    if (cell != null)
                    {
                        // The cell receives a new ValueVerifyResult built from an empty message
                        // and true.
                        cell.VerifyResult = new ValueVerifyResult("",true);
                    }

                }
                else
                {
                    businessField.ClearError();
                }
            }
        }

        /// <summary>
        /// Can custom help. can determine if a field has errors 
        /// </summary>
        public bool HasError(IField field)
        {
            // A field with no shown business field is reported as having no error.
            var businessField = this.GetBusinessField(field);
            if(businessField == null)
            {
                return false;
            }
            return businessField.HasError;   
        }

        /// <summary>
        /// Can custom help. can get error text to a field
        /// </summary>
        public string GetErrorText(IField field)
        {
            // Empty text is returned both when no business field matches and when the match has no
            // verification result.
            var businessField = this.GetBusinessField(field);
            if(businessField == null)
            {
                return "";
            }
            if (businessField.ValueVerifyResult == null)
            {
                return "";
            }
            return businessField.ValueVerifyResult.Message;
        }

        /// <summary>
        /// Can custom help. can refresh table 
        /// </summary>
        public void RefreshTable(Table table)
        {
            // Table fields in CurrentDocument are searched first, then those in other documents;
            // an unmatched table is ignored, and a matched one is refreshed by the document that
            // owns it.
            var businessTableField = this.GetTableBusinessField(table);
            if (businessTableField == null)
            {
                return;
            }
            businessTableField.Document.RefreshTable(businessTableField);
        }

        /// <summary>
        ///  Can custom help. can get FieldSetup and  OutputChannels
        /// </summary>
        public object GetFieldSetup(IField field)
        {
            // Returns null when the field, its document, the project manager, its current project
            // or that project's Project is missing.
            if (field == null)
            {
                return null;
            }
            string fieldName = field.Name;
            Document sourceDocument = field.ParentDocument;
            if (sourceDocument == null)
            {
                return null;
            }
            if (DalmeVia.Common.ProjectManager.Instance == null || DalmeVia.Common.ProjectManager.Instance.CurrentProject == null || DalmeVia.Common.ProjectManager.Instance.CurrentProject.Project == null)
            {
                return null;
            }
            // The setup key is the grandparent table's name, when that node is a Table, followed
            // by the field name. A field Qty whose grandparent is a table named Items gives the
            // key ItemsQty; any other field uses its name with no table prefix.
            string tableName = "";
            if (field.ParentNode != null && field.ParentNode.ParentNode != null && field.ParentNode.ParentNode is Table)
            {
                tableName = field.ParentNode.ParentNode.Name;
            }
            // Only the first output channel of the current project is consulted.
            return DalmeVia.Common.ProjectManager.Instance.CurrentProject.Project.OutputChannels[0][tableName + fieldName];
        }

        /// <summary>
        /// Can custom help. Can Visibel BusinessField
        /// </summary>
        public void SetVisible(IField field, bool visible)
        {
            // The case labels compare the full runtime type name, so a subclass of Table or
            // TableRow goes to the default branch.
            var typeField = field.GetType().ToString();

            switch (typeField)
            {
                case "DrabeTix.Data.Xml.Table":
                    if (this.CurrentDocument != null)
                    {
                        var invoiceTableControl = this.CurrentDocument;
                        // Passes 0 to showTable when hiding and 1 when showing; with no
                        // CurrentDocument, nothing happens.
                        invoiceTableControl.showTable(visible == false ? 0 : 1);
                    }
                    break;

                case "DrabeTix.Data.Xml.TableRow":
                    var row = (TableRow)field;
                    var parrentTable = row.ParentNode;
                    this.GetTableBusinessField((Table)parrentTable);
                    break;
                default:
                    var businessField = this.GetBusinessField(field);
                    this.GetBusinessField2(field);
                    if (businessField == null)
                    {
                        break;
                    }
                    // Here, showing or hiding means adding the field to or removing it from
                    // Fields, with the field's place in OverallFieldList deciding where it goes
                    // back.
                    int fieldIndex = businessField.Document.Fields.IndexOf(businessField);
                    int overallIndex = businessField.Document.OverallFieldList.IndexOf(businessField);
                    if (visible)
                    {
                        // The field is already shown, so this returns early and skips the position
                        // refresh and change notification below.
                        if (fieldIndex >= 0)
                        {
                            return;
                        }
                        // A field shown again goes before the first visible field that comes later
                        // in the overall order; if no such field exists, it is added at the end.
                        foreach (BusinessField otherField in businessField.Document.Fields)
                        {
                            // Example: with OverallFieldList A,B,C,D and Fields A,D, showing C
                            // (overall index 2) passes A (index 0), then finds D (index 3, which
                            // is more than 2) at Fields index 1 and inserts C there, giving A,C,D.
                            if (businessField.Document.OverallFieldList.IndexOf(otherField) > overallIndex)
                            {
                                int insertIndex = businessField.Document.Fields.IndexOf(otherField);
                                if (insertIndex >= 0)
                                {
                                    businessField.Document.Fields.Insert(insertIndex, businessField);
                                    // Leaving the loop right after the insert means the list being
                                    // enumerated is not read again once it has changed.
                                    break;
                                }
                            }
                        }
                        // Covers an empty Fields list and the case where no later field is
                        // currently shown.
                        if (businessField.Document.Fields.IndexOf(businessField) < 0)
                        {
                            businessField.Document.Fields.Add(businessField);
                        }
                    }
                    else
                    {
                        // The field is already hidden, so this returns early without a refresh or
                        // notification.
                        if (fieldIndex < 0)
                        {
                            return;
                        }
                        businessField.Document.Fields.Remove(businessField);
                    }
                    // Positions are recomputed and a Fields change is raised so that bindings on
                    // Fields read the list again after the insert or removal.
                    businessField.Document.RefreshFieldPositions();
                    businessField.Document.SendPropertyChanged("Fields");
                    break;
            }
        }
        /// <summary>
        /// Can custom help. Can HideTableIfNoPO documentName
        /// </summary>
        public void HideTableIfNoPO(bool enabled)
        {
            // Passes 2 when enabled and 3 otherwise; CurrentDocument must already be set.
            this.CurrentDocument.showTable(enabled == true ? 2 : 3);
        }

        /// <summary>
        /// OnKeyDown
        /// </summary>
        public virtual void OnKeyDown(object sender, KeyEventArgs e) { }
        /// <summary>
        /// OnKeyDown
        /// </summary>
        public virtual void OnPreviewKeyDown(object sender, KeyEventArgs e) { }


        /// <summary>
        ///   //find currentBusinessField only  for SetVisible
        /// </summary>
        private XmlBusinessField GetBusinessField2(IField field)
        {
            if (this.businessRoot == null)
            {
                return null;
            }
            // Unlike GetBusinessField, this search covers only the shown Fields lists and matches
            // only XmlBusinessField entries by model reference, without looking inside grids or
            // lookup lists.
            if (this.CurrentDocument != null && this.CurrentDocument.Fields != null)
            {
                foreach (var businessField in this.CurrentDocument.Fields)
                {
                    var xmlBusinessField = businessField as XmlBusinessField;
                    if (xmlBusinessField != null && xmlBusinessField.Model == field)
                    {
                        return xmlBusinessField;
                    }
                }
            }
            foreach (var document in this.businessRoot.Documents)
            {
                if (document != this.CurrentDocument && document.Fields != null)
                {
                    foreach (var businessField in document.Fields)
                    {
                        var xmlBusinessField = businessField as XmlBusinessField;
                        if (xmlBusinessField != null && xmlBusinessField.Model == field)
                        {
                            return xmlBusinessField;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// find CurrentBusinessField 
        /// </summary>
        public XmlBusinessField GetBusinessField(IField field)
        {
            // Without a business root, nothing is searched, as in the other lookups.
            if (businessRoot == null)
            {
                return null;
            }
            if (this.CurrentDocument != null && this.CurrentDocument.OverallFieldList != null)
            {
                // Container fields are checked first: a field inside a lookup-list group, an
                // amount grid, a tax grid or another data grid resolves to the child or grid that
                // shows it. Only after that is the entry itself compared with the field by
                // reference.
                foreach (var businessField in this.CurrentDocument.OverallFieldList)
                {
                    var BusinessAmountDataGrids = businessField as BusinessAmountDataGrid;
                    var BusinessTaxDataGrids = businessField as BusinessTaxDataGrid;
                    var BusinessDataGrids = businessField as BusinessDataGrid;
                    var businessLookupList = businessField as Lorvidex.UI.LookupListGroupBusinessField;
                    if (businessLookupList != null)
                    {
                        foreach (LookupListBusinessField lookupListBusinessField in businessLookupList.Fields)
                        {
                            if (lookupListBusinessField.Model == field)
                            {
                                return lookupListBusinessField;
                            }
                        }
                        // A lookup-list group with no matching child is skipped entirely and is
                        // never compared with the field directly.
                        continue;
                    }
                    else if (BusinessAmountDataGrids != null)
                    {
                        // Amount grids match by reference against their model's fields; with no
                        // match, control falls through to the direct comparison below.
                        foreach (Field sumfield in BusinessAmountDataGrids.Model.Fields)
                        {
                            if (sumfield == field)
                            {
                                return BusinessAmountDataGrids;
                            }
                        }
                    }
                    else if (BusinessTaxDataGrids != null && field.ParentNode != null && field.ParentNode.ParentNode != null && field.ParentNode.ParentNode.ParentNode != null && field.ParentNode.ParentNode.ParentNode == BusinessTaxDataGrids.Model)
                    {
                        // A tax grid is considered only when the field's great-grandparent node is
                        // the grid's model; the field then matches by name against any column of
                        // any row in the model's tables.
                        foreach (DataNode datanode in BusinessTaxDataGrids.Model.Fields)
                        {
                            if (datanode is Table)
                            {
                                foreach (TableRow datanoderow in (datanode as Table).Rows)
                                {
                                    foreach (Field datanocolumn in datanoderow.Columns)
                                    {
                                        if (datanocolumn.Name == field.Name)
                                        {
                                            return BusinessTaxDataGrids;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else if (BusinessDataGrids != null && BusinessTaxDataGrids == null)
                    {
                        // Other data grids match by name against the first row only, so a field
                        // from any row with that name resolves to the grid, and a table with no
                        // rows never matches here. Tax grids never take this branch, even when
                        // their ancestry check above fails.
                        var table = BusinessDataGrids.Model as Table;
                        if (table.Rows.Count > 0)
                        {
                            var row = table.Rows[0];
                            foreach (Field rowField in row.Fields)
                            {
                                if (rowField.Name == field.Name)
                                {
                                    return BusinessDataGrids;
                                }
                            }
                        }
                    }
                    var businessXmlField = businessField as XmlBusinessField;
                    if (businessXmlField != null && businessXmlField.Model == field)
                    {
                        return businessXmlField;
                    }
                }
            }
            // Other documents are searched with the direct reference comparison only; grids and
            // lookup lists there are not searched inside.
            foreach (var document in this.businessRoot.Documents)
            {
                if (document != this.CurrentDocument && document.OverallFieldList != null)
                {
                    foreach (var businessField in document.OverallFieldList)
                    {
                        var xmlBusinessField = businessField as XmlBusinessField;
                        if (xmlBusinessField != null && xmlBusinessField.Model == field)
                        {
                            return xmlBusinessField;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        ///find CurrentBusinessField SelectedBusinessField
        /// </summary>
        public BusinessField GetSelectedBusinessField()
        {
            if (businessRoot == null)
            {
                return null;
            }
            if (this.CurrentDocument != null && this.CurrentDocument.OverallFieldList != null)
            {
                foreach (var businessField in this.CurrentDocument.OverallFieldList)
                {
                    // The first selected field in the current document's overall order wins; other
                    // documents are not searched.
                    if (businessField.IsSelected == true)
                    {
                        return businessField;
                    }
                }
            }
            return null;
        }

        /// <summary>
        ///find CurrentTable 
        /// </summary>
        private InvoiceTableBusinessField GetTableBusinessField(Table table)
        {
            if (businessRoot == null)
            {
                return null;
            }
            if (this.CurrentDocument != null)
            {
                foreach (var tableField in this.CurrentDocument.InvoiceTableFields)
                {
                    // Table fields match by reference to their Table model.
                    if (tableField.Model == table)
                    {
                        return tableField;
                    }
                }
            }
            foreach (var document in this.businessRoot.Documents)
            {
                if (document != this.CurrentDocument)
                {
                    foreach (var tableField in document.InvoiceTableFields)
                    {
                        if (tableField.Model == table)
                        {
                            return tableField;
                        }
                    }
                }
            }
            return null;
        }
    }
}

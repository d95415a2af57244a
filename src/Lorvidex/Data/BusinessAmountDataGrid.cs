/*
 * Shows one record of amount fields as a single-row grid, checks the values and sends check
 * results on to the grid's cells or to the tax grid. fillDataTable builds one row with one cell
 * for each visible, non-group output field that exists in the model. CreateColumns walks the same
 * field list with the same filters, so column index c and cell index c in row 0 refer to the same
 * field. OnValueChanged, GetAllErrors and the check-result methods all rely on that match.
 * fillDataTable hides output fields that are missing from the model, so CreateColumns must run
 * after it for the two to line up.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Controls;


using DrabeTix.Data.Xml;
using BELRAVEL;

using Microsoft.Practices.Unity;
using Microsoft.Practices.Composite.Presentation.Commands;

namespace Lorvidex.Data
{
	/// <summary>
	/// Grid that always holds exactly one row, row 0. Tax-block results are handed to the
	/// document's tax grid rather than handled here.
	/// </summary>
	public class BusinessAmountDataGrid : BusinessDataGrid
	{
		/// <summary>
		/// The label comes from the field's own Label, else from a resource keyed "PredefField_" +
		/// model name + "_" + group name + field name. Failing both, it is the data source name
		/// with every occurrence of this grid's Name removed: with Name "Total", "TotalNet" becomes
		/// "Net".
		/// </summary>
		public override void CreateColumns(DataGrid datagrid)
		{
			
			// Counts only the columns actually created, so column indexes stay contiguous and
			// follow the order of the cells in row 0.
			int i = 0;
            mygrid.Columns.Clear();

            foreach (DalmeVia.Common.OutputField field in ((DalmeVia.Common.OutputGroup)outputField).Fields)
            {
                if (field.PresentationProperties.Visible && !(field is DalmeVia.Common.OutputGroup))
                {
                    string label = "";
                    if (string.IsNullOrEmpty(field.PresentationProperties.Label))
                    {
                        string po = Lorvidex.Data.Properties.Resources.ResourceManager.GetString("PredefField_" + ((DataNode)((BusinessDocument)Parent).Model).Name + "_" + this.outputField.Name + field.Name, this.Document.DisplayCulture);
                        if (po != null)
                        {
                            label = po;
                        }
                        else
                        {
                            label = field.DataSourceField.Name.Replace(this.Name, "");
                        }
                    }
                    else
                    {
                        label = field.PresentationProperties.Label;
                    }

                    createDefaultColumn(i, field, label);
                    i++;
                }
            }
        }
        /// <summary>
        /// maxrows is set to 0 for this single-row grid. TableName is null when the resource key
        /// has no entry for the display culture.
        /// </summary>
        public BusinessAmountDataGrid(IUnityContainer services, BusinessDocument parent, Field model, DalmeVia.Common.OutputField outputField)
            : base(services, parent, model, outputField)
        {
            this.maxrows = 0;
            TableName = Lorvidex.Data.Properties.Resources.ResourceManager.GetString("PredefField_" + ((DataNode)((BusinessDocument)Parent).Model).Name + "_" + this.outputField.Name, this.Document.DisplayCulture);
        }

        /// <summary>
        /// Rebuilds the single row from the model, recording visible columns and hidden Boolean
        /// columns; an exception passes to the caller.
        /// </summary>
        public override void fillDataTable()
        {
            try
            {
                columns.Clear();
                hiddenamountcolumns.Clear();

                // The one TableRow and its FieldRow at index 0 replace any earlier rows, so
                // repeated calls never stack rows.
                TableRow row = new TableRow(Model.OwnerDataPool);
                FieldRow fieldRow = new FieldRow(this) { drow = row, RowIndex = 0 };
                rows.Clear();
                rows.Add(fieldRow);

                foreach (DalmeVia.Common.OutputField of in ((DalmeVia.Common.OutputGroup)outputField).Fields)
                {
                    string fieldname = of.DataSourceField.Name;
                    if (!(of is DalmeVia.Common.OutputGroup))
                    {
                        if (of.PresentationProperties.Visible)
                        {
                            // A field that is visible in the output but absent from the model is
                            // marked invisible below, so that CreateColumns creates no column for
                            // it and columns keep matching cells.
                            IField m = Model.Fields[fieldname];

                            if (m != null)
                            {
                                bfrt.Transform(m, Model.Name, DalmeVia.Common.NormActionPoint.Validation, of.CommonProperties.NotNull);
                                columns.Add(of.DataSourceField.Name);
                                // A field still in its default state, or one with no value, gets a
                                // fresh success state; NotNull picks the mandatory variant.
                                if (m.State == DataState.Default || String.IsNullOrEmpty(m.Value))
                                {
                                    m.State = of.CommonProperties.NotNull ? DataState.SuccessMandatory : DataState.Success;
                                }

                                FieldCell fc = new FieldCell(m, fieldRow, this, GetColumnNotNull(fieldname));
                                // A mandatory field left empty starts with a failed verify result,
                                // so GetAllErrors reports it before the user edits anything.
                                if (m.State == DataState.SuccessMandatory && String.IsNullOrEmpty(m.Value))
                                {
                                    fc.VerifyResult = new ValueVerifyResult("", false, "Mandatory Field");
                                }
                                fieldRow.cells.Add(fc);
                                row.Fields.Add((IField)((IDataNode)m).Clone());
                            }
                            else
                            {
                                of.PresentationProperties.Visible = false;
                            }
                        }
                        else
                        {
                            // Hidden fields are not shown, but Boolean ones are remembered in
                            // hiddenamountcolumns and their data source type is set to Boolean.
                            if (Document.GetDataType(of) == DalmeVia.Common.DataType.Boolean)
                            {
                                hiddenamountcolumns.Add(fieldname);
                                of.DataSourceField.DataType = DalmeVia.Common.DataType.Boolean;
                            }

                        }

                    }
                }


            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// Always an empty string, whatever the number of rows.
        /// </summary>
        public override string RowCount {
            get
            {
                return "";
            }
        }

        /// <summary>
        /// Looks up the column by its SortMemberPath; a match runs the scripting hook on row 0.
        /// With no match the base gets oldvalue and subFieldName.
        /// </summary>
        public override void OnValueChanged(string oldvalue, string subFieldName)
        {
            // Stays -1 when no column's SortMemberPath equals subFieldName, which sends the call
            // on to the base class.
            int subfield = -1;
            for (int i = 0; i < mygrid.Columns.Count;i++ )
            {
                if (mygrid.Columns[i].SortMemberPath == subFieldName)
                {
                    subfield = i;
                    break;
                }
            }
            if (subfield >= 0)
            {
                
                // The column index is used directly as the cell index in row 0, relying on columns
                // and cells being aligned.
                FieldChangedScriptingExtension(oldvalue, rows[0].cells[subfield]);
                colorRefreshdgc = GetCell(mygrid, 0, subfield);
                colorRefreshfc = rows[0].cells[subfield];
                colorRefreshdgc = null;
                colorRefreshfc = null;
                return;
            }

            base.OnValueChanged(oldvalue, subFieldName);
        }

        /// <summary>
        /// Only direct subresults are examined. "TaxBlocks" goes to the tax grid, if the document
        /// has one. Any other subresult is applied only when its first subfield is "Amount".
        /// </summary>
        public override void SetCheckResultError(CheckResult checkResult)
        {
            foreach (CheckResult c in checkResult.Subfields)
            {
                if (c.Field == "TaxBlocks")
                {
                    var taxgrid = Document.GetBusinessTaxDataGrid();
                    if (taxgrid != null)
                    {
                        taxgrid.SetCheckResultError(c);
                    }
                }
                else if (c.Subfields.Count > 0 && c.Subfields[0].Field == "Amount")
                {
                    // Row is always 0 because this grid has a single row.
                    SetCheckResultError(c.Field, 0, c.Subfields[0].Message);

                    // The path becomes parent field + "." + field, for example "Amounts" and "Net"
                    // give "Amounts.Net".
                    c.Subfields[0].Path = c.Parent.Field + "." + c.Field;
                }
            }
        }

        /// <summary>
        /// Mirrors SetCheckResultError. Here an exception from one subresult is caught, so its path
        /// is left unchanged and the loop goes on to the next subresult.
        /// </summary>
        public override void SetCheckResultSuccess(CheckResult checkResult)
        {
            foreach (CheckResult c in checkResult.Subfields)
            {
                if (c.Field == "TaxBlocks")
                {
                    var taxgrid = Document.GetBusinessTaxDataGrid();
                    if (taxgrid != null)
                    {
                        taxgrid.SetCheckResultSuccess(c);
                    }
                }
                else if (c.Subfields.Count > 0 && c.Subfields[0].Field == "Amount")
                {
                    try
                    {
                        SetCheckResultSuccess(c.Field, 0, c.Subfields[0].Message);

                        c.Subfields[0].Path = c.Parent.Field + "." + c.Field;
                    }
                    catch (Exception e)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Keys are Model.Name + "." + the column's SortMemberPath, for example "Invoice.Net".
        /// Dictionary.Add throws if two failing cells produce the same key.
        /// </summary>
        public override Dictionary<string, string> GetAllErrors()
        {
            Dictionary<string, string> allerrors = new Dictionary<string, string>();
            for (int r = 0; r < rows.Count; r++)
            {
                var row = rows[r];
                for (int c = 0; c < row.cells.Count; c++)
                {
                    var cell = row.cells[c];
                    if (!cell.VerifyResult.Success)
                    {
                        allerrors.Add(Model.Name + "." + mygrid.Columns[c].SortMemberPath, cell.VerifyResult.Message);
                    }
                }
            }
            return allerrors;
        }

        /// <summary>
        /// Searches only row 0 by field name and returns the first match, or null when no cell has
        /// that name.
        /// </summary>
        public override FieldCell GetFieldCell(IField fld)
        {
            foreach (FieldCell f in rows[0].cells)
            {
                if (f.Field.Name == fld.Name)
                    return f;
            }
            return null;
        }
    }
}

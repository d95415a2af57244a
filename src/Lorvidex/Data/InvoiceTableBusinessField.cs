// InvoiceTableBusinessField stands in no folder; written from its callers (the business
// application's row commands, the validation module's table behaviours, the invoice table rows and
// the BELRAVEL connector): the invoice items table of a document, one InvoiceTableRow per row of
// the pool's table, with one column header per visible output field of the table's group.
namespace Lorvidex.Data
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using DalmeVia.Common;
    using DrabeTix.Data.Xml;
    using Microsoft.Practices.Unity;
    using Field = DrabeTix.Data.Xml.Field;
    using Table = DrabeTix.Data.Xml.Table;

    public class InvoiceTableBusinessField : XmlBusinessField
    {
        private readonly ObservableCollection<InvoiceTableHeaderField> headers = new ObservableCollection<InvoiceTableHeaderField>();
        private readonly ObservableCollection<InvoiceTableHeaderField> secondLineHeaders = new ObservableCollection<InvoiceTableHeaderField>();

        public InvoiceTableBusinessField(IUnityContainer services, BusinessDocument parent, Field model, OutputField outputField)
            : base(services, parent, null, model, outputField)
        {
            DeletedRows = new List<InvoiceTableRow>();
            InvoiceTableRows = new InvoiceTableRows(this) { Services = services, Headers = headers, SecondLineHeaders = secondLineHeaders };
            OutputGroup group = outputField as OutputGroup;
            if (group != null)
            {
                InvoiceTableRows.OutputFieldTable = group;
                foreach (OutputField column in group.Fields.Where(f => f.PresentationProperties.Visible))
                {
                    headers.Add(new InvoiceTableHeaderField(services, this, column));
                }
            }
            Table table = model as Table;
            if (table != null)
            {
                InvoiceTableRows.PoolTable = table;
                foreach (TableRow row in table.Rows)
                {
                    InvoiceTableRows.Add(new InvoiceTableRow(services, InvoiceTableRows, row, headers, secondLineHeaders));
                }
            }
            ShowTable = true;
        }

        public InvoiceTableRows InvoiceTableRows { get; private set; }

        /// <summary>The rows deleted since the document was loaded.</summary>
        public List<InvoiceTableRow> DeletedRows { get; private set; }

        public bool ShowTable { get; set; }

        /// <summary>Whether rows may be added and deleted (the scripting extensions switch it).</summary>
        public bool IsEditable { get; set; } = true;

        public event EventHandler UpdateRequest;

        /// <summary>Asks the table's view to show the rows again.</summary>
        public void RaiseUpdaterequest()
        {
            UpdateRequest?.Invoke(this, EventArgs.Empty);
            SendPropertyChanged("InvoiceTableRows");
        }

        /// <summary>
        /// A row the table auto-completion found goes to the pool's table and the view; with
        /// resetImage the document shows its first page again. A sample row (one the learning
        /// memorised) is added as the others are.
        /// </summary>
        public InvoiceTableRow AddTacResultRow(TableRow newRow, bool isSampleRow, bool resetImage)
        {
            InvoiceTableRows.PoolTable.Rows.Add(newRow);
            InvoiceTableRow row = new InvoiceTableRow(Services, InvoiceTableRows, newRow, headers, secondLineHeaders);
            InvoiceTableRows.Add(row);
            if (resetImage && Document.Images.Count > 0)
            {
                Document.SelectedImage = Document.Images[0];
            }
            return row;
        }

        public bool CanAddRow()
        {
            return InvoiceTableRows.PoolTable != null && IsEditable && !IsReadOnly;
        }

        public InvoiceTableRow AddRow()
        {
            return CanAddRow() ? InvoiceTableRows.AddRow() : null;
        }

        private IEnumerable<InvoiceTableRow> SelectedRows
        {
            get { return InvoiceTableRows.Where(r => r.IsSelected || r.Fields.Any(f => f.IsSelected)).ToList(); }
        }

        public bool CanDeleteRows()
        {
            return IsEditable && !IsReadOnly && SelectedRows.Any();
        }

        /// <summary>Deletes the rows that are selected or hold the selected cell.</summary>
        public void DeleteRows()
        {
            foreach (InvoiceTableRow row in SelectedRows)
            {
                InvoiceTableRows.DeleteRow(row);
            }
        }
    }
}

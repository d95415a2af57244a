/*
 * Wraps invoice totals and tax groups as tables and turns them into a flat amounts table. The
 * first constructor reads the taxgroup and total nodes of the InvoiceTotals element and tags every
 * row with its page. The second works on a clone of a field holding such rows. It takes the page
 * of the last total with content and derives AmountTable, VatGroups and Totals for that page.
 * prepareAmountsTable then reshapes AmountTable into Type, Amount and VatRate rows.
 */
using System;
using System.Xml;
using DrabeTix.Data.Xml;
using DrabeTix.Diagnostics.Tracing;

namespace InvoiceCENTER.Data
{
    public class IcRawAmount : IcTable
    {
        private string PageNumber;

        public IcTable VatGroups;
        public IcTable Totals;
        public IcTable AmountTable;

        public IcRawAmount(XmlNode Root, DataPool pool, int PageIndex)
            : base(Root, pool, "(//invoicetotals[name='InvoiceTotals']/taxgroup)|(//invoicetotals[name='InvoiceTotals']/total)", "*", new string[] { "Type", "@name" })
        {
            // The page index is stored as a "Page" annotation, which the filters of the second
            // constructor compare against.
            foreach (IcFld tmpRow in Rows)
            {
                ((Field)tmpRow).Annotations.Add(new Annotation(pool, "Page", PageIndex.ToString()));
            }
        }

        public IcRawAmount(Field field, string Xpath)
            : base((Field)field.Clone(), Xpath)
        {
            // find last page
            Field lastPage = (Field)this.field.SelectSingleNode("(total[*/@state!='Empty'])[last()]");
            // A total counts when at least one child is not Empty, and the last such total in
            // document order gives PageNumber; non-empty totals on pages 1 and 3 give "3".
            if (lastPage != null)
                PageNumber = lastPage.Annotations["Page"].Value;
            else
                PageNumber = "1";

            AmountTable = new IcTable((Field)field.Clone(), Xpath);
            // Each filter expression matches rows whose Page differs from PageNumber; VatGroups
            // also matches every non-taxgroup row and Totals every non-total row.
            AmountTable.filterRows("*[*/*[@key='Page'] !='" + PageNumber + "']");

            VatGroups = new IcTable((Field)field.Clone(), Xpath);
            VatGroups.filterRows("*[name()!='taxgroup' or */*[@key='Page'] !='" + PageNumber + "']");

            Totals = new IcTable((Field)field.Clone(), Xpath);
            Totals.filterRows("*[name()!='total' or */*[@key='Page'] !='" + PageNumber + "']");

            // Without a usable total, AmountTable keeps its rows but VatGroups and Totals are
            // marked Empty.
            if (lastPage == null)
            {
                VatGroups.State = DataState.Empty;
                Totals.State = DataState.Empty;
            }
        }
        public IcTable prepareAmountsTable()
        {
            DataPool pool = ((Field)AmountTable).OwnerDataPool;
            IcTable AmtTable = new IcTable(new DrabeTix.Data.Xml.Table(pool, "InvoiceAmountsTable"));
            Field AmountField = new Field(pool, "Amount");
            foreach (TableRow row in ((DrabeTix.Data.Xml.Table)AmountTable).Rows)
            {
                DrabeTix.Data.Xml.TableRow AmtRow = new DrabeTix.Data.Xml.TableRow(pool);
                // A total yields a TOTAL and a NET row, each with an empty Edited VatRate. A
                // taxgroup yields one row typed by its Type annotation, carrying its own VatRate.
                // So one total and two tax groups give four rows, and a row of any other name
                // appends an empty row.
                switch (row.Name)
                {
                    case "total":
                        AmtRow.Fields.Add(new Field(pool, "Type", "TOTAL"));
                        AmountField = (Field)((Field)row).Fields["TotalAmount"].Clone();
                        AmountField.Rename("Amount");
                        AmtRow.Fields.Add(AmountField);
                        AmtRow.Fields.Add(new Field(pool, "VatRate", "", DataState.Edited));
                        ((DrabeTix.Data.Xml.Table)AmtTable).Rows.Add(AmtRow);
                        AmtRow = new DrabeTix.Data.Xml.TableRow(pool);
                        AmtRow.Fields.Add(new Field(pool, "Type", "NET"));
                        AmountField = (Field)((Field)row).Fields["NetAmount"].Clone();
                        AmountField.Rename("Amount");
                        AmtRow.Fields.Add(AmountField);
                        AmtRow.Fields.Add(new Field(pool, "VatRate", "", DataState.Edited));
                        break;
                    case "taxgroup":
                        AmtRow.Fields.Add(new Field(pool, "Type", ((Field)row).Annotations["Type"].Value));
                        AmountField = (Field)((Field)row).Fields["VatAmount"].Clone();
                        AmountField.Rename("Amount");
                        AmtRow.Fields.Add(AmountField);
                        AmtRow.Fields.Add((Field)((Field)row).Fields["VatRate"].Clone());
                        break;
                }
                ((DrabeTix.Data.Xml.Table)AmtTable).Rows.Add(AmtRow);
            }

            return AmtTable;
        }
    }
}

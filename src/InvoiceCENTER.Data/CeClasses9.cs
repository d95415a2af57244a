using System;
using System.Data.SqlClient;
using System.Collections;
using System.IO;
using System.Xml;
using System.Text;
using System.Text.RegularExpressions;
using System.Drawing;
using DrabeTix.Data;
using DrabeTix.Data.Xml;
using DrabeTix.Data.Xml.Schema;
using DrabeTix.Diagnostics.Tracing;
using DalmeVia.Common;
using Table = DrabeTix.Data.Xml.Table;

// versions für CE

namespace InvoiceCENTER.Data
{
    /// <summary>
    /// Class sentence einen US-Datum erzeugt ist für die CE-Varainten
    /// </summary>
    public class CeDates : CeSimpleUSnonUS
    {
        /// <summary>
        /// Creates Object CeDate from XmlStructure given by schemes/[ce_be]InvoiceHeader.xml
        /// </summary>
        /// <param name="Root">XmlRoot of the Document</param>
        /// <param name="pool">DataPool to generate the Fields</param>
        /// <param name="PageIndex">the page the dates are taken from</param>
        public CeDates(XmlNode Root, DataPool pool, int PageIndex)
            : base(Root, pool, ".", "date[starts-with(name,'CeDate')]")
        {
            foreach (IcFld f in Rows)
            {
                ((Field)f).Annotations.Add(new Annotation(pool, "Page", PageIndex.ToString()));
                foreach (Field df in ((TableRow)(Field)f).Fields)
                {
                    if (df.Name == "CeDate_US")
                    {
                        // Turns M/d/y into d.M.y by swapping the first two groups, so "12/31/2023"
                        // becomes "31.12.2023". The digit counts are left as they are.
                        df.Value = Regex.Replace(df.Value, @"(\d+)\/(\d+)\/(\d+)", "$2.$1.$3");   // US-Format dd.MM.yyyy
                    }
                }
            }
        }

        /// <summary>
        /// determines the correct CeDate from invoicedate.  Needed for supplied invocies.
        /// </summary>
        /// <param name="field">invoicheader with Fields CeDate_US and CeDate_XX only.</param>
        /// <param name="cult">the Cult to be used for searching CeDate_EU etc.</param>
        public CeDates(Field field, string Xpath, string cult)
            : base((Field)field.Clone(), Xpath, cult, true)
        {
        }

        /// <summary>
        /// determines the correct CeDate from invoicedate or ardate.  Needed for supplied invocies.
        /// </summary>
        /// <param name="Dates">invoiceheader with Fields CeDate_US and CeDate_XX only.</param>
        /// <param name="ARTDate">Date from metadata</param>
        /// <param name="cult">the Cult to be used for searching CeDate_EU etc.</param>
        public CeDates(Field Dates, Field ARTDate, string cult)
            : base((Field)Dates.Clone(), ".", cult, false)
        {
            IcFld ARTD = new IcFld(ARTDate);
            string d = "";
            CymeVio.NormOps no = new CymeVio.NormOps();
            System.Globalization.CultureInfo usedCulture;
            // The metadata date replaces the date read from the page only when it normalizes
            // cleanly. Otherwise the value chosen by the base constructor is kept.
            if (no.normalizeFormat(no.DateType, ARTD.String, ref d, "dd.MM.yyy", cult, new System.Globalization.CultureInfo("de-DE"), out usedCulture) == DataState.Ok)
            {
                ARTD.String = d;
                ARTD.State = DataState.Ok;
                value = ARTD;
            }
        }
    }

    class pointComparer_2 : IComparer
    {
        int IComparer.Compare(Object a, Object b)
        {
            // Sorts in descending order of the estimate: b minus a puts larger estimates first.
            return (ComputeEstimate(b) - ComputeEstimate(a));
        }
        private static int ComputeEstimate(object a)
        {
            // Weights the three entries as 1, 2 and 1000, so the third entry dominates. For
            // example, {3, 4, 1} gives 3 + 8 + 1000 = 1011.
            return ((int[])a)[0] + 2 * ((int[])a)[1] + 1000 * ((int[])a)[2];
        }
        
    }

    /// <summary>
    /// the Invoicenummers, as they apear at the top of the first (or last) page.
    /// </summary>
    public class CeInvoiceNumbers : CeSimpleUSnonUS
    {
        /// <summary>
        /// Creates Object CeInvoiceNumbers from XmlStructure given by schemes/[ce_be]InvoiceHeader.xml
        /// </summary>
        /// <param name="Root">XmlRoot of the Document</param>
        /// <param name="pool">DataPool to generate the Fields</param>
        /// <param name="PageIndex">the page the invoice numbers are taken from</param>
        public CeInvoiceNumbers(XmlNode Root, DataPool pool, int PageIndex) : 
            base (Root, pool, ".", "fieldresult[starts-with(name,'CeInvoiceNumber')]")
        {
            foreach (IcFld f in Rows) 
            {
                ((Field)f).Annotations.Add(new Annotation(pool, "Page", PageIndex.ToString()));
            }

        }

        /// <summary>
        /// determines the appropriate CeInvocieNumber from all of them
        /// </summary>
        /// <param name="field">invoiceheader with fields CeInvoiceNumber_US and CeInvoiceNumber_XX</param>
        /// <param name="cult">the Cult to be used for searching CeInvoiceNumber_EU ...</param>
        public CeInvoiceNumbers(Field field, string Xpath, string cult) : 
            base((Field)field.Clone(), Xpath, cult, false)
        {
        }

        /// <summary>
        /// determines the appropriate CeInvocieNumber from all of them
        /// </summary>
        /// <param name="InvoiceNumbers">one of the fields CeInvoiceNumber_US and CeInvocieNumber_XX</param>
        /// <param name="AInvoiceNumber">a field with InvoiceNumber already determined</param>
        /// <param name="cult">the Cult to be used for searching CeInvoiceNumber_EU ...</param>
        public CeInvoiceNumbers(Field InvoiceNumbers, Field AInvoiceNumber, string cult) :
            base((Field)InvoiceNumbers.Clone(), (Field)AInvoiceNumber.Clone(), cult,false)
        {
        }
    }

    class vertComparer : IComparer
    {
        int IComparer.Compare(Object a, Object b)
        {
            // Orders fields top to bottom by the Y coordinate of their zone.
            return ((Field)a).Zone.Y-((Field)b).Zone.Y;
        }        
    }

    class pointComparer : IComparer
    {
        int IComparer.Compare(Object a, Object b)
        {
            // The difference is rounded to an int, so keys whose weighted sums differ by less than
            // 0.5 compare as equal.
            double d = Calc(a) - Calc(b);
            return (int) System.Math.Round(d);
        }
        private static float Calc(object a)
        {
            string[] sa=((string)a).Split(new char [] {'@'});
            // Expects keys of the form "x@y@z" that float.Parse reads under the current culture,
            // weighted 1, 2 and 2. For example, "1@2@3" gives 1 + 4 + 6 = 11.
            return 1* float.Parse(sa[0]) + 2 * float.Parse(sa[1]) + 2 * float.Parse(sa[2]);
        }
    }

    /// <summary>
    /// Table with possible InvoiceItems, parsed from the Document.
    /// </summary>
    public class CeItems : IcTable
    {
        protected IcTable value;

        /// <summary>
        /// Table with possible InvoiceItems
        /// </summary>
        /// <param name="field">Invoiceheader with Fields: LineTotal_US and LineTotal_XX and all other parameters</param>
        /// <param name="cult">the Cult to be used for searching KTOSACH_EU etc.</param>
        public CeItems(Field field, string Xpath, string cult) : base (field, Xpath + (Regex.IsMatch(cult,@"^\s*\p{Ll}{2}\-(US|JP|KR)")? "_US":"_XX"))
        {
        }
    }


    class yComparer2 : IComparer
    {
        int IComparer.Compare(Object a, Object b)
        {
            // The page annotations are compared as strings first, so the Y order applies only
            // within a page. Pages are then ordered numerically, and every field must carry a
            // "Page" annotation.
            if (((Field)a).Annotations["Page"].Value == ((Field)b).Annotations["Page"].Value) 
            {
                return (((Field)a).Zone.Y - ((Field)b).Zone.Y);
            } 
            else 
            {
                return int.Parse(((Field)a).Annotations["Page"].Value) - int.Parse(((Field)b).Annotations["Page"].Value);
            }
        }        
    }

    /// <summary>
    /// Table with possible Delivery-Number / Ordernumber tuples, parsed from the Document.
    /// </summary>
    public class CeNumberTable : IcTable
    {
        string System;
        SqlConnection DBconnection;
        string OrderVendorDeliveryDB;
        string VendorNumber;
        string CompanyCode;
        ArrayList Numbers;
        string KeyPat;

        /// <summary>
        /// Creates the Table with Delivery-Number / Ordernumber tuples
        /// </summary>
        /// <param name="VendorNumber">the VendorNumber</param>
        /// <param name="CompanyCode">the CompanyCode (from the ap document, if the CompanyCode were not in the OrderDB, we would not have a match)</param>
        /// <param name="Numbers">a list of Fields with Fieldnames "DeliveryNote" or "OrderNumber"</param>
        /// <param name="InvoiceOrderTable">structure of the created table (like that defined in schemes/invocieorder.xml).</param> 
        /// <param name="DBconnection">Database where to look for the matches (i.e. OrderVendorDelivery in the OrderDB)</param>
        /// <param name="OrderVendorDeliveryDB">the Tablename used for OrderVendorDelivery in OrderDB</param>
        public CeNumberTable(string VendorNumber,string CompanyCode,string System,ArrayList Numbers, string KeyPat, Table InvoiceOrderTable, SqlConnection DBconnection, string OrderVendorDeliveryDB) : base((Field)InvoiceOrderTable)
        {
            this.System = System;
            this.DBconnection = DBconnection;
            this.OrderVendorDeliveryDB = OrderVendorDeliveryDB;
            this.VendorNumber = VendorNumber;
            this.CompanyCode = CompanyCode;
            this.Numbers = Numbers;
            this.KeyPat = KeyPat;            
        }

        /// <summary>
        /// generate the Table from the Fields supplied in the constructor.
        /// </summary>
        public void generateTable4Val()
        {
            // The fields are put into reading order (page, then Y) so that each delivery note can
            // be paired with the order number that follows it.
            Numbers.Sort(new yComparer2());
            Field LastDeliveryNote = null;
            foreach (Field fld in Numbers)
            {
                TableRow row = new TableRow(((Field)this).OwnerDataPool, "row");
                if (fld.Name == "DeliveryNote") 
                {
                    // A second delivery note before any order number pushes the earlier one out as
                    // a row of its own.
                    if (LastDeliveryNote != null) //two deliverynotes in sequence, not very likely
                    {
                        row.Fields.Add((Field)LastDeliveryNote.Clone());                         
                    }
                    LastDeliveryNote = (Field) fld.Clone();
                }
                if (fld.Name == "OrderNumber")
                {
                    // A preceding delivery note joins the row only if the database confirms the
                    // delivery/order pair. The order number is always added after it.
                    buildTabEntry(VendorNumber, CompanyCode, LastDeliveryNote, fld, row);
                    row.Fields.Add((Field)fld.Clone());
                    // Each delivery note is used for at most one order number.
                    LastDeliveryNote = null;
                }
                if (row.Fields.Count > 0) 
                {
                    ((Table)(Field)this).Rows.Add((Field)row);
                }
            }	
            // A delivery note with no order number after it still gets a row of its own.
            if (LastDeliveryNote != null) // a deliverynote at the end -> confidence
            {
                TableRow row = new TableRow(((Field)this).OwnerDataPool, "row");
                row.Fields.Add((Field)LastDeliveryNote.Clone());                         
                ((Table)(Field)this).Rows.Add((Field)row);
            }
        }

        private void buildTabEntry(string  VendorNumber, string CompanyCode, Field LastDeliveryNote, Field fld, TableRow row)
        {
            // With no preceding delivery note, no query is run and the row gets only the order
            // number.
            if (LastDeliveryNote != null) // LastDeliveryNote is not empty
            {
                SqlCommandBuilder sc = new SqlCommandBuilder();
                SqlCommand cmd;
                // The table name is quoted as an identifier, and all values are passed as
                // parameters.
                cmd = new SqlCommand("SELECT * FROM " + sc.QuoteIdentifier(OrderVendorDeliveryDB) +
                    " WHERE (DELIVERY = @P1) and (ORDERID = @P2) and (VENDORID = @P3) and (COMPANYCODE = @P4) and (SYSTEM = @P5)", DBconnection);
                cmd.Parameters.AddWithValue("@P1", (string)LastDeliveryNote.Value);
                cmd.Parameters.AddWithValue("@P2", (string)fld.Value);
                cmd.Parameters.AddWithValue("@P3", VendorNumber);
                cmd.Parameters.AddWithValue("@P4", CompanyCode);
                cmd.Parameters.AddWithValue("@P5", System);
                // The reader must be closed before the next command runs on the same connection.
                SqlDataReader rdr = cmd.ExecuteReader();
                if (rdr.HasRows) 
                {  
                    row.Fields.Add((Field)LastDeliveryNote.Clone());                         
                }
                rdr.Close();
            }
        }
    }

    /// <summary>
    /// Table with the amounts found on all pages, but only those on the final page are used for validation
    /// </summary>
    public class CeRawAmount : IcTable
    {
        /// <summary>
        /// Table with the amounts found, taken from all pages, but in the last part, only the fields on the last page are use
        /// </summary>
        /// <param name="invoiceSchema">InvoiceScheme for completing the data (only needed id TaxCountry different from US-Settingd for the Matching)</param>
        /// <param name="field">the Field taken from the Document (including all pages)</param>
        /// <param name="Xpath">path where the Data is found, relative to root of Field</param>
        /// <param name="cult">the Cult used for selecting the US or nonUS amounts</param>
        public CeRawAmount(DataSchema invoiceSchema, Field field, string Xpath, string cult)
            : base((Field)field.Clone(), Xpath)
        {
            IcTable ceAmountTab = new IcTable(this.field);
            prepareCeAmounts(invoiceSchema, field.OwnerDataPool, cult, (Table)(Field)ceAmountTab);
            // Rows whose ParentNode suffix equals NotTheNote are removed, so the variant of the
            // culture remains. For a US culture, only the CeTotals_US rows are kept.
            string NotTheNote = "XX";
            if (Regex.IsMatch(cult, @"^\s*\p{Ll}{2}\-(US|JP|KR)"))
            {
                NotTheNote = "US";
            }
            ceAmountTab.filterRows("*[substring-after(annotations/annotation[@key='ParentNode']/text(),'CeTotals_')!='" + NotTheNote + "']");
            Field temField = new Field(field.OwnerDataPool, "fld");
            temField.Fields.Add((Field)(IcFld) ceAmountTab);
            SelAmountsFromPages(temField, Xpath);
        }

        /// <summary>
        /// Ensures that the Data is complete, at least that document annotation says, that this is the correct variant concerning US/nonUS.
        /// </summary>
        /// <param name="invoiceSchema">an Object of Type Invoice, initialised by schemes/InvoiceHeader.xml, before it is initialised by schemes/[ce|ne]InvoiceHeader.xml</param>
        /// <param name="pool">DataPool with needed additional SchemeError-Entries</param>
        /// <param name="TaxCountry">must be: /^\s\p{Ll}{2}$/, may be CE-Country, United Kingdom or United States of America only, because of hard coded Strings CeTotals_US and CeTotals_XX</param>
        /// <param name="CeAmountTab">what is added to document</param>
        private static void prepareCeAmounts(DataSchema invoiceSchema, DataPool pool, string TaxCountry, Table CeAmountTab)
        {
            string variant = "XX";
            if (Regex.IsMatch(TaxCountry, @"^\s*\p{Ll}{2}\-(US|JP|KR)")) 
                {
                    variant = "US";
                }
            // Completion runs only while no total carries the ParentNode of the chosen variant.
            // This keeps the filter from emptying the table. It requires at least one row after
            // CompleteData.
            if (CeAmountTab.SelectSingleNode("total/annotations/annotation[@key='ParentNode' and text() = 'CeTotals_"+variant+"']") == null) //test whether we are finished: if we are, there is no Node with this Key/Value Pair, but there must be one, to be sure its not an empty table
            {
                invoiceSchema.CompleteData(CeAmountTab, "CeAmountsType", DataState.None);
                if (((TableRow)CeAmountTab.Rows[0]).Annotations["ParentNode"] != null) 
                {
                    ((TableRow)CeAmountTab.Rows[0]).Annotations["ParentNode"].Value = "CeTotals_" + variant;
                } 
                else 
                {
                    ((TableRow)CeAmountTab.Rows[0]).Annotations.Add(new Annotation(pool, "ParentNode", "CeTotals_" + variant));
                }
            }
        }


        /// <summary>
        /// Table with the amounts found on the last page
        /// </summary>
        /// <param name="field">the Field taken from the Document (including all pages)</param>
        /// <param name="Xpath">path where the Data is found, relative to root of Field</param>
        public CeRawAmount(Field field, string Xpath, string cult)
            : base((Field)field.Clone(), Xpath)
        {
            IcTable ceAmountTab = new IcTable(this.field);
            string NotTheNote = "XX";
            if (Regex.IsMatch(cult, @"^\s*\p{Ll}{2}\-(US|JP|KR)"))
            {
                NotTheNote = "US";
            }
            ceAmountTab.filterRows("*[substring-after(annotations/annotation[@key='ParentNode']/text(),'CeTotals_')!='" + NotTheNote + "']");
            Field temField = new Field(field.OwnerDataPool, "fld");
            temField.Fields.Add((Field)(IcFld)ceAmountTab);
            SelAmountsFromPages(temField, Xpath);
        }

        private void SelAmountsFromPages(Field field, string Xpath)
        {
            // The last page is the page of the last total that has a non-empty child. Only that
            // page's tax groups and totals are kept.
            Field LastPage = (Field)((Field)this.field).SelectSingleNode("(total[*/@state!='Empty'])[last()]");
            if (LastPage != null)
            {
                PageNumber = LastPage.Annotations["Page"].Value;
            }
            else
            {
                // With no such total, page "1" is assumed, and both tables are marked
                // DataState.None below.
                PageNumber = "1";
            }
            VatGroups = new IcTable((Field)field.Clone(), Xpath);
            // The filter removes rows that do not match, so VatGroups keeps only the tax groups of
            // that page.
            VatGroups.filterRows("*[name()!='taxgroup' or */*[@key='Page'] !='" + PageNumber + "']");
            Totals = new IcTable((Field)field.Clone(), Xpath);
            Totals.filterRows("*[name()!='total' or */*[@key='Page'] !='" + PageNumber + "']");
            if (LastPage == null)
            {
                VatGroups.State = DataState.None;
                Totals.State = DataState.None;
            }
        }

        private string PageNumber;
        /// <summary>
        /// Table with VatGroups and Totals of the LastPage, 
        /// </summary>
        public IcTable VatGroups;

        /// <summary>
        /// Table with Totals of the LastPage, 
        /// </summary>
        public IcTable Totals;


        /// <summary>
        /// Creates the table of tax groups and totals from the XmlStructure of the document
        /// </summary>
        /// <param name="Root">XmlRoot of the Document</param>
        /// <param name="pool">DataPool to generate the Fields</param>
        /// <param name="PageIndex">the page the amounts are taken from</param>
        public CeRawAmount(XmlNode Root, DataPool pool, int PageIndex) :
            base(Root, pool, "(//invoicetotals[starts-with(name,\'CeTotals\')]/taxgroup[amount[name=\'VatAmount\' and state=\'ok\']])|(//invoicetotals[starts-with(name,\'CeTotals\')]/total)", "*",new string[] {"ParentNode", "../name/text()"})
        {
            foreach (IcFld f in Rows)
            {
                ((Field)f).Annotations.Add(new Annotation(pool, "Page", PageIndex.ToString()));
            }

        }

    }

     /// <summary>
     /// Table of a value found in a US and a nonUS variant, with the value selected from them
     /// </summary>
    public class CeSimpleUSnonUS : IcTable
    {
        /// <summary>
        /// the Value to be used
        /// </summary>
        protected IcFld value;

        public IcFld Value { get { return value; } }

        /// <summary>
        /// Constructor from the XmlStructure of the document
        /// </summary>
        /// <param name="Root">XmlRoot of the Document</param>
        /// <param name="pool">DataPool to generate the Fields</param>
        /// <param name="RowsXpath">Xpath to the Line</param>
        /// <param name="ColsXpath">Xpath to the Head</param>
        public CeSimpleUSnonUS(XmlNode Root, DataPool pool, string RowsXpath, string ColsXpath) : base (Root, pool, RowsXpath, ColsXpath)
        {
        } 

        /// <summary>
        /// Determines the Table, Values from all Fields{CeSimpleUSnonUS_US, CeSimpleUSnonUS_XX ...}
        /// The nonUS-Value is preferd, when both are found.
        /// </summary>
        /// <param name="field">invoiceheader with Fields CeDate_US and CeDate_XX only.</param>
        /// <param name="cult">the Cult to be used for searching CeDate_EU etc.</param>
        public CeSimpleUSnonUS(Field field, string Xpath, string cult, bool CountryOnly) : base((Field)field.Clone(),Xpath) 
        {
            determineValue(cult, CountryOnly);
        }

        private void determineValue(string cult, bool CountryOnly)
        {
            IcTable CeTab = new IcTable(this.field);
            // The base name is taken from the first cell, so "CeDate_US" gives "CeDate". Every row
            // is expected to carry fields named base + "_US" and base + "_XX".
            string name = CeTab[0, 0].Name.Split('_')[0];
            IcFld US = null;
            int Count = 0;
            do
            {
                // The loop stops at the first row whose _US field is ok, or else at the last row.
                // If none is ok, US holds the last row's field, not null. With no rows at all,
                // CeTab[0, ...] is still read once.
                US = CeTab[Count++, name + "_US"]; //don't use all the virtual stuff from IcRow!! It's to slow.
            }
            while (Count < CeTab.Rows.Length && US.State != DataState.Ok); 
            IcFld nonUS = null;
            Count = 0;
            do
            {
                nonUS = CeTab[Count++, name + "_XX"]; //don't use all the virtual stuff from IcRow!! It's to slow.
            }
            while (Count < CeTab.Rows.Length && nonUS.State != DataState.Ok);
            // Cultures such as "en-US", "ja-JP" or "ko-KR" use the US variant. The pattern needs a
            // lower-case language code and an upper-case region, so "EN-US" does not count as US.
            if (Regex.IsMatch(cult, @"^\s*\p{Ll}{2}\-(US|JP|KR)"))
            {
                value = US; // may be DataState.Error), could be that we find more valid data with default parameters.
            }
            else
            {
                value = nonUS;
            }
            // If the culture's variant is not ok and the choice is not limited to the country, any
            // ok non-empty value is taken. US is checked last, so it wins when both are ok.
            if (value.State != DataState.Ok && CountryOnly == false)
            {
                if (nonUS.State == DataState.Ok && nonUS.String != "")
                {
                    value = nonUS; // preferd, because it's not empty
                }
                if (US.State == DataState.Ok && US.String != "")
                {
                    value = US;
                }
            }
        }
        /// <summary>
        /// Determines the Table, Values from all Fields{CeSimpleUSnonUS_US, CeSimpleUSnonUS_XX ...} 
        /// or takes value, when field of that name is given
        /// </summary>
        /// <param name="DFields">the document</param>
        /// <param name="AField">a null-field or the field (already determined) with that name</param>
        /// <param name="cult">the Cult needed to seach the fields with the right endings</param>
        /// <param name="CountryOnly">only the variant of the culture is used.</param>
        public CeSimpleUSnonUS(Field DFields, Field AField, string cult, bool CountryOnly)
            : base((Field)DFields.Clone(), ".")
        {
            // A field that is already ok takes precedence over choosing between the _US and _XX
            // candidates.
            if (AField.State == DataState.Ok)
            {
                value = new IcFld(AField);
            }
            else
            {
                determineValue(cult, CountryOnly);
            }

        }
    }


    /// <summary>
    /// Schlechte Lösung, um eine LineTab.Table zu erzeugen. (Teil einer schlechten Lösung einen LineTab zu erzeugen)
    /// </summary>
    public class CeRawData
    {
        Document doc;
        IcTable lineTab;
        public Table LineTab { get { return (Table)(Field)lineTab; } }
        /// <summary>
        /// BELRAVEL als grober, ungeordneter Text.
        /// </summary>
        string BelravelText;
        SqlCommandBuilder scb = new SqlCommandBuilder();
        /// <summary>
        /// Schlechte Lösung, um eine LineTab.Table zu erzeugen.
        /// </summary>
        /// <param name="Root">Das Dokument</param>
        public CeRawData (Field Root)
        {
            doc = (Document)Root;
            Table BelravelLines = new Table(Root.OwnerDataPool, "LineTab");
            getLines(BelravelLines);
            lineTab = new IcTable(BelravelLines);
        }

        private void getLines(Table BelravelLines)
        {
            // PageIndex counts every source, including those without a result file, so page
            // numbers stay aligned with doc.Sources.
            int PageIndex = 0;
            foreach (ImageSource source in doc.Sources)
            {
                string url = source.Url;
                // The OCR result is expected beside each image, with the same name and an .xml
                // extension instead of .tif.
                url = Regex.Replace(url, ".tif$", ".xml", RegexOptions.IgnoreCase);

                if (File.Exists(url))
                {
                    XmlDocument xmldoc = new XmlDocument();
                    xmldoc.Load(url);
                    XmlNode node = xmldoc.SelectSingleNode("//drabetix/result/belravel/text()");
                    if (node != null)
                    {
                        // Only the text of the last page that has one is kept.
                        BelravelText = (string)node.Value;
                    }
                    Regex r = new Regex("[0-9]", RegexOptions.Compiled);
                    foreach (XmlNode n in xmldoc.SelectNodes("//drabetix/result/belravel/ocr/characterdetails/line/geoword"))
                    {
                        DrabeTix.Data.Xml.Field tRow = new DrabeTix.Data.Xml.TableRow(doc.OwnerDataPool, "geoword");
                        XmlNode box = n.SelectSingleNode("./box/text()"); ;
                        string value = (string)n.SelectSingleNode("./value/text()").Value;
                        // Only words longer than three characters that contain a digit are kept as
                        // candidates.
                        if (value.Length > 3 && r.IsMatch(value))
                        {
                            // A word without a box gets an empty rectangle at the origin. The box
                            // text holds four space-separated integers.
                            string[] b = box != null ? box.Value.Split(' ') : new string[] { "0", "0", "0", "0" };
                            Rectangle re = new Rectangle(int.Parse(b[0]), int.Parse(b[1]), int.Parse(b[2]), int.Parse(b[3]));
                            Field nn = new Field(doc.OwnerDataPool, "geoword", value, re, DataState.Ok);
                            nn.Sources.Add((ImageSource)source.Clone());
                            nn.Annotations.Add(new Annotation(doc.OwnerDataPool, "Page", PageIndex.ToString()));
                            tRow.Fields.Add(nn);
                            BelravelLines.Fields.Add(tRow);
                        }
                    }
                }
                PageIndex++;
            }
        }
        /// <summary>
        /// Determins the LineTab-Entries taht lead to a match in the database
        /// </summary>
        /// <param name="Format">transformation applied to each entry before the lookup; null: leave as it is.</param>
        /// <param name="DBconnection">Open connection to the DB.</param>
        /// <param name="Table">Name of the Table to look at</param>
        /// <param name="par">Fieldname and Value for selecting</param>
        /// <param name="FieldName">Field that should be searched in the DB</param>
        public Field[] lookUpValues(DalmeVia.Common.BobFieldRuleTransform Format, SqlConnection DBconnection, string Table, string[,] par, string FieldName)
        {
            ArrayList FieldList = new ArrayList();
            IcFld.waitUntilOpen(DBconnection);
            for (int i = 0; i < lineTab.Rows.Length; i++)
            {
                Field fld = (Field)lineTab[i, "geoword"].Clone();
                if (Format != null)
                {
                    Format.TransformSingleField_3(fld, NormActionPoint.BeforePatternCheck);
                }
                if (fld.State == DataState.Ok)
                {
                    SqlDataReader rdr = null;
                    // Selects the column list in par[1,0], filtered on par[0,0] = @CV1, and every
                    // further pair from index 2 on as an extra AND filter. Row 1 holds the select
                    // list, not a filter, so filter parameters skip @CV0 and @CV2 follows @CV1
                    // directly.
                    string commandString = "SELECT " + quoteIdentifierList(par[1, 0]) + " FROM " + scb.QuoteIdentifier(Table) + " WHERE (" + scb.QuoteIdentifier(par[0, 0]) + " = @CV1)";
                    for (int j = 2; j < par.GetLength(0); j++)
                    {
                        commandString += " AND (" + scb.QuoteIdentifier(par[j, 0]) + string.Format(" = @CV{0})", j);
                    }
                    trace.WriteFinest("lookUpValues SQL: " + commandString);
                    SqlCommand cmd = new SqlCommand(commandString, DBconnection);
                    // Keeps only the word characters of the OCR value, so "4711-08/15" is looked
                    // up as "47110815". Punctuation read by OCR then does not prevent a match.
                    cmd.Parameters.AddWithValue("@CV1", Regex.Replace(fld.Value, @"(\w*)\W*", "$1"));
                    for (int j = 2; j < par.GetLength(0); j++)
                    {
                        cmd.Parameters.AddWithValue(string.Format("@CV{0}", j), par[j, 1]);
                    }
                    rdr = cmd.ExecuteReader();
                    if (rdr.HasRows)
                    {
                        // Only the first matching row is used; its first column must be a string,
                        // or GetString throws.
                        rdr.Read();
                        string Value = rdr.GetString(0);
                        fld.Rename(FieldName);
                        fld.Annotations.Add(new Annotation(fld.OwnerDataPool, "Value", Value));
                        FieldList.Add(fld);
                    }
                    rdr.Close();
                }
            }
            return (Field[])FieldList.ToArray(typeof(Field));
        }

        

        /// <summary>
        /// Looks up the LineTabEntries in the database.
        /// </summary>
        /// <param name="Format">transformation applied to each entry before the lookup; null: leave as it is.</param>
        /// <param name="DBconnection">Open connection to the DB.</param>
        /// <param name="Table">Name of the Table to look at</param>
        /// <param name="par">Fieldname and Value for selecting</param>
        /// <param name="FieldName">Field that should be changed to</param>
        public ArrayList lookUp(DalmeVia.Common.BobFieldRuleTransform Format, SqlConnection DBconnection, string Table, string[,] par, string FieldName)
        {
            Regex r = new Regex(@"(\w*)\W*", RegexOptions.Compiled);
            ArrayList FieldList = new ArrayList();
            ArrayList choosen = new ArrayList();
            for (int i = 0; i < lineTab.Rows.Length; i++)
            {
                Field fld = (Field)lineTab[i, "geoword"].Clone();
                if (Format != null)
                {
                    Format.TransformSingleField_3(fld, NormActionPoint.BeforePatternCheck);
                }
                // This keeps only values longer than three characters after the transformation, so
                // a format that shortens a value can drop it.
                if (fld.Value.Length > 3 && fld.State == DataState.Ok)
                {
                    choosen.Add((Field)fld);
                }
            }
            IcFld.waitUntilOpen(DBconnection);
            for (int i = 0; i < choosen.Count; i++)
            {
                Field fld = (Field)choosen[i];
                if (fld.State == DataState.Ok)
                {
                    // Filters on every pair in par from index 0 on, with the transformed value as
                    // the first filter and the rest taken from par.
                    string commandString = "SELECT * FROM " + scb.QuoteIdentifier(Table) + " WHERE (" + scb.QuoteIdentifier(par[0, 0]) + " = @CV0)";
                    for (int j = 1; j < par.GetLength(0); j++)
                    {
                        commandString += " AND (" + scb.QuoteIdentifier(par[j, 0]) + string.Format(" = @CV{0})", j);
                    }
                    trace.WriteFinest("lookUpValues SQL: " + commandString);
                    SqlCommand cmd = new SqlCommand(commandString, DBconnection);
                    cmd.Parameters.AddWithValue("@CV0", fld.Value);
                    for (int j = 1; j < par.GetLength(0); j++)
                    {
                        cmd.Parameters.AddWithValue(string.Format("@CV{0}", j), par[j, 1]);
                    }
                    SqlDataReader rdr = cmd.ExecuteReader();
                    if (rdr.HasRows)
                    {
                        fld.Rename(FieldName);
                        FieldList.Add(fld);
                    }
                    rdr.Close();
                }
            }
            return FieldList;
        }

        /// <summary>
        /// Looks up the LineTabEntries syntaktically only, so no DB-Connection needed.
        /// </summary>
        /// <param name="Format">transformation applied to each entry before the check; null: leave as it is.</param>
        /// <param name="FieldName">Field that should be changed to</param>
        public ArrayList lookUpSyntax(DalmeVia.Common.BobFieldRuleTransform Format, string FieldName)
        {
            // Every entry that is still ok after the transformation counts as found. Without a
            // Format, every entry does.
            ArrayList FieldList = new ArrayList();
            for (int i = 0; i < lineTab.Rows.Length; i++)
            {
                Field fld = (Field)lineTab[i, "geoword"].Clone();
                if (Format != null)
                {
                    Format.TransformSingleField_3(fld, NormActionPoint.BeforePatternCheck);
                }
                if (fld.State == DataState.Ok)
                {
                    fld.Rename(FieldName);
                    FieldList.Add(fld);
                }
            }
            return FieldList;
        }

        private string quoteIdentifierList(string list)
        {
            // The select list may join several columns with " + '@' + ". Each column name is
            // quoted on its own and the join is put back, so "A + '@' + B" becomes "[A] + '@' +
            // [B]".
            string[] partList = list.Split(new string[] { " + '@' + " }, StringSplitOptions.None);
            for (int i = 0; i < partList.Length; i++)
            {
                partList[i] = scb.QuoteIdentifier(partList[i]);
            }
            
            return string.Join(" + '@' + ", partList);
        }
        private static readonly ITrace trace = TraceManager.GetTracer(typeof(CeRawData));
    }
}

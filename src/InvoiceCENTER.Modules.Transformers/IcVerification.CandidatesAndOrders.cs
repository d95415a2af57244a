/*
 * These members of the invoice verification transformer gather candidate data and settle the
 * values written to the vote, header and export documents. One method fetches a vendor row from
 * the vendors table. Another rebuilds the shared candidate lists from the per-page XML results.
 * Others route tax and total amounts for India and Canada, drop data that came from pages of an
 * unwanted invoice category, set sign flags on items, and collect and deduplicate order numbers.
 * The last one picks the company code and system. They share the class's DBconnection,
 * invoiceParameter, table names and trace. Candidate extraction must clear IcList before any page
 * is added.
 */
using Table = DrabeTix.Data.Xml.Table;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using DalmeVia.Common;
using DrabeTix.Data;
using DrabeTix.Data.Xml;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Runtime;
using DrabeTix.Runtime.Processor;
using InvoiceCENTER.Data;
using InvoiceCENTER.Modules.Transformers;

namespace InvoiceCENTER.Modules.Transformers
{
    public partial class IcVerification : BaseTransformer
    {
        // parameters for lookup table
        private void LookUpEntryInDB(string CompanyCode, string System, IEnumerable<string> VisibleVcols, string VendorNumber, List<Vrow> Vtab2)
        {
            // The command builder only brackets the table name; the three key values go in as SQL
            // parameters rather than as text.
            SqlCommandBuilder cb = new SqlCommandBuilder();
            SqlCommand Vsql = new SqlCommand(@"SELECT * FROM " + cb.QuoteIdentifier(VendorsTable) + @" WHERE ([VENDORID] = @p0) AND ([COMPANYCODE] = @p1) AND ([SYSTEM] = @p2)", DBconnection);
            Vsql.Parameters.AddWithValue("@p0", VendorNumber);
            Vsql.Parameters.AddWithValue("@p1", CompanyCode);
            Vsql.Parameters.AddWithValue("@p2", System);
            SqlDataReader MyReader = null;
            // The reader is closed at the end, so the connection serves the next lookup.
            MyReader = Vsql.ExecuteReader();
            // Read is called once, so if several rows match vendor, company code and system, only
            // the first returned row becomes an entry.
            if (MyReader.HasRows)
            {
                MyReader.Read();

                Dictionary<string, string> DBrow = new Dictionary<string, string>(); 

                // Column 0 is skipped whatever its name, and any later column named Id is skipped
                // too. Every other column must hold a non-null string, because GetString throws on
                // DBNull or on other data types.
                for (int i = 1; i < MyReader.FieldCount; i++) // it is not necessary to have a column entry Id
                {
                    if (MyReader.GetName(i) != "Id")
                        DBrow[MyReader.GetName(i)] = MyReader.GetString(i);
                }

                // The database row goes in at index 0, ahead of any rows already in Vtab2.
                Vtab2.Insert(0, Vrow.Create(VisibleVcols, DBrow, null, false));
            }
            MyReader.Close();
        }

        /// <summary>
        /// Rebuilds the shared candidate lists from the configuration and from the XML result
        /// stored beside each page image of the first document in the pool.
        /// </summary>
        private void ExtractCandidatesFromRawData(XmlDocument config, DataPool pool)
        {
            //Extract POCandidateList from XML-data
            InvoiceCENTER.Data.IcList.Clear();

            // The PO and DN list objects are not kept in a variable; whatever they contribute
            // happens inside their constructors.
            new InvoiceCENTER.Data.IcPOlist(config);
            new InvoiceCENTER.Data.IcDNlist(config);

            // KID candidates are built only for these four cultures, whether as the base culture
            // or among the space-separated receiving cultures. For example, base culture de-DE
            // with receiving cultures "de-DE nb-NO" intersects on nb-NO, the count is 1, and the
            // KID list is created.
            string[] culturesForKID = new string[] { "da-DK", "fi-FI", "nb-NO", "sv-SE" };
            if (culturesForKID.Contains(invoiceParameter.Country.BaseCulture) || (invoiceParameter.Country.ReceivingCultures.Split(' ').Intersect(culturesForKID).Count() > 0))
            {
                new InvoiceCENTER.Data.IcKIDlist(config);
            }

            // Only the first document of the root node is read; each of its sources is treated as
            // one page, in order.
            DrabeTix.Data.Xml.Document doc = pool.RootNode.Documents[0];
            for (int cur = 0; cur < doc.Sources.Count; cur++)
            {
                DrabeTix.Data.Xml.Source src = doc.Sources[cur];
                // The page's result file shares the source path with the extension changed, so a
                // source ending in page1.tif is read from page1.xml. A missing file throws and
                // stops the extraction.
                string xmlData = File.ReadAllText(Path.ChangeExtension(src.Url, "xml"));
                XmlDocument x = new XmlDocument();
                x.LoadXml(xmlData);

                // The XPath selects the text of the box of the Currency field result under the
                // invoice totals. If there is no such node, no raw-string list is built for that
                // page.
                XmlNode n = x.SelectSingleNode("//invoicetotals/total/fieldresult[name='Currency']/box/text()");
                if (null != n)
                {
                    // The box text must be at least four space-separated integers, mapped to
                    // Rectangle x, y, width and height. For "120 340 60 18" the rectangle starts
                    // at (120, 340) and is 60 wide and 18 high. A double space or fewer than four
                    // numbers throws.
                    int[] coords = n.Value.Split(' ').Select(p => int.Parse(p)).ToArray();
                    var r = new Rectangle(coords[0], coords[1], coords[2], coords[3]);
                    new InvoiceCENTER.Data.IcRawStringList(config, r);
                }
                // Each page is registered with its zero-based index, the total page count, its raw
                // XML and its image source.
                InvoiceCENTER.Data.IcList.Add(cur, doc.Sources.Count, xmlData, (ImageSource)src);   // Mehrseitiger Dokumente inkl. PO-Kandidaten Resultat-Extraktion

                // XML-Result Text- und Image-Data Trefferliste zusammengestellt und steht fuer den Datenabgleich bereit, weiter wie im ICAR Modul zum Datenabgleich
            }
        }

        private void ExtractCandidatesFromRawData(string CacheDirectory)
        {
        }

        /// <summary>
        /// Push some output into one or more documents
        /// </summary>
        /// <param name="pool">given data pool</param>
        /// <param name="DSdoc">List Document as sing list</param>
        /// <param name="VOTdoc">List Document</param>
        /// <param name="Export">output document</param>
        /// <param name="IcAmounts">Amounts from YPFOX765</param>
        private void SpecificCountries(DataPool pool, Field DSdoc, Field VOTdoc, Field Export, IcRawAmount IcAmounts)
        {
            // For en-IN, total and net amounts go to VOTdoc and Export only, while each tax group
            // is written to DSdoc, VOTdoc and Export.
            if (invoiceParameter.Country.BaseCulture == "en-IN")
            {
                IcFld IcAmount;
                // Each amount-table row is handled by its name; rows that are neither total nor
                // taxgroup are ignored.
                foreach (TableRow tr in ((Table)(Field)IcAmounts.AmountTable).Rows)
                {
                    switch (tr.Name)
                    {
                        case "total":
                            // Each amount field is cloned and then signed before it is saved under
                            // a fixed invoice field name.
                            IcAmount = new IcFld((Field)tr.Fields["TotalAmount"].Clone());
                            signField(pool, IcAmount);
                            IcAmount.saveData(VOTdoc, "InvoiceTotalAmount");
                            IcAmount.saveData(Export, "InvoiceTotalAmount");
                            IcAmount = new IcFld((Field)tr.Fields["NetAmount"].Clone());
                            signField(pool, IcAmount);
                            IcAmount.saveData(VOTdoc, "InvoiceNetAmount");
                            IcAmount.saveData(Export, "InvoiceNetAmount");
                            break;

                        case "taxgroup":
                            // The Type annotation loses its underscores before it is compared, so
                            // a row without the annotation keeps an empty appender.
                            string nrAppender = "";
                            Annotation typeGivenByAnnotation = tr.Annotations["Type"];
                            if (typeGivenByAnnotation != null)
                            {
                                nrAppender = typeGivenByAnnotation.Value.Replace("_", "");
                            }
                            string vatAmount = "";
                            string vatRate = "";

                            // The tax type picks a fixed numbered slot: CGST goes to 1, IGST to 2,
                            // SGST to 3 and TCS to 4. Any other type, or none, goes to the
                            // unnumbered InvoiceVatAmount and InvoiceVatRate fields.
                            if (nrAppender == "CGST")
                            {
                                vatAmount = "InvoiceVatAmount1";
                                vatRate = "InvoiceVatRate1";
                            }
                            else if (nrAppender == "IGST")
                            {
                                vatAmount = "InvoiceVatAmount2";
                                vatRate = "InvoiceVatRate2";
                            }
                            else if (nrAppender == "SGST")
                            {
                                vatAmount = "InvoiceVatAmount3";
                                vatRate = "InvoiceVatRate3";
                            }
                            else if (nrAppender == "TCS")
                            {
                                vatAmount = "InvoiceVatAmount4";
                                vatRate = "InvoiceVatRate4";
                            }
                            else 
                            {
                                vatAmount = "InvoiceVatAmount";
                                vatRate = "InvoiceVatRate";
                            }

                            IcAmount = new IcFld((Field)tr.Fields["VatAmount"].Clone());
                            signField(pool, IcAmount);
                            IcAmount.saveData(DSdoc, vatAmount);
                            IcAmount.saveData(VOTdoc, vatAmount);
                            IcAmount.saveData(Export, vatAmount);
                            // The rate is saved without signField, so only the tax amount goes
                            // through signing.
                            IcAmount = new IcFld((Field)tr.Fields["VatRate"].Clone());
                            IcAmount.saveData(DSdoc, vatRate);
                            IcAmount.saveData(VOTdoc, vatRate);
                            IcAmount.saveData(Export, vatRate);
                            break;
                    }
                }
            }
            // For en-CA the cleaned Type annotation is appended straight to the field names. For
            // example, a type of G_ST becomes GST and the group is saved as InvoiceVatAmountGST
            // and InvoiceVatRateGST. Groups with the same type, or with none, target the same
            // field names.
            if (invoiceParameter.Country.BaseCulture == "en-CA")
            {
                IcFld IcAmount;
                foreach (TableRow tr in ((Table)(Field)IcAmounts.AmountTable).Rows)
                {
                    switch (tr.Name)
                    {
                        case "total":
                            IcAmount = new IcFld((Field)tr.Fields["TotalAmount"].Clone());
                            signField(pool, IcAmount);
                            IcAmount.saveData(VOTdoc, "InvoiceTotalAmount");
                            IcAmount.saveData(Export, "InvoiceTotalAmount");
                            IcAmount = new IcFld((Field)tr.Fields["NetAmount"].Clone());
                            signField(pool, IcAmount);
                            IcAmount.saveData(VOTdoc, "InvoiceNetAmount");
                            IcAmount.saveData(Export, "InvoiceNetAmount");
                            break;

                        case "taxgroup":
                            string nrAppender = "";
                            Annotation typeGivenByAnnotation = tr.Annotations["Type"];
                            if (typeGivenByAnnotation != null)
                            {
                                nrAppender = typeGivenByAnnotation.Value.Replace("_", "");
                            }

                            IcAmount = new IcFld((Field)tr.Fields["VatAmount"].Clone());
                            signField(pool, IcAmount);
                            IcAmount.saveData(DSdoc, "InvoiceVatAmount" + nrAppender);
                            IcAmount.saveData(VOTdoc, "InvoiceVatAmount" + nrAppender);
                            IcAmount.saveData(Export, "InvoiceVatAmount" + nrAppender);
                            IcAmount = new IcFld((Field)tr.Fields["VatRate"].Clone());
                            IcAmount.saveData(DSdoc, "InvoiceVatRate" + nrAppender);
                            IcAmount.saveData(VOTdoc, "InvoiceVatRate" + nrAppender);
                            IcAmount.saveData(Export, "InvoiceVatRate" + nrAppender);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Remove data from Export-Datapool from all data found in invCats for deleted invoice categories content.
        /// </summary>
        /// <param name="Export">Datapool</param>
        /// <param name="invCats">Hashtable with file-urls and names of record categories</param>
        /// <param name="delCat">Name of record category we apparently don't want the data from</param>
        private void delRUCat(Document Export, Dictionary<string, string> invCats, string delCat)
        {
            // A null category map leaves Export untouched.
            if (invCats != null)
            {
                // Header fields are thinned through their value lists, while InvoiceItems is a
                // table whose rows are removed.
                string[] searchstrings = { "InvoiceDate", "InvoiceNumber", "InvoiceTotalAmount", "InvoiceNetAmount", "InvoiceVatAmount", "InvoiceVatRate", "InvoiceItems"};
                foreach (string argField in searchstrings)
                {
                    if (argField != "InvoiceItems")
                    {
                        Field currentField = (Field)Export.Fields[argField];
                        if (currentField != null)
                        {
                            foreach (string url in invCats.Keys)
                            {
                                // Only urls whose category equals delCat lead to removals; the
                                // comparison is exact and case-sensitive.
                                if (invCats[url] != delCat)
                                {
                                    continue;   // try next url for same info
                                }
                                FieldList fList = new FieldList(currentField);
                                // A field with only one value is left alone, so a header field
                                // never loses its last value here.
                                if (fList.Count > 1)
                                {
                                    for (int i = 0; i < fList.Count; i++)
                                    {
                                        // Only the first source of each value is compared with the
                                        // url, by exact ordinal string comparison.
                                        ImageSource src = fList[i].Sources.Count != 0 ? (ImageSource)fList[i].Sources[0] : null;
                                        // The repeated Count > 1 test keeps the last value. If
                                        // three values all come from the deleted page, two are
                                        // removed and the third stays.
                                        if ((null != src) && (string.Compare(src.Url, url) == 0) && (fList.Count > 1))
                                        {
                                            fList.Remove(fList[i]);
                                            // Removal shifts the next value into index i, so i is
                                            // stepped back to check that slot again.
                                            i--;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else  //suche in tableInvoiceItems
                    {
                        // Item rows have no minimum: every row whose first source matches a
                        // deleted page's url is removed.
                        Table itItems = (Table)Export.Fields[argField];
                        if (itItems != null)
                        {
                            foreach (string url in invCats.Keys)
                            {
                                if (invCats[url] != delCat)
                                {
                                    continue;   // try next url for same info
                                }
                                for (int i = 0; i < itItems.Rows.Count; i++)
                                {
                                    ImageSource src = itItems.Rows[i].Sources.Count != 0 ? (ImageSource)itItems.Rows[i].Sources[0] : null;
                                    if ((null != src) && (string.Compare(src.Url, url) == 0))
                                    {
                                        // The post-decrement makes the loop revisit index i after
                                        // the row that followed it has moved up.
                                        itItems.Rows.RemoveAt(i--);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns a list of key value pairs of urls with invoice categories/sections which match to given categories
        /// </summary>
        /// <param name="myDoc">doc containing called in class description fields</param>
        /// <param name="delCat">category to match for deletion in Export doc</param>
        /// <param name="keepCat">category to match, which confirms the data to be inconsitent and to be deleted in Export doc</param>
        private Dictionary<string, string> multipleRUInvCat(Document myDoc, string delCat, string keepCat)
        {
            // Returns the pages to drop only when both categories occur among the InvoiceCategory
            // value and its alternatives. Otherwise the result is null.
            Dictionary<string, string> result = null;
            int isdeleted = 0;
            int iskept = 0;
            Field invCat = (Field)myDoc.Fields["InvoiceCategory"];
            if (null == invCat)
            {
                // A missing InvoiceCategory field means there is nothing to compare, so null is
                // returned.
                return result;
            }
            if (invCat.Alternatives.Count == 0)
            {
                // Without alternatives only one category was recognized, so this is treated as a
                // single-category case and null is returned.
                return result;
            }
            result = new Dictionary<string, string>();
            // The main value is checked first. Only a delCat value records its page url; a keepCat
            // value only sets the kept marker.
            if ((string.Compare(invCat.Value, delCat) == 0) || (string.Compare(invCat.Value, keepCat) == 0))
            {
                if (invCat.Sources.Count != 0)
                {
                    ImageSource imSrc = (ImageSource)invCat.Sources[0];
                    if (null != imSrc)
                    {
                        if (string.Compare(invCat.Value, delCat) == 0)
                        {
                            isdeleted = 1;
                            result.Add(imSrc.Url, invCat.Value);
                        }
                        else if (string.Compare(invCat.Value, keepCat) == 0)
                        {
                            iskept = 1;
                        }
                    }
                }
            }
            foreach (Field alt in invCat.Alternatives)
            {
                if ((string.Compare(alt.Value, delCat) == 0) || (string.Compare(alt.Value, keepCat) == 0))
                {
                    if (alt.Sources.Count != 0)
                    {
                        ImageSource imSrc = (ImageSource)alt.Sources[0];
                        // An alternative whose page url is already in the map is skipped, so each
                        // page appears at most once.
                        if ((null != imSrc) && (!result.ContainsKey(imSrc.Url)))
                        {
                            if (string.Compare(alt.Value, delCat) == 0)
                            {
                                isdeleted = 1;
                                result.Add(imSrc.Url, alt.Value);
                            }
                            else if (string.Compare(alt.Value, keepCat) == 0)
                            {
                                iskept = 1;
                            }
                            else if ((isdeleted == 1) && (iskept != 1))   // normale Category
                            {
                                result.Add(imSrc.Url, invCat.Value);
                            }
                        }
                    }
                }
            }
            // Example: the value delCat comes from page A and an alternative keepCat from page B.
            // Both markers are set, and the map { A: delCat } is returned for delRUCat to use.
            if ((isdeleted == 1) && (iskept == 1)) // Multiple Category Case
            {
                return result;
            }
            else
                return null;    // singe category cases
        }

        /// <summary>
        /// generates InvoiceItems with original #text
        /// </summary>
        /// <param name="VOTdoc">vote document to copy from</param>
        /// <returns>copied InvoiceItems renamed to UnfilteredItems</returns>
        private Table createUnfilteredItems(Field VOTdoc)
        {
            // The clone is renamed and passed through itemType2Annotation, but it is not attached
            // to any document here; the caller must place it.
            Table unfilteredItems = (Table)((IDataNode)VOTdoc.Fields["InvoiceItems"]).Clone();       //copy of InvoiceItems is saved beforehand into UnfilteredITems
            unfilteredItems.Rename("UnfilteredItems");
            itemType2Annotation(unfilteredItems);

            return unfilteredItems;
        }

        /// <summary>
        /// Change sign in invoiceItems amounts according to invoice credit memo
        /// </summary>
        /// <param name="doc">document</param>
        /// <param name="InvoiceCreditMemo">Is this a credit memo - invoice option</param>
        private void signItems(Field doc, IcFld InvoiceCreditMemo)
        {
            // The items table is wrapped so that cells can be read and written by row index and
            // column name.
            IcTable IcItems = new IcTable((Field)(Table)doc.Fields["InvoiceItems"]);
            for (int cur = 0; cur < IcItems.Rows.Length; cur++)
            {
                // Any non-empty credit-memo value counts as a credit memo.
                if ((string)InvoiceCreditMemo != "")
                {
                    // For a credit memo, rows default to H. When the total is filled, S is chosen
                    // if exactly one of total and item amount contains a minus sign. Total "-100"
                    // with item "20" gives S, while total "-100" with item "-20" stays H.
                    IcItems[cur, "ItemSignFlag"].String = "H";
                    if (doc.Fields["InvoiceTotalAmount"].State == DataState.filled)
                    {
                        if (((IDataNode)doc.Fields["InvoiceTotalAmount"]).Value.Contains("-") ^ IcItems[cur, "ItemAmount"].String.Contains("-"))
                        {
                            IcItems[cur, "ItemSignFlag"].String = "S";
                        }
                    }
                    else
                    {
                        // With no filled total, a credit-memo row becomes S only when its own
                        // amount text is negative.
                        if ((IcItems[cur, "ItemAmount"].String.Contains("-")))
                        {
                            IcItems[cur, "ItemSignFlag"].String = "S";
                        }
                    }
                }
                else
                {
                    // For a normal invoice the rule is reversed: S by default, and H for a
                    // negative item amount.
                    IcItems[cur, "ItemSignFlag"].String = "S";
                    if (IcItems[cur, "ItemAmount"].String.Contains("-"))
                    {
                        IcItems[cur, "ItemSignFlag"].String = "H";
                    }
                }
                // The flag is decided from the amount text before the four numeric cells of the
                // row go through signField.
                signField(doc.OwnerDataPool, IcItems[cur, "ItemAmount"]);
                signField(doc.OwnerDataPool, IcItems[cur, "ItemUnitPrice"]);
                signField(doc.OwnerDataPool, IcItems[cur, "ItemVatAmount"]);
                signField(doc.OwnerDataPool, IcItems[cur, "ItemQuantity"]);
            }
            // The edited rows are saved into doc once, after every row has been handled.
            IcItems.saveData(doc);
        }

        /// <summary>
        /// gets all POs from art-available 
        /// - POs sometimes are not corrected by learning or validation - so here is a try to get valid POs for older data (even bulk conversions)
        /// </summary>
        private ArrayList POfromART(DataPool pool, Field VOTdoc, XmlDocument config, ArrayList ONumbers, string[,] par2)
        {
            // ART order numbers are gathered only when InvoiceOrderNumber is filled and has an
            // ART child node. Otherwise the list passed in is returned unchanged.
            if ((VOTdoc.Fields["InvoiceOrderNumber"].State == DataState.filled) && (VOTdoc.Fields["InvoiceOrderNumber"].SelectSingleNode("./ART") != null))
            {
                // The ART list is built from the InvoiceOrderNumber field itself, and the
                // looked-up numbers replace the list that was passed in.
                InvoiceCENTER.Data.IcARTPOlist ARTPOlist = new InvoiceCENTER.Data.IcARTPOlist(pool, config);
                ARTPOlist.AddField((Field)VOTdoc.Fields["InvoiceOrderNumber"]);
                ONumbers = GetAllPOs(ARTPOlist, ONumbers, par2);
            }
            return ONumbers;
        }

        /// <summary>
        /// Get all POUnits from POList
        /// </summary>
        /// <param name="POlist">POList</param>
        /// <param name="ONumbers">collected ONumbers</param>
        /// <param name="po_param">sql-Param-Value field</param>
        private ArrayList GetAllPOs(InvoiceCENTER.Data.IcPOlist POlist, ArrayList ONumbers, string[,] po_param)
        {
            // The incoming ONumbers is not read; it is replaced either by numbers checked against
            // PositionsTable or by the numbers that pass the OrderNumber syntax check. The
            // database path is taken only when the parameter asks for it and the WorkWithoutDB
            // slot, which must hold a bool, is false.
            if ((invoiceParameter.CheckOrderNumberAgainstDownload) && (!((bool)InvoiceCENTER.Data.IcWorkbench.GetSlot("WorkWithoutDB").Contents)))
            {
                ONumbers = new ArrayList(POlist.lookUpPOnumbers(DBconnection, PositionsTable, po_param));
            }
            else
            {
                ONumbers = POlist.lookUpSyntax("OrderNumber");
            }
            return ONumbers; 
        }

        /// <summary>
        /// Saves calculated VatData
        /// </summary>
        /// <param name="ARTdoc">intermediate result from artlearn.dll</param>
        /// <param name="Export">target document for KOFAX transport</param>
        /// <param name="IcVatGroups">counted VatData from PEPPOL or Facture electronique</param>
        private void saveVatData(Field ARTdoc, Field Export, InvoiceCENTER.Data.IcTable IcVatGroups)
        {
            // Signing uses the pool that owns the export document.
            DataPool pool = Export.OwnerDataPool;

            // For these cultures no VAT groups are written at all.
            if (!(new[] { "ja-JP", "th-TH", "ko-KR", "zh-CHT", "zh-CN", "ru-RU", "vi-VN" }.Contains(invoiceParameter.Country.BaseCulture)))
            {
                if (IcVatGroups != null)
                {
                    // The groups fill numbered fields from 1, so row 0 goes to InvoiceVatRate1 and
                    // InvoiceVatAmount1. Amounts are signed and rates are not.
                    for (int cur = 0; cur < IcVatGroups.Rows.Length; cur++)
                    {
                        IcVatGroups[cur, "VatRate"].saveData(Export, "InvoiceVatRate" + (cur + 1));
                        signField(pool, IcVatGroups[cur, "VatAmount"]);
                        IcVatGroups[cur, "VatAmount"].saveData(Export, "InvoiceVatAmount" + (cur + 1));
                    }
                }
            }
        }

        private InvoiceCENTER.Data.IcTable correctInvoiceItems(Table Items, bool hasPrelistPO)
        {
            if (Items == null)
            {
                return null;
            }

            InvoiceCENTER.Data.IcTable IcItems = new InvoiceCENTER.Data.IcTable(Items);

            for (int i = 0; i < IcItems.Rows.Length; i++)
            {
                var Quantity = new IcDec(IcItems[i, "ItemQuantity"]);
                var UnitPrice = new IcDec(IcItems[i, "ItemUnitPrice"]);
                var Amount = new IcDec(IcItems[i, "ItemAmount"]);

                // Rows are changed only when quantity, unit price and amount are all valid
                // numbers.
                if (IcDec.allOk(Quantity, UnitPrice, Amount))
                {
                    // If the quantity appears to be scaled by 1000, it is divided back. For
                    // quantity 5000, price 2 and amount 10, 5000 × 2 / 1000 = 10 matches, so the
                    // quantity becomes 5. Equality must be exact, so an amount of 10.01 leaves the
                    // row unchanged.
                    if ((decimal)Quantity * (decimal)UnitPrice / 1000 == (decimal)Amount)
                    {
                        decimal ddQuantity = (decimal)Quantity / 1000;
                        // The new text comes from decimal.ToString, so it follows the current
                        // culture's number format.
                        Quantity.String = ddQuantity.ToString();
                        // Only the quantity cell is written back to the row; price and amount are
                        // left as they were.
                        Quantity.saveData(IcItems.Rows[i]);
                    }
                }
            }
            return IcItems;
        }

        /// <summary>
        /// generate single string from multiple data, eg. PONumber fields to string for document customers
        /// </summary>
        /// <param name="Numbers">Arraylist with IDataNodes (Fielddata from PO#s)</param>
        /// <param name="NumList">Field, where data is saved to string for easy processing</param>
        private static void genNumList(System.Collections.ArrayList Numbers, Field NumList)
        {
            String numList = "";
            // The hashtable holds the values already placed in the string, so each number appears
            // there at most once.
            Hashtable h = new Hashtable();
            foreach (Field n in Numbers)
            {
                if (!h.ContainsKey(n.Value))
                {
                    // The list text stays under 255 characters, counting the comma after each
                    // entry. With 250 characters already used, a 5-character number needs 256 and
                    // is left out of the string. It is also not recorded in the hashtable, so a
                    // repeat of it is checked again.
                    if (numList.Length + n.Value.Length + 1 < 255)
                    {
                        h[n.Value] = null;
                        numList = numList + n.Value + ",";
                    }
                    // Every number not yet in the string becomes an alternative, including one
                    // that was too long to fit.
                    NumList.Alternatives.Add((IDataNode)((Field)n.Clone()));
                }
            }
            // The stored value keeps its trailing comma, for example "4500,4501,". With no numbers
            // it is empty.
            NumList.Value = numList;
        }

        /// <summary>
        /// removes all double but valid PO-Numbers in Field
        /// </summary>
        /// <param name="VOTdoc">to store valid PO#</param>
        /// <param name="ONumbers_result">found valid PO#s</param>
        private void RemoveDoublePOs(Field VOTdoc, ref ArrayList ONumbers_result)
        {
            // Filled numbers are keyed by value, so equal numbers collapse into one key.
            Hashtable PONhash = new Hashtable();    //PONumberhash, for array purge
            Field firstPOField = null;

            foreach (Field n in ONumbers_result)
            {
                if (n.State == DataState.filled)
                {
                    PONhash[n.Value] = n;
                    if (firstPOField == null)
                    {
                        // The first filled number, in list order, is cloned to become the header
                        // order number.
                        firstPOField = (Field)n.Clone();
                    }
                }
            }
            if (PONhash.Count >= 1)
            {
                // The clone replaces the header field, while the list itself keeps the original
                // field objects.
                firstPOField.Rename("InvoiceOrderNumber");
                VOTdoc.Fields["InvoiceOrderNumber"] = firstPOField;
            }
            else    // XMLto412 Document, f. ex. where INvoiceOrdernumber is donethrough coding properly
            {
                // With no provided numbers, the header field is cleared and reset to untested
                // rather than removed.
                VOTdoc.Fields["InvoiceOrderNumber"].Value = "";
                VOTdoc.Fields["InvoiceOrderNumber"].State = DataState.untested;
            }

            ArrayList newPOs = new ArrayList();

            foreach (Field n in ONumbers_result)
            {
                // Numbers that are not filled are dropped from the result, so the list shrinks
                // to unique, provided entries in their original order.
                if ((n.State == DataState.filled) && PONhash.Contains(n.Value))
                {
                    newPOs.Add(n);
                    // Removing the key after the first hit means later duplicates fail the
                    // Contains test. For [A, B (untested), A] the result is [A].
                    PONhash.Remove(n.Value);
                }
            }
            ONumbers_result = newPOs;
        }

        /// <summary>
        /// Determine Recipient and Company Code
        /// </summary>
        /// <param name="CompanyCode">company code naturally</param>
        /// <param name="System">BWP System</param>
        /// <param name="root">root doc result of DSdoc from artlearn.dll</param>
        /// <param name="DSdoc">document with header information</param>
        /// <param name="PREdoc">PRE</param>
        /// <returns>InvoiceRecipient as IcRecipient (company code, recipient, recipient vat id)</returns>
        private IcRecipient determineCompanyCode(ref string CompanyCode, ref string System, Field root, Field DSdoc, Field PREdoc)
        {
            // A recipient that is not filled is blanked before IcRecipient is built, so stale
            // recognized text is not used.
            if (DSdoc.Fields["InvoiceRecipient"].State != DataState.filled)
            {
                ((Field)DSdoc.Fields["InvoiceRecipient"]).Value = "";
            }
            // The recipient object is built from DSdoc's recipient field, and it is returned
            // whichever way the company code is found.
            IcRecipient InvoiceRecipient = new IcRecipient((Field)DSdoc.Fields["InvoiceRecipient"]);
            // Company code and system from the PRE document win, but only when both fields are
            // present.
            if ((PREdoc.Fields["CompanyCode"] != null) && (PREdoc.Fields["System"] != null))
            {
                CompanyCode = PREdoc.Fields["CompanyCode"].Value;
                System = PREdoc.Fields["System"].Value;
            }
            else
            {
                // Without PRE values, the configured detection type decides, and the values passed
                // in through ref stay unless a branch overwrites them.
                switch (CompanyCodeDetection)
                {
                    case CompanyCodeDetectionType.manually:
                        // Manual detection always takes the configured default company code and
                        // default system.
                        CompanyCode = invoiceParameter.DefaultCompanyCode;
                        trace.WriteFiner("invoiceParameter.DefaultCompanyCode " + CompanyCode);
                        System = invoiceParameter.DefaultSAPSystem;
                        break;

                    case CompanyCodeDetectionType.archiveDocumentType:
                        Annotation VarArchiveDocumentTypeAt = root.Annotations["AR_OBJECT"];
                        // A missing or empty AR_OBJECT annotation only writes a warning, leaving
                        // both values as passed in.
                        if ((null == VarArchiveDocumentTypeAt) || string.IsNullOrEmpty(VarArchiveDocumentTypeAt.Value))
                        {
                            trace.WriteWarning("Missing annotation AR_OBJECT for CompanyCodeDetectionType == archiveDocumentType");
                        }
                        else
                        {
                            CompanyCode = (string)ArchiveDocumentType_to_CompanyCode[VarArchiveDocumentTypeAt.Value];
                            System = (string)ArchiveDocumentType_to_SapSystem[VarArchiveDocumentTypeAt.Value];
                        }
                        break;

                    case CompanyCodeDetectionType.systemDetermined: // Company Code is determined from Order.
                        // The order lookup runs only when UsePO4CC is set and DB_SingleSystem is
                        // not empty.
                        if ((bool)invoiceParameter.UsePO4CC && (DB_SingleSystem != ""))
                        {
                            InvoiceCENTER.Data.IcPOlist POlist;
                            // A PreListPO field supplies the orders, with its alternatives, from
                            // the pre-list. Otherwise the order list is built from the pool.
                            if (null != PREdoc.Fields["PreListPO"])
                            {
                                POlist = new InvoiceCENTER.Data.IcPrePOlist(DSdoc.OwnerDataPool);
                                POlist.AddFieldWithAlt((Field)PREdoc.Fields["PreListPO"]);
                            }
                            else
                            {
                                POlist = new InvoiceCENTER.Data.IcPOlist(DSdoc.OwnerDataPool);
                            }

                            int count;
                            // The second requested column joins company code and system with '@',
                            // so each order hit carries a value like "1000@PRD".
                            var PONumbers = POlist.lookUpPOnumbersAnnot(DBconnection, PositionsTable, new[,] { { "ORDERID", "" }, { "COMPANYCODE + '@' + SYSTEM", "" } });
                            string results = InvoiceCENTER.Data.IcCompanyCode.determineCompanyCodeFromOrderNumbers(PONumbers, out count);
                            // The combined result must have text on both sides of an '@'. For
                            // "1000@PRD", CompanyCode becomes 1000 and System becomes PRD. For
                            // "a@b@c" only a and b are used.
                            if (count > 0 && global::System.Text.RegularExpressions.Regex.IsMatch(results, @".+[@].+"))
                            {
                                CompanyCode = results.Split('@')[0];
                                System = results.Split('@')[1];
                            }

                            // A company code not listed in DB_CCs is blanked, even one passed in
                            // by the caller; the system is kept.
                            if (!DB_CCs.Contains(CompanyCode))
                                CompanyCode = "";
                        }

                        // Row 0 of the recipient table is consulted only when both values are
                        // still empty. A row with just one of them filled only writes an error to
                        // the trace.
                        if ((CompanyCode == "") && (System == ""))
                        {
                            IcTable RecipientTable = new IcTable(DSdoc, "InvoiceRecipient");
                            CompanyCode = (string)RecipientTable[0, "COMPANYCODE"];
                            System = (string)RecipientTable[0, "SYSTEM"];
                            if ((CompanyCode == "") && (System != ""))
                            {
                                trace.WriteError("Invalid RecipientsTable: " + "CompanyCode missing" + " for System " + System); //wrong assignment of columns in the DB
                            }
                            if ((CompanyCode != "") && (System == ""))
                            {
                                trace.WriteError("Invalid RecipientsTable: " + "System missing" + " for CompanyCode " + CompanyCode);  //wrong assignment of columns in the DB
                            }
                        }
                        // The configured defaults then fill whichever of company code and system
                        // is still empty, and only in this detection mode.
                        if ((CompanyCode == "") && (invoiceParameter.DefaultCompanyCode != ""))
                        {
                            CompanyCode = invoiceParameter.DefaultCompanyCode;
                        }
                        if ((System == "") && (invoiceParameter.DefaultSAPSystem != ""))
                        {
                            System = invoiceParameter.DefaultSAPSystem;
                        }
                        break;
                }
            }
            return InvoiceRecipient;
        }
    }
}

/*
 * Post-processes each page of an invoice extraction run and decides where one invoice ends and an
 * attached document begins. AfterCreateAttributes adds the first-page document type to the
 * attribute XML. AfterCreatePageDocument cleans up the page document: it dedupes typed fields,
 * renames totals, builds address tables and attaches raw quantity values. When attachment
 * separation is on, it also sets a page countdown that StopReading consumes. CutAtt1 and its
 * static helpers compare the current page's line-item layout with running statistics from earlier
 * pages. The static counters and tables are reset on page 1, and transform resets
 * DocumentTypeFirstPage, so one run starts from known state.
 */
using Table = DrabeTix.Data.Xml.Table;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Text.RegularExpressions;
using System.Xml;


using DrabeTix.Data.Xml;
using DrabeTix.Data.Xml.Schema;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Modules.Transformers;
using DrabeTix.Runtime;
using DrabeTix.Runtime.Processor;
using DrabeTix.Runtime.Sitemap;
using InvoiceCENTER.Data;
using DalmeVia.Common;



namespace InvoiceCENTER.Modules.Transformers
{
    [ComponentSettings( "DrabeTix.Modules.Transformers.ExtractionTransformerSettings", "DrabeTix.Modules.Base.dll" )]
    [ComponentDesigner( "DrabeTix.Modules.Transformers.Design.ExtractionTransformerDesigner", "DrabeTix.Modules.Base.dll" )]
    public partial class IcExtraction : ExtractionTransformer, IConfigurable2<ExtractionTransformerSettings>
    {
        /// <summary>
        /// Static, so the static statistics helpers below can write to the same tracer as the
        /// instance methods.
        /// </summary>
        private static readonly ITrace trace = TraceManager.GetTracer( typeof( IcExtraction ) );
        
        private Hashtable ArchiveDocumentType_to_CompanyCode = new Hashtable();
        private Hashtable ArchiveDocumentType_to_SapSystem = new Hashtable();

        private bool isInit;
        /// <summary>
        /// Compared in AfterCreateAttributes: only in archiveDocumentType mode is a missing
        /// ARC_DOC_ID reported, and then only as a warning.
        /// </summary>
        private CompanyCodeDetectionType CompanyCodeDetection;
        /// <summary>
        /// Static, so it is shared by every instance. Reset to 1 when AfterCreatePageDocument sees
        /// PageIndex 1 and incremented on every other call. It numbers the page dumps and drives
        /// the cut decisions.
        /// </summary>
        private static int PageCounter = 1;

        /// <summary>
        /// Running per-field sums over all earlier pages of a run: the right-edge x coordinate of
        /// Ok item cells, its square, and the number of cells that went into each sum.
        /// </summary>
        private static Hashtable hSum_xi_t;
        private static Hashtable hSum_xi2_t;
        private static Hashtable hn_t;
        /// <summary>
        /// Running fill sums: 100 for each Ok cell of a confirmed simple row, their squares, and
        /// hnTot_t, the number of such rows. CutAtt1 resets them all together.
        /// </summary>
        private static Hashtable hSum_xi_e_t;
        private static Hashtable hSum_xi2_e_t;
        private static int hnTot_t;

        /// <summary>
        /// Records how GenAdrRow split the delivery line; it decides which XML child becomes Street
        /// or HouseNumber.
        /// </summary>
        private enum AddressCase { Unknown, POBOX, SplittedByAddressField, SplittedByRegex, NotSplitted }

        /// <summary>
        /// Countdown read by StopReading. 0 stops reading at the next call. N above 0 lets N more
        /// calls pass. -1, set on page 1, only decrements further and never reaches 0.
        /// </summary>
        private int maxPagesAfterEndCond = -1;

        private string Country;
        /// <summary>
        /// Its AutomaticAttachmentSeparation flag and Country.BaseCulture gate all the cutting
        /// logic in AfterCreatePageDocument.
        /// </summary>
        private InvoiceDocumentTypeStrategy invoiceParameter;

        private string configuration; 
        private XmlDocument config;

        /// <summary>
        /// Starts as "FirstPage", is reset by transform and is overwritten with the classified type
        /// of page 1. AfterCreateAttributes writes the current value into the attribute XML.
        /// </summary>
        private string DocumentTypeFirstPage = "FirstPage";

        /// <summary>
        /// Latches true once any total has been seen since page 1, so a layout-based cut only takes
        /// effect after an invoice total has appeared.
        /// </summary>
        private bool someTotAmountFound;
        /// <summary>
        /// Used to normalise a total read back from the page document when the extraction result
        /// has no invoicetotals node.
        /// </summary>
        private BobFieldRuleTransform bft;

        /// <summary>
        /// Holds the counter of the last page that passed through AfterCreatePageDocument.
        /// </summary>
        private int ActPageIndex;

        public IcExtraction()
        {
            EventLog evl = new EventLog( "Application" );
            evl.Source = "IcExtraction";
        }            
        
        /// <summary>
        /// Parses the attribute XML, calls lazyInit for the data pool and sitemap, and appends a
        /// DocumentTypeFirstPage element and an empty InvoiceType element under the /CIA root. The
        /// extended XML is returned as a string. Any exception is logged and null is returned
        /// instead of being rethrown; that includes attributes without a /CIA root, which makes
        /// nodCIA null.
        /// </summary>
        public override string AfterCreateAttributes(string attributes, Document prevDocument, int pageCount, int page, string documentType, ImageSource image)
        {
            trace.WriteFine("@mes@ in IcExtraction AfterCreateAttributes");

            EventLog evl = new EventLog("Application");
            evl.Source = "IcExtraction";


            // The configuration path is built relative to the sitemap base path.
            string configurationFile = Path.Combine(this.processor.Sitemap.BasePath, @"Invoice\extraction\configuration.xml");

            if (string.IsNullOrEmpty( configurationFile ))
            {
                trace.WriteFine("No context info for configuration.xml");
            }
            else
            {
                trace.WriteFine("Path configuration.xml: " + configurationFile );
            }

            try
            {
                ISitemap sitemap = this.processor.Sitemap;

                IParameters parameters = this.processor.Sitemap.getComponentDescriptor( "IcExtraction" ).Parameters;
                
                Document doc = image.OwnerDataPool.RootNode;

                // Runs before the attribute XML is parsed, so a failure here also ends in the
                // catch block with a null result.
                this.lazyInit(image.OwnerDataPool, sitemap);
                
                XmlDocument xml = new XmlDocument();
                xml.LoadXml(attributes);

                DrabeTix.Data.Xml.Annotation Field_IC4S_Dokumentart = new Annotation(doc.OwnerDataPool, "IC4S_Dokumentart", "" );
                
                Annotation docId = doc.Annotations["ARC_DOC_ID"];
                // A missing or empty ARC_DOC_ID only produces a warning; the attributes are still
                // extended and returned.
                if ( CompanyCodeDetection == CompanyCodeDetectionType.archiveDocumentType )
                {
                    if ( docId == null || string.IsNullOrEmpty(docId.Value ) )
                    {
                        trace.WriteWarning( "Missing annotation ARC_DOC_ID for CompanyCodeDetectionType == archiveDocumentType" );
                        Annotation missingArchiveDocumentType = new Annotation( doc.OwnerDataPool, "IC4S_Dokumentart", "" );                        
                    }
                }

                XmlNode nodCIA = xml.SelectSingleNode( "/CIA" );

                // Carries the classified type of the last page 1 seen, or "FirstPage" if transform
                // reset it since then.
                XmlElement tmpelement = xml.CreateElement( "DocumentTypeFirstPage" );
                tmpelement.InnerText = this.DocumentTypeFirstPage;
                nodCIA.AppendChild( tmpelement );

                XmlElement InvoiceType = xml.CreateElement( "InvoiceType" );
                nodCIA.AppendChild( InvoiceType );

                // Serialises the whole modified document, root included, as the new attribute
                // string.
                attributes = xml.InnerXml;
                trace.WriteFine( "Waf " + attributes );
                trace.WriteFine("@mes@ out IcExtraction AfterCreateAttributes");
                return attributes;
            }
            catch (Exception ex)
            {
                // Writes the stack trace as an Information entry, and the full exception goes to
                // the tracer.
                evl.WriteEntry( "IcExtraction_Exception " + ex.StackTrace, EventLogEntryType.Information );
                trace.WriteFine( "IC_Extraction_Exception" + ex );
                return null;
           }
        }


        /// <summary>
        /// Runs once per page. It repairs the OCR XML, then, for documents named "Invoice",
        /// reshapes fields, adds totals, tax law, order numbers and address tables, and attaches
        /// raw quantity values. With separation on, it updates maxPagesAfterEndCond for
        /// StopReading. PageCounter follows the sequence of calls rather than the PageIndex value:
        /// only PageIndex 1 resets it, the countdown and the total flag.
        /// </summary>
        public override Document AfterCreatePageDocument(string ocrResult, ImageSource image, string fulltext, DataPool pool, Document inDocument, int PageIndex)
        {
            if (PageIndex == 1)
            {
                PageCounter = 1;
                maxPagesAfterEndCond = -1;
                someTotAmountFound = false;
            }
            else
            {
                PageCounter++;
            }

             
            trace.WriteFine("@mes@ in IcExtraction AfterCreatePageDocument");       
        
            EventLog evl = new EventLog( "Application" );
            evl.Source = "IcExtraction";

            ISitemap sitemap = this.processor.Sitemap;

            // The schema is loaded again on every page; it is used below to complete the
            // InvoiceItems table.
            DataSchema schema = new DataSchema(Path.Combine(this.processor.Sitemap.BasePath, this.processor.Sitemap.Schema));
            XmlDocument extractionDoc = new XmlDocument();
            string cacheDir = processor.Cache.CacheDirectory;

            // Must come before LoadXml: the repaired text is also written next to the image, where
            // getQuantityDict can read it later.
            ocrResult = repairOcrResult( ocrResult, image.Url );
            extractionDoc.LoadXml( ocrResult );

            Document doc = inDocument;

            Field consignorField = (Field)doc.Fields["InvoiceConsignorName"];
            Field consigneField = (Field)doc.Fields["InvoiceConsigneeName"];
            Field categoryField = (Field)doc.Fields["InvoiceCategory"];
            // When the category is "VAT invoice goods" but both consignor and consignee names are
            // empty, it is switched to services and marked Manual. If any of the three fields is
            // missing, nothing changes.
            if ( categoryField != null && consignorField != null && consigneField != null &&
                String.Compare(categoryField.Value, "VAT invoice goods") == 0 &&
                String.Compare(consignorField.Value, String.Empty) == 0 && 
                String.Compare(consigneField.Value, String.Empty) == 0 )
            {
                categoryField.Value = "VAT invoice services";
                categoryField.State = DataState.Manual;
            }


            // Every step up to the final page dump applies only to invoice documents; other
            // documents are returned unchanged except for that dump.
            if ( doc.Name == "Invoice" )
            {
                // Needs at least one source on the document; it is assigned before any IcFld is
                // created in this method.
                IcFld.setSource = doc.Sources[ 0 ];

                // remove fields that occur more than once
                foreach ( Field typedField in doc.SelectNodes( "*[@baseType]" ) )
                {
                    // A typed field whose name matches more than one node causes the instance
                    // returned by the name lookup to be removed.
                    if ( doc.SelectNodes( typedField.Name ).Count > 1 )
                    {
                        Field duplicateField = (Field)doc.Fields[ typedField.Name ];
                        if ( duplicateField != null )
                        {
                            doc.Fields.Remove( duplicateField );
                        }
                    }
                }

                // The savePageDocs setting must exist in config; otherwise SelectSingleNode
                // returns null and .Value throws. The dump is written to cacheDir as pageN.xml.
                if ( config.SelectSingleNode( "//setting[@name='savePageDocs']/text()" ).Value == "true" )
                 {
                     pool.Save(cacheDir + @"\page" + PageCounter.ToString() + ".xml");
                 }
                if (PageCounter == 1)
                {
                    // Only the first page sets the first-page type, and its extraction result must
                    // contain classify/foundtype.
                    DocumentTypeFirstPage = extractionDoc.SelectSingleNode( "/drabetix/result/classify/foundtype" ).InnerText;
                }


                //mark field
                Field fldMark = new Field(pool, "IcMark", "DS");
                doc.Fields.Add(fldMark);
                
                

                // Raw amounts from the index node are saved as InvoiceTotals. Each fieldType child
                // of the resulting totals is then saved again as "Invoice" plus its name.
                new IcRawAmount(extractionDoc.SelectSingleNode("//index"), pool, PageCounter).saveData(doc, "InvoiceTotals");
                foreach (IcFld f1 in IcFld.Create (new IcRawAmount(doc, "InvoiceTotals").Totals,  "*/*[@baseType='fieldType']"))
                {
                    f1.saveData(doc, "Invoice"+f1.Name);
                }

                Table InvoiceItems = (Table)doc.Fields["InvoiceItems"];
                 
                IcTable.condTrace( false, InvoiceItems, trace, "" );

                // Completes the item table against InvoiceItemsType before CutAtt1 and
                // addQuantityRawValues read its rows.
                schema.CompleteData((DataNode)doc.Fields["InvoiceItems"], "InvoiceItemsType", DataState.Original);


                // CutAtt1 also folds this page into the running statistics, so with separation off
                // no statistics are collected at all.
                bool cutNow = invoiceParameter.AutomaticAttachmentSeparation ? CutAtt1( image, pool, PageCounter, InvoiceItems ) : false;

                // Passes the full extraction result, so quantities are looked up in this page's
                // XML rather than in the sidecar files.
                addQuantityRawValues( doc.Fields[ "InvoiceItems" ], extractionDoc, "InvoiceItems" );

                // Moves totals fields from the InvoiceTotals prefix to their final Invoice names;
                // names that are not present are skipped.
                ListDictionary newFieldNames = new ListDictionary();
                newFieldNames[ "InvoiceTotalsTotalAmount" ] = "InvoiceTotalAmount";
                newFieldNames[ "InvoiceTotalsNetAmount"] = "InvoiceNetAmount";
                newFieldNames[ "InvoiceTotalsVatAmount"] = "InvoiceVatAmount";
                newFieldNames[ "InvoiceTotalsCurrency"] = "InvoiceCurrency";
                newFieldNames[ "InvoiceTotalsVatRate"] = "InvoiceVatRate";

                foreach( string oldname in newFieldNames.Keys )
                {
                   Field fld =(Field) doc.Fields[ oldname ];
                    if ( fld != null )
                    {
                        fld.Rename( (string)newFieldNames[ oldname ] );                        
                    }
                }

                // VatRate and Currency from the extraction totals are saved after the renames,
                // under the final field names.
                XmlNode existNode = extractionDoc.SelectSingleNode( "//invoicetotals/total/fieldresult[name='VatRate']" );
                if ( existNode != null )
                {
                    new IcFld( existNode, pool ).saveData( doc, "InvoiceVatRate" );
                }
                existNode = extractionDoc.SelectSingleNode( "//invoicetotals/total/fieldresult[name='Currency']" );
                if ( existNode != null )
                {
                    new IcFld( existNode, pool ).saveData( doc, "InvoiceCurrency" );
                    new IcRawStringList( config, doc.Fields[ "InvoiceCurrency"].Zone  );
                }

                // Runs only if a node named exactly InvoiceOrderNumbers exists. Then every node
                // whose name starts with it, for example InvoiceOrderNumbers2, is renamed to the
                // base name and stored as one table column.
                if ( extractionDoc.SelectSingleNode( "//*[name='InvoiceOrderNumbers']" ) != null )
                {
                    IcFld[] OderNumberLines = IcFld.Create( extractionDoc, pool, "//*[starts-with(name,'InvoiceOrderNumbers')]" );
                    foreach ( IcFld f in OderNumberLines )
                    {
                        ((Field) f).Rename( "InvoiceOrderNumbers" );
                    }

                    IcFld.saveAsTableCol( doc, OderNumberLines, "InvoiceOrderNumbers" );
                }


                new IcTaxLaw( extractionDoc, pool ).saveData( doc, "InvoiceTaxLaw" );


                // Needs a RemitTo field with at least one source whenever a RemitTo usaddress
                // exists. Each generated address field gets a clone of that first source, and the
                // row is stored as table "Remit".
                Field finsAdrNode = (Field)doc.Fields[ "RemitTo" ];
                XmlNode extrNode = extractionDoc.SelectSingleNode( "//keyvalue[name='RemitTo']//usaddress" );
                if ( extrNode != null )
                {
                    TableRow rowAdrData = GenAdrRow( pool, extrNode, this.Country );
                    Table TabelAdrData = new Table( pool, "Remit" );

                    foreach ( Field f1 in rowAdrData.Fields )
                    {
                        f1.Sources.Add( (Source)finsAdrNode.Sources[ 0 ].Clone() );
                    }

                    TabelAdrData.Rows.Add( rowAdrData );
                    doc.Fields.Add( TabelAdrData );
                }

                // Same steps for ShipTo, producing table "Ship"; here too the ShipTo field must
                // exist with a source.
                finsAdrNode = (Field)doc.Fields[ "ShipTo" ];
                extrNode = extractionDoc.SelectSingleNode( "//keyvalue[name='ShipTo']//usaddress" );
                if ( extrNode != null )
                {
                    TableRow rowAdrData = GenAdrRow( pool, extrNode, this.Country );
                    Table TabelAdrData = new Table( pool, "Ship" );

                    foreach ( Field f1 in rowAdrData.Fields )
                    {
                        f1.Sources.Add( (Source)finsAdrNode.Sources[ 0 ].Clone() );
                    }

                    TabelAdrData.Rows.Add( rowAdrData );
                    doc.Fields.Add( TabelAdrData );
                }

                // Separation is never applied for the ru-RU base culture.
                if (invoiceParameter.AutomaticAttachmentSeparation && invoiceParameter.Country.BaseCulture != "ru-RU" )
                {
                    XmlNode extractionInvoiceTotalsNode = extractionDoc.SelectSingleNode("//invoicetotals");
                    // Looks for an InvoiceTotalAmount field with an ART child in the page
                    // document, as a second way to detect a total.
                    XmlNode docInvoiceTotalsNode = doc.InnerXmlNode.SelectSingleNode( "//InvoiceTotalAmount[ART]" );
                    // A table row in totalRow state with an ItemAmount cell means the item table
                    // itself ends in a total line.
                    XmlNode pos_TotalRow = extractionDoc.SelectSingleNode("//row[state='totalRow']/cell[name='ItemAmount']");

                    if ( extractionInvoiceTotalsNode != null || docInvoiceTotalsNode != null )
                    {
                        if ( pos_TotalRow != null )
                        {
                            IcFld secondTotals = new IcFld( extractionInvoiceTotalsNode, pool );
                            IcFld invoiceTotals;
                            if ( extractionInvoiceTotalsNode != null )
                            {
                                invoiceTotals = new IcFld( extractionInvoiceTotalsNode, pool );
                            }
                            else
                            {
                                // Without extraction totals, the total is read from the document
                                // and normalised at the Reading action point before its truth
                                // value is tested.
                                invoiceTotals = new IcFld( doc, "//InvoiceTotalAmount[ART]" );
                                bft.TransformSingleField_3( invoiceTotals, NormActionPoint.Reading );
                            }
                            // if there are 2 totals several pages won't be cut
                            if ( (bool)invoiceTotals && (bool)secondTotals )
                            {
                                if ( invoiceParameter.Country.BaseCulture == "de-CH" )
                                {
                                    maxPagesAfterEndCond = 1;
                                }
                                else
                                {
                                    maxPagesAfterEndCond = 0; // immediate cut after the page
                                }
                            }
                            trace.WriteFinest( "CutAtt ---------------- two amounts Page " + PageCounter.ToString() + " maxPagesAfterEndCond " + maxPagesAfterEndCond.ToString() + " FileName " + Path.GetFileName( image.Url ) );
                        }
                    }
                    // Once set, the flag stays true until the next page 1.
                    if ( !someTotAmountFound ) // condition is set after the first found total
                    {
                        someTotAmountFound = extractionInvoiceTotalsNode != null || docInvoiceTotalsNode != null || pos_TotalRow != null;
                    }
                    // A layout change from CutAtt1 counts only after a total has been seen. The
                    // countdown becomes 3 minus the counter below page 3, else 0; on page 3, for
                    // example, reading stops at the next call. This overrides the value set by the
                    // two-totals branch above.
                    if ( cutNow && someTotAmountFound )
                    {
                        if ( PageCounter < 3 )
                        {
                            maxPagesAfterEndCond = 3 - PageCounter;
                        }
                        else
                        {
                            maxPagesAfterEndCond = 0;
                        }
                        trace.WriteFinest( "CutAtt ---------------- table struct Page " + PageCounter.ToString() + " maxPagesAfterEndCond " + maxPagesAfterEndCond.ToString() + " someTotAmountFound " + someTotAmountFound.ToString() + " cutNow " + cutNow.ToString() +  " FileName " + Path.GetFileName( image.Url ) );
                    }
                }
            }

            // This second dump runs for every document type, not only invoices.
            if ( config.SelectSingleNode( "//setting[@name='savePageDocs']/text()" ).Value == "true" )
            {
                pool.Save( cacheDir + @"\pageBeforeReturn" + PageCounter.ToString() + ".xml" );
            }

            ActPageIndex = PageCounter;

            trace.WriteFine("@mes@ out IcExtraction AfterCreatePageDocument");            
                        
            return inDocument;
        }

        /// <summary>
        /// Compares this page's item-column positions and fill rates with the running statistics of
        /// earlier pages. It measures Euclidean distances over three item fields and returns true
        /// from page 3 on when any distance exceeds W. Afterwards it adds this page to the running
        /// sums. A null or empty table returns false and leaves the sums untouched.
        /// </summary>
        private bool CutAtt1( ImageSource image, DataPool pool, int PageIndex, Table InvoiceItems )
        {
            bool cutNow = false;
            if (InvoiceItems != null )
            {
                // Threshold shared by all four distances: pixels of zone coordinate for the
                // position statistics, percentage points for the fill statistics.
                const int W = 50;
                trace.WriteFinest( "CutAtt Page " + PageIndex.ToString() + "Rows " + InvoiceItems.Rows.Count.ToString() );
                trace.WriteFinest( "CutAtt Image " + image.Url );
                // Also allocates the tables when a run starts on a later page and they were never
                // created.
                if ( PageIndex == 1 || hSum_xi_t == null )
                {
                    hSum_xi_t = new Hashtable();
                    hSum_xi2_t = new Hashtable();
                    hn_t = new Hashtable();
                    hSum_xi_e_t = new Hashtable();
                    hSum_xi2_e_t = new Hashtable();
                    hnTot_t = 0;
                }
                if ( InvoiceItems.Rows.Count > 0 )
                {
                    if ( PageIndex > 2 && InvoiceItems.Rows.Count == 0 )
                    {
                        trace.WriteFinest( "CutAtt here Page no rows" + PageIndex.ToString() );
                        return true;
                    }


                    Hashtable Sum_xi = new Hashtable();
                    Hashtable Sum_xi2 = new Hashtable();
                    Hashtable Sum_xi_e = new Hashtable();
                    Hashtable Sum_xi2_e = new Hashtable();

                    int nTotRow = 0;
                    Hashtable n;
                    // Fills the four sum tables from this page's rows, and returns per-field cell
                    // counts in n and the number of confirmed simple rows in nTotRow.
                    CalcPageStat(InvoiceItems, Sum_xi, Sum_xi2, Sum_xi_e, Sum_xi2_e, out n, out nTotRow ); // attention: Sum_xi, Sum_xi2, Sum_xi_e, Sum_xi2_e, n will be changes

                    // statistics of the current page
                    Hashtable Mean = new Hashtable();
                    Hashtable Dev = new Hashtable();
                    Hashtable Mean_e = new Hashtable();
                    Hashtable Dev_e = new Hashtable();
                    CalcActMean(Sum_xi, Sum_xi2, Sum_xi_e, Sum_xi2_e, n, nTotRow, Mean, Dev, Mean_e, Dev_e );

                    // statistics of all pages up to the current page
                    Hashtable Mean_t;
                    Hashtable Dev_t;
                    Hashtable Mean_e_t;
                    Hashtable Dev_e_t;
                    // The running statistics still exclude the current page, because it is only
                    // added after the comparison.
                    CalcAllMean(out Mean_t, out Dev_t, out Mean_e_t, out Dev_e_t );

                    // define which fields will be observed
                    string[] FiledNames = new string[] { "ItemQuantity", "ItemUnitPrice", "ItemAmount" };


                    // On page 2 the distances are computed and traced, but cutNow is decided only
                    // from page 3 on.
                    if (PageIndex > 1) // no evaluation on the first page, because we need at least 2 pages to get the change detached
                    {
                        double geoDist = 0;
                        if ( Mean_t.Count > 0 && Mean.Count > 0 )
                        {
                            int[] Mean_tA = PresetArray(Mean_t, FiledNames);
                            int[] MeanA = PresetArray(Mean, FiledNames);

                            List<int> arrayA = new List<int>(Mean_tA);
                            List<int> arrayB = new List<int>(MeanA);

                            // Example: a running mean vector of (800, 1200, 1500) against a page
                            // vector of (800, 1200, 1560) gives a distance of 60, which exceeds W
                            // = 50.
                            geoDist = Dist(arrayA, arrayB);
                        }


                        double geoDistDev = 0;
                        if ( Dev_t.Count > 0 && Dev.Count > 0 )
                        {
                            int[] Dev_tA = PresetArray(Dev_t, FiledNames);
                            int[] DevA = PresetArray(Dev, FiledNames);

                            List<int> arrayA = new List<int>(Dev_tA);
                            List<int> arrayB = new List<int>(DevA);

                            geoDistDev = Dist(arrayA, arrayB);
                        }

                        double geoDist_e = 0;
                        if ( Mean_e_t.Count > 0 && Mean_e.Count > 0 )
                        {

                            int[] Mean_e_tA = PresetArray(Mean_e_t, FiledNames);
                            int[] Mean_eA = PresetArray(Mean_e, FiledNames);

                            List<int> arrayA = new List<int>(Mean_e_tA);
                            List<int> arrayB = new List<int>(Mean_eA);

                            geoDist_e = Dist(arrayA, arrayB);
                        }

                        double geoDist_e_Dev = 0;
                        if ( Dev_e_t.Count > 0 && Dev_e.Count > 0 )
                        {
                            int[] Dev_e_tA = PresetArray(Dev_e_t, FiledNames);
                            int[] Dev_eA = PresetArray(Dev_e, FiledNames);

                            List<int> arrayA = new List<int>(Dev_e_tA);
                            List<int> arrayB = new List<int>(Dev_eA);

                            geoDist_e_Dev = Dist(arrayA, arrayB);
                        }

                        trace.WriteFinest("CutAtt Result " +
                            "geoDist " + geoDist.ToString() + " geoDistDev " + geoDistDev.ToString() +
                            " ExistDist " + geoDist_e.ToString() + " ExistDistDev " + geoDist_e_Dev.ToString()
                            );


                        if ( PageIndex > 2 )
                        {
                            // Any one of the four distances above W is enough to cut.
                            if ( geoDist > W || geoDistDev > W || geoDist_e > W || geoDist_e_Dev > W )
                            {
                                trace.WriteFinest( "CutAtt here Page structure change" + PageIndex.ToString() );
                                cutNow = true;
                            }
                            else
                            {
                                cutNow = false;
                            }
                        }
                    }
                    // ok now add last page to all invoice items
                    Add(hSum_xi_t, Sum_xi);
                    Add(hSum_xi2_t, Sum_xi2);
                    Add(hSum_xi_e_t, Sum_xi_e);
                    Add(hSum_xi2_e_t, Sum_xi2_e);

                    // do a update for hn_t
                    foreach (string n_key in n.Keys)
                    {
                        // Per-field cell counts accumulate the same way as the sums; hnTot_t
                        // counts confirmed rows across pages.
                        hn_t[n_key] = hn_t.Contains(n_key) ? (int)hn_t[n_key] + (int)n[n_key] : (int)n[n_key];
                    }
                    hnTot_t += nTotRow;
                }
            }
            return cutNow;
        }

        /// <summary>
        /// Returns the statistic values in FiledNames order; a field absent from Stat stays 0.
        /// </summary>
        private static int[] PresetArray ( Hashtable Stat, string[] FiledNames )
        {
            int[] Result = new int[ FiledNames.Length ];
            Result.Initialize();

            for ( int i = 0 ; i < FiledNames.Length ; i++ )
            {
                if ( Stat.Contains( FiledNames[ i ] ) )
                {
                    Result[ i ] = (int)Stat[ FiledNames[ i ] ];
                }
            }
            return Result;
        }

        /// <summary>
        /// Euclidean distance between two equally long vectors. Both come from PresetArray with the
        /// same field list, so the lengths always match.
        /// </summary>
        private double Dist ( List< int > a, List< int > b )
        {
            int sum = 0;
            for ( int i = 0 ; i < a.Count ; i++ )
            {
                sum = sum + ( a[ i ] - b[ i ] ) * ( a[ i ] - b[ i ] );
            }
            return Math.Sqrt( (double)sum );
        }
        

        /// <summary>
        /// Running statistics across pages. Position stats divide by each field's accumulated cell
        /// count; fill stats divide by the total number of confirmed rows.
        /// </summary>
        private static void CalcAllMean( out Hashtable hMean, out Hashtable hDev, out Hashtable hMean_e, out Hashtable hDev_e )
        {
            hMean = new Hashtable();
            hDev = new Hashtable();

            foreach (string name in hSum_xi_t.Keys)
            {
                CalcStat((int)hn_t[name], hSum_xi_t, hSum_xi2_t, hMean, hDev, name);
            }

            TraceStat( hMean, hDev, "CutAtt Mean_t     ", "CutAtt Dev_t      " );
       
    
            hMean_e = new Hashtable();
            hDev_e = new Hashtable();


            foreach (string name in hSum_xi_e_t.Keys)
            {
                CalcStat(hnTot_t, hSum_xi_e_t, hSum_xi2_e_t, hMean_e, hDev_e, name);
            }
            TraceStat( hMean_e, hDev_e, "CutAtt Mean_e_t % ", "CutAtt Dev_e_t    " );
        }

        private static void Add( double[] Sum_t, double[] Sum )
        {
            for ( int i = 0 ; i < Sum.Length ; i++ )
            {
                Sum_t[ i ] = Sum_t[ i ] + Sum[ i ];
            }
        }
        /// <summary>
        /// Adds page sums into running sums key by key; a key not yet present takes the page value.
        /// </summary>
        private static void Add( Hashtable Sum_t, Hashtable Sum )
        {
            foreach ( string key in Sum.Keys )
            {
                Sum_t[ key ] = Sum_t.Contains( key ) ? (double)Sum_t[ key ] + (double)Sum[ key ] : (double)Sum[ key ];
            }
        }

        /// <summary>
        /// Pass one covers every simple row: each Ok cell adds its right edge (X plus Width, for
        /// example 1200 + 150 = 1350), its square and one count under the field name. Pass two
        /// covers simple confirmed rows: an Ok cell adds 100 and 10000, any other cell adds 0. The
        /// mean then reads as a percentage; 3 Ok of 4 rows gives 300 / 4 = 75. Every row needs
        /// ItemType and, for pass two, ItemState fields.
        /// </summary>
        private void CalcPageStat(Table InvoiceItems, Hashtable Sum_xi, Hashtable Sum_xi2, Hashtable Sum_xi_e, Hashtable Sum_xi2_e, out Hashtable pn, out int pnTotRow )
        {
            // statistics to find a statistical significant problem in the extraction result
            Hashtable n = new Hashtable();


            foreach ( TableRow firstRow in InvoiceItems.Rows )
            {
                if ( ( (Field)firstRow.Fields[ "ItemType" ] ).Value == "simple" )
                {
                    for ( int i = 0 ; i < firstRow.Fields.Count  ; i++ )
                    {
                        if ( firstRow.Fields[ i ].State == DataState.Ok )
                        {
                            int posXRight = firstRow.Fields[ i ].Zone.X + firstRow.Fields[ i ].Zone.Width;
                            string key = firstRow.Fields[ i ].Name;

                            Sum_xi[ key ] = Sum_xi.Contains( key ) ? (double)Sum_xi[ key ] + posXRight : posXRight;
                            Sum_xi2[ key ] = Sum_xi2.Contains( key ) ? (double)Sum_xi2[ key ] + posXRight * posXRight : posXRight * posXRight;

                            n[key] = n.Contains( key ) ? (int)n[ key ] + 1 : 1;
                        }
                    }

                }
            }


            // check row consitency
            int nTotRow = 0;
            foreach (TableRow firstRow in InvoiceItems.Rows)
            {
                if (((Field)firstRow.Fields["ItemType"]).Value == "simple" && ((Field)firstRow.Fields["ItemState"]).Value == "confirmed")
                {
                    nTotRow++;

                    for (int i = 0; i < firstRow.Fields.Count; i++)
                    {
                        string key = firstRow.Fields[i].Name;
                        if (firstRow.Fields[i].State == DataState.Ok)
                        {
                            Sum_xi_e[key] = Sum_xi_e.Contains(key) ? (double)Sum_xi_e[key] + 100 : 100;
                            Sum_xi2_e[key] = Sum_xi2_e.Contains(key) ? (double)Sum_xi2_e[key] + 10000 : 10000;

                        }
                        else
                        {
                            // A non-Ok cell still creates its key with 0, so a field that is never
                            // Ok appears with a fill mean of 0 instead of being missing.
                            Sum_xi_e[key] = Sum_xi_e.Contains(key) ? (double)Sum_xi_e[key] : 0;
                            Sum_xi2_e[key] = Sum_xi2_e.Contains(key) ? (double)Sum_xi2_e[key] : 0;
                        }
                    }
                }
            }


            // ----
            // calc MEAN values
            // ----
            Hashtable Mean = new Hashtable();
            Hashtable Dev = new Hashtable();
            Hashtable Mean_e = new Hashtable();
            Hashtable Dev_e = new Hashtable();

            // Called here for its trace output; the mean and deviation tables are local, and
            // CutAtt1 computes its own from the returned sums.
            CalcActMean(Sum_xi, Sum_xi2, Sum_xi_e, Sum_xi2_e, n, nTotRow, Mean, Dev, Mean_e, Dev_e);
            pn = n;
            pnTotRow = nTotRow;

        }

        /// <summary>
        /// Position statistics use each field's own cell count n; fill statistics divide every
        /// field by the same confirmed-row count.
        /// </summary>
        private static void CalcActMean(Hashtable Sum_xi, Hashtable Sum_xi2, Hashtable Sum_xi_e, Hashtable Sum_xi2_e, Hashtable n, int nTotRow, Hashtable Mean, Hashtable Dev, Hashtable Mean_e, Hashtable Dev_e)
        {
            foreach (string name in Sum_xi.Keys)
            {
                CalcStat((int)n[name], Sum_xi, Sum_xi2, Mean, Dev, name);
            }

            TraceStat(Mean, Dev, "CutAtt Mean       ", "CutAtt Dev        ");

            foreach (string name in Sum_xi_e.Keys)
            {
                CalcStat(nTotRow, Sum_xi_e, Sum_xi2_e, Mean_e, Dev_e, name);
            }

            TraceStat(Mean_e, Dev_e, "CutAtt Mean_e %   ", "CutAtt Dev_e      ");
        }

        /// <summary>
        /// Writes one trace line of tab-separated key and value pairs for the means and one for the
        /// deviations.
        /// </summary>
        private static void TraceStat( Hashtable Mean, Hashtable Dev, string MeanText, string DevText )
        {
            string s = "";
            foreach ( string key in Mean.Keys )
            {
                s = s + key + " \t" + Mean[ key ].ToString() + ", \t";
            }
            string s1 = "";
            foreach ( string key in Dev.Keys )
            {
                s1 = s1 + key + " \t" + Dev[ key ].ToString() + ", \t";
            }
            trace.WriteFinest( MeanText + s );
            trace.WriteFinest( DevText + s1 );
        }
        
        /// <summary>
        /// Mean is the sum over n truncated to int. The deviation is the square root of the sample
        /// variance (divisor n minus 1), truncated. Example: 100, 110 and 120 give sum 330 and
        /// squares 36500, so the mean is 110, the variance is (36500 - 330² / 3) / 2 = 100 and the
        /// deviation is 10. A single value gives a deviation of -1, and n of 0 gives -1 for both. A
        /// variance of 0 or below is kept without the square root.
        /// </summary>
        private static void CalcStat( int n, Hashtable Sum_xi, Hashtable Sum_xi2, Hashtable Mean, Hashtable Dev, string name)
        {
            if ( n > 0 )
            {
                Mean[ name ] = (int)( (double)Sum_xi[ name ] / n );
                double variance = -1;
                if ( n > 1 )
                {
                    variance = 1d / ( n - 1 ) * ( (double)Sum_xi2[ name ] - 1d / n * ( (double)Sum_xi[ name ] * (double)Sum_xi[ name ] ) );
                    if ( variance > 0 )
                    {
                        variance = Math.Sqrt( variance );
                    }
                }
                Dev[ name ] = (int)variance;
            }
            else
            {
                Mean[ name ] = -1;
                Dev[ name ] = -1;
            }
        }

        /// <summary>
        /// Consumes the countdown set in AfterCreatePageDocument: at 0 it stops; otherwise it
        /// decrements and continues, so a value of 1 lets exactly one more call continue.
        /// </summary>
        public override bool StopReading(Document pageDocument)
        {
            if ( maxPagesAfterEndCond == 0 )
            {
                return true;
            }
            else
            {
                maxPagesAfterEndCond--;
                return false;
            }
        }

        /// <summary>
        /// Turns each choices value of 1 into 0. The result is written to a file beside the image,
        /// named after it with an .xml extension and overwriting any earlier file, and the same
        /// text is returned for parsing.
        /// </summary>
        private string repairOcrResult(string ocrResult, string imageFileName)
        {
            string annoFileName = Path.ChangeExtension(imageFileName, "xml");
            string ocrText = ocrResult.Replace("<choices>1</choices>", "<choices>0</choices>");
            File.WriteAllText( annoFileName, ocrText );
            return ocrText;
        }



        /// <summary>
        /// Maps each ItemQuantity cell of the named table to its raw value, keyed by its box parsed
        /// as "x y w h". Boxes without four parts, or cells without a raw value, are skipped. When
        /// two cells share a box, the first one is kept and the duplicate is traced. A non-numeric
        /// box part throws in int.Parse.
        /// </summary>
        private static Dictionary<Rectangle, string> createRawValueDict(XmlDocument extractionDoc, string extractionFieldName)
        {
            Dictionary<Rectangle, string> poolQtyDict =  new Dictionary<Rectangle, string>();
            foreach (XmlNode qtyCell in extractionDoc.SelectNodes("//index/table[name='" + extractionFieldName + "']/row/cell[name='ItemQuantity']"))
            {
                XmlNode zone = qtyCell.SelectSingleNode("box/text()");
                if (zone != null)
                {
                    string[] z = zone.Value.Split(new char[] { ' ' });
                    if (z.Length == 4)
                    {
                        Rectangle k = new Rectangle(int.Parse(z[0]), int.Parse(z[1]), int.Parse(z[2]), int.Parse(z[3]));
                        XmlNode raw = qtyCell.SelectSingleNode("rawvalue/text()");
                        if (raw != null)
                        {
                            if (poolQtyDict.ContainsKey(k))
                            {
                                trace.WriteFine("Multiple ItemQuantity cells with zone " + k.ToString() + " in DSE result");
                            }
                            else
                            {
                                poolQtyDict.Add(k, raw.Value);
                            }
                        }
                    }
                }
            }
            return poolQtyDict;
        }

        /// <summary>
        /// With an extraction document, the dictionary is built once and then reused for every
        /// cell. Without one, it is rebuilt from the sidecar XML of the cell's first image source,
        /// and actSourceFileName caches the last URL so cells from the same image skip re-reading.
        /// A missing source, a non-image source or a missing image file yields an empty dictionary
        /// and clears the cache key.
        /// </summary>
        private static void getQuantityDict( XmlDocument extractionDoc, string extractionFieldName, IField poolQtyCell, ref string actSourceFileName, ref Dictionary<Rectangle, string> poolQtyDict )
        {
            // complete DSE result is available, but we have to return always the related dictionary, nothing to do here
            if ( extractionDoc != null )
            {
                if ( poolQtyDict == null )
                {
                    poolQtyDict = createRawValueDict( extractionDoc, extractionFieldName );
                }
                return;
            }


            // no complete DSE result is available -> read dictionary from orig. DSE result file
            if ( poolQtyCell.Sources.Count == 0 )
            {
                actSourceFileName = "";
                poolQtyDict = new Dictionary<Rectangle, string>();
                return;  // should not happen
            }

            ImageSource qtyCellImg = poolQtyCell.Sources[ 0 ] as ImageSource;

            if ( qtyCellImg == null )
            {
                actSourceFileName = "";
                poolQtyDict = new Dictionary<Rectangle, string>();
                return; // should not happen
            }


            // cache check
            if ( qtyCellImg.Url == actSourceFileName ) 
            {
                return; // we have already the right one
            }


            if ( !File.Exists( qtyCellImg.Url ) ) // should not happen
            {
                actSourceFileName = "";
                poolQtyDict = new Dictionary<Rectangle, string>();
                return;
            }

            actSourceFileName = qtyCellImg.Url;
            string ocrText = File.ReadAllText( Path.ChangeExtension( actSourceFileName, "xml" ) );
            // Applies the same choices rewrite as repairOcrResult, so the text matches what
            // extraction parsed.
            ocrText = ocrText.Replace("<choices>1</choices>", "<choices>0</choices>");

            XmlDocument qtyCellOCRdoc = new XmlDocument();
            qtyCellOCRdoc.LoadXml( ocrText );

            poolQtyDict = createRawValueDict( qtyCellOCRdoc, extractionFieldName );   
        }


        /// <summary>
        /// For each item row's ItemQuantity cell, adds a rawvalue annotation when the extraction
        /// result has a cell with exactly the same zone; otherwise the miss is traced. A field that
        /// is not a table is ignored.
        /// </summary>
        public static void addQuantityRawValues( IField poolIField, XmlDocument extractionDoc, string extractionFieldName )
        {
            Table poolQty = poolIField as Table;

            if ( poolQty == null )
            {
                return;
            }

            // Starts null, so the first getQuantityDict call always builds the dictionary.
            Dictionary<Rectangle, string> poolQtyDict = null;
            string actSourceFileName = ""; // for caching

            foreach ( TableRow poolRow in poolQty.Rows )
            {
                IField poolQtyCell = poolRow.Fields[ "ItemQuantity" ];
                if (poolQtyCell != null)
                {
                    getQuantityDict( extractionDoc, extractionFieldName, poolQtyCell, ref actSourceFileName, ref poolQtyDict);
                    if (poolQtyDict.ContainsKey(poolQtyCell.Zone))
                    {
                            poolQtyCell.Annotations.Add(new Annotation(poolQtyCell.OwnerDataPool, "rawvalue", poolQtyDict[poolQtyCell.Zone]));
                    }
                    else
                    {
                        trace.WriteFine("Could not find ItemQuantity cell with zone " + poolQtyCell.Zone.ToString() + " in DSE result");
                    }
                }
            }
        }



        /// <summary>
        /// Builds one address row from a usaddress node. If the state is not ok, empty HouseNumber,
        /// Street, City, ZIP and Region fields plus Country are returned. Otherwise every field
        /// gets the row's box as its zone (0 0 0 0 when the box is absent), and child elements are
        /// mapped by name according to how the delivery line was split. The state text node must
        /// exist.
        /// </summary>
        private static TableRow GenAdrRow(DataPool pool, XmlNode AdrData, string Country)
        {
            TableRow AdrTableRow = new TableRow( pool );

            if ( AdrData.SelectSingleNode("./state/text()").Value == "ok" )
            {
                XmlNode zone = AdrData.SelectSingleNode("box/text()");
                string[] zu = zone != null ? zone.Value.Split(new char[] { ' ' }) : new string[]{ "0", "0", "0", "0" }; 
                AdrTableRow.Zone = new Rectangle(int.Parse(zu[0]), int.Parse(zu[1]), int.Parse(zu[2]), int.Parse(zu[3]));
                AddressCase CurAdressCase = AddressCase.Unknown;
                string street="";
                string houseNr="";
                XmlNode deliveryNameNode = AdrData.SelectSingleNode("deliveryname");
                XmlNode deliveryLineNode = AdrData.SelectSingleNode("deliveryline");

                XmlNode delLineTextNode = null;
                XmlNode delNameTextNode = null;

                if (deliveryLineNode != null)
                {
                    delLineTextNode = deliveryLineNode.SelectSingleNode("text()");
                }
                if (deliveryNameNode != null)
                {
                    delNameTextNode = deliveryNameNode.SelectSingleNode("text()");
                }

                // Order decides the case: a POBOX prefix first, then a non-empty deliveryname,
                // then a non-empty deliveryline. If none applies, the case stays Unknown.
                if ( delLineTextNode != null && delLineTextNode.Value.StartsWith("POBOX") )
                {
                    street = delLineTextNode.Value;
                    CurAdressCase = AddressCase.POBOX;
                }
                else if ( delNameTextNode != null && delNameTextNode.Value != "" )
                {
                    CurAdressCase = AddressCase.SplittedByAddressField;
                }
                else if ( delLineTextNode != null && delLineTextNode.Value != "" )
                {
                    // An optional single non-digit, an optional space, then digits and the rest.
                    // "12 Main St" gives house number 12 and street "Main St"; "Main St 12" does
                    // not match and stays NotSplitted.
                    Regex rx = new Regex("^[^0-9]? ?(?<housenumber>\\d+) ?(?<street>.*$)");
                    Match mtch = rx.Match(delLineTextNode.Value);
                    if (mtch.Success)
                    {
                        street = mtch.Groups["street"].Value;
                        houseNr = mtch.Groups["housenumber"].Value;

                        CurAdressCase = AddressCase.SplittedByRegex;
                    }
                    else
                    {
                        CurAdressCase = AddressCase.NotSplitted;
                        street = delLineTextNode.Value;
                    }
                }

                foreach (XmlNode node in AdrData.SelectNodes("*"))
                {
                    Field fld = new Field(pool, "xxx", "", DataState.Manual);
                    XmlNode cont = node.SelectSingleNode("text()");
                    fld.Value = cont != null ? cont.Value : "";
                    fld.Zone = new Rectangle(int.Parse(zu[0]), int.Parse(zu[1]), int.Parse(zu[2]), int.Parse(zu[3]));

                    switch (node.Name)
                    {
                        case "deliverynumber":
                            // A regex split already supplied the house number, so deliverynumber
                            // is dropped then; for a PO box it is kept but emptied.
                            if (CurAdressCase != AddressCase.SplittedByRegex)
                            {
                                if (CurAdressCase == AddressCase.POBOX)
                                {
                                    fld.Value = "";
                                }
                                fld.Rename("HouseNumber");
                                AdrTableRow.Fields.Add(fld);
                            }
                            break;
                        case "deliveryline":
                            // A regex split yields both a Street field and a cloned HouseNumber
                            // field; for NotSplitted and POBOX the whole line becomes Street. In
                            // the other cases the delivery line is dropped.
                            if (CurAdressCase == AddressCase.SplittedByRegex)
                            {
                                fld.Value = street;
                                fld.Rename("Street");
                                AdrTableRow.Fields.Add(fld);

                                Field fldHouseNr = (Field)fld.Clone();
                                fldHouseNr.Value = houseNr;
                                fldHouseNr.Rename("HouseNumber");
                                AdrTableRow.Fields.Add(fldHouseNr);
                            }
                            else if (CurAdressCase == AddressCase.NotSplitted || CurAdressCase == AddressCase.POBOX )
                            {
                                fld.Value = street;
                                fld.Rename("Street");
                                AdrTableRow.Fields.Add(fld);
                            }

                            break;
                        case "deliveryname":

                            // deliveryname becomes Street only in the SplittedByAddressField and
                            // Unknown cases.
                            if (CurAdressCase != AddressCase.SplittedByRegex && CurAdressCase != AddressCase.NotSplitted && CurAdressCase != AddressCase.POBOX )
                            {
                                fld.Rename("Street");
                                AdrTableRow.Fields.Add(fld);
                            }
                                break;
                        case "postoffice":
                                fld.Rename("City");
                                AdrTableRow.Fields.Add(fld);
                                break;
                        case "zipcode":
                                fld.Rename("ZIP");
                                AdrTableRow.Fields.Add(fld);
                                break;
                        case "usstate":
                                fld.Rename("Region");
                                AdrTableRow.Fields.Add(fld);
                                break;
                        default:
                                break;
                    }
                   


                 }
                // The configured country is always added as a Manual field.
                AdrTableRow.Fields.Add(new Field(pool, "Country", Country, DataState.Manual ));
            }
            else // State not OK
            {
                AdrTableRow.Fields.Add(new Field(pool, "HouseNumber", ""));
                AdrTableRow.Fields.Add(new Field(pool, "Street", ""));
                AdrTableRow.Fields.Add(new Field(pool, "City", ""));
                AdrTableRow.Fields.Add(new Field(pool, "ZIP", ""));
                AdrTableRow.Fields.Add(new Field(pool, "Region", ""));
                AdrTableRow.Fields.Add(new Field(pool, "Country", Country, DataState.Manual ));
            }

            return AdrTableRow;
        }

  
        /// <summary>
        /// Saves every node matched by the selection as a table on the given document, and only
        /// when at least one node matches.
        /// </summary>
        private static void saveMultiField(DataPool pool, XmlDocument extractionDoc, Document LastDoc, string selection, string name)
        {
            if (extractionDoc.SelectNodes(selection).Count > 0)
            {
                IcFld[] flds = IcFld.Create( extractionDoc, pool, selection );
                IcFld.saveAsTable( LastDoc, flds, name );
            }
        }

        public override XmlDocument transform( XmlDocument data, IParameters parameters )
        {
            // Resets the first-page type so a new run does not carry over the previous run's
            // classification.
            this.DocumentTypeFirstPage = "FirstPage";
            return base.transform( data, parameters );
        }

        #region IConfigurable2<ExtractionTransformerSettings> Members

        /// <summary>
        /// Explicit interface implementation that forwards to the class's own Configure.
        /// </summary>
        void IConfigurable2<ExtractionTransformerSettings>.Configure( ExtractionTransformerSettings settings )
        {
            this.Configure( settings );
        }

        #endregion
    }
}

/*
 * Turns an invoice data pool into a flat array of ResultField entries and returns it to an
 * extraction or validation activity. The export entry points copy the pool XML and run the
 * configured normalization steps on the copy through IcNorm. Each step comes from a FormatExport
 * setting chosen by XPath in a configuration document. They then rebuild a DataPool and walk its
 * first document, adding global, header, table item, list, alternative and annotation entries
 * whose names, such as Items[0].Amount, carry the structure. The configuration document and its
 * load flag are static, so every instance shares the first configuration that loads. ProjectFiles
 * supplies in-memory file contents, used as a fallback for configuration.xml and handed to IcNorm.
 * The caller's status, error text and BOB flag travel in a struct passed by value.
 */
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Runtime.Link;
using DrabeTix.Runtime.Link.Connectors.SAP;
using DrabeTix.Data.Xml;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace InvoiceCENTER.Data
{
    public class IcExportHelpers
    {
        /// <summary>
        /// Assigned only in the constructor; every method that traces is an instance method, so an
        /// instance, and with it the tracer, exists before any of them runs.
        /// </summary>
        private static ITrace trace;
        /// <summary>
        /// Root folder used twice: configuration.xml is looked for under Invoice\extraction below
        /// it, and relative file attributes of settings are combined with it.
        /// </summary>
        private string sitemapPath;

        /// <summary>
        /// File contents keyed by name; runNormalize reads the entry "configuration.xml" as XML
        /// text, and normalizeDocument looks up a lower-cased file name, so keys must be lower-case
        /// to match a setting's file.
        /// </summary>
        public Dictionary<string, string> ProjectFiles
        {
            get { return this.projectFiles; }
            // Setting this to null makes the later ContainsKey lookups throw
            // NullReferenceException.
            set { this.projectFiles = value; }
        }
        private Dictionary<string, string> projectFiles = new Dictionary<string, string>();

      
        /// <summary>
        /// The path is only stored; a null path would make Path.Combine in runNormalize throw
        /// ArgumentNullException.
        /// </summary>
        public IcExportHelpers(string extractionSitemapPath)
        {
            // trace is static, so each new instance reassigns the shared tracer.
            trace = TraceManager.GetTracer(MethodInfo.GetCurrentMethod().DeclaringType);
            sitemapPath = extractionSitemapPath;
        }

        /// <summary>
        /// Fields are built from Documents[0] only, so further documents in the pool add no
        /// entries; testMode true also writes the array to result_SAP.xml.
        /// </summary>
        public ResultField[] createSAPFieldResult(DataPool pool, string filePath, bool testMode, IcExportHelpersSAPObject sapStatus)
        {
            // Normalization runs on a reparsed copy of the pool XML, so the SAP steps never change
            // the caller's pool; the result is built from the copy.
            string newstrxml = pool.RootNode.InnerXmlNode.OwnerDocument.OuterXml;
            XmlDocument newXDoc = new XmlDocument();
            newXDoc.LoadXml(newstrxml);
            // filePath is handed on to IcNorm for each step; the extraction path passes the real
            // file, the BOB and validation paths pass an empty string.
            runNormalize(ref newXDoc, "//component[@name='FormatExport']/setting[@name='SAP']", filePath);
            // Reparsing into a new DataPool is what makes the normalized XML visible through the
            // Document and Field objects the walk reads.
            DataPool newPool = new DataPool(newXDoc);
            ResultField[] res = createFieldInfoArrayFromPoolDocument(newPool.RootNode.Documents[0], sapStatus);
            if (testMode == true)
            {
                //Write a xml file for testing
                serializeSAPResultField(res);
            }

            return res;
        }

        /// <summary>
        /// Write File result_SAP.xml into the temp directory
        /// </summary>
        /// <param name="resultField"></param>
        private void serializeSAPResultField(ResultField[] resultField)
        {
            XmlSerializer writer = new XmlSerializer(typeof(ResultField[]));

            // The file is overwritten on each call, not appended.
            StreamWriter file = new StreamWriter(Path.Combine(Path.GetTempPath(),"result_SAP.xml"),false);
            writer.Serialize(file, resultField);
            file.Close();
        }

        /// <summary>
        /// Unlike exportToSAPfromExtraction, the fields come from exportpool rather than from the
        /// activity's own pool, and no VAL step runs afterwards.
        /// </summary>
        public void exportToBOBfromExtraction(IExtractionActivity activity, DataPool exportpool, IcExportHelpersSAPObject sapStatus)
        {
            trace.WriteFine("Start processing: exportToSAPfromExtraction");
            // The BOB path passes no file path and returns no ZUGFeRD or signature data.
            ResultField[] result = createSAPFieldResult(exportpool, "", false, sapStatus);
            XmlDocument dataDoc = activity.DataPool.XmlDocument;
            activity.ReturnResult(result, null, null, "");
            trace.WriteFine("End processing: exportToSAPfromExtraction");
        }

        /// <summary>
        /// Order matters: the result is built from a normalized copy, the activity's pool is
        /// normalized with the VAL settings, and only then is the result returned with the ZUGFeRD
        /// bytes, signature bytes and zugver.
        /// </summary>
        public void exportToSAPfromExtraction(IExtractionActivity activity, string filePath, IcExportHelpersSAPObject sapStatus, byte[] zugferdfilestream, byte[] signaturesfilestream, string zugver)
        {
            trace.WriteFine("Start processing: exportToSAPfromExtraction");
            ResultField[] result = createSAPFieldResult(activity.DataPool, filePath, false, sapStatus);
            // XmlDocument is a reference type, so the VAL steps edit the pool's own document; if a
            // step replaced the document through the ref parameter, only this local variable would
            // change, not the pool.
            XmlDocument dataDoc = activity.DataPool.XmlDocument;
            // Runs after the result was built, so the VAL steps change the activity's own pool but
            // not the fields already returned.
            runNormalize(ref dataDoc, "//component[@name='FormatExport']/setting[@name='VAL']", filePath);
            activity.ReturnResult(result, zugferdfilestream, signaturesfilestream, zugver);
            trace.WriteFine("End processing: exportToSAPfromExtraction");
        }

        /// <summary>
        /// Same flow as the BOB path but fed from the validation activity's pool; no file path is
        /// given to the normalization steps.
        /// </summary>
        public void exportToSAPfromValidation(IValidationActivity activity, IcExportHelpersSAPObject sapStatus)
        {
            trace.WriteFine("Start processing: exportToSAPfromValidation");
            ResultField[] result = createSAPFieldResult(activity.DataPool, "", false, sapStatus);
            activity.ReturnResult(result, null, null, "");
            trace.WriteFine("End processing: exportToSAPfromValidation");
        }

        /// <summary>
        /// Holds only the Status field, with none of the document data.
        /// </summary>
        public ResultField[] createGlobalInfoArray(IcExportHelpersSAPObject sapStatus)
        {
            trace.WriteFine("Start processing: createGlobalInfoArray");

            ArrayList alResult = new ArrayList();

            // Global field: Status
            ResultField resultField = new ResultField();
            resultField.DocumentPart = DocumentPart.Global;
            resultField.FieldState = DataState.Known;
            resultField.FieldName = "Status";
            // The status is sent as the text its ToString() returns.
            resultField.FieldValue = sapStatus.status.ToString();
            alResult.Add(resultField);

            trace.WriteFine("End processing: createFieldInfoArrayFromPoolDocument");
            // The list always holds the Status entry here, so this array is never null.
            return buildFieldInfoArray(alResult);
        }

        /// <summary>
        /// Entries are appended in a fixed order: Status, then Training if marked, then ErrorCode
        /// and ErrorDetails, then Classification and Signed. One pass over the document's fields
        /// follows, and one ImageTransformationData entry per source comes last.
        /// </summary>
        public ResultField[] createFieldInfoArrayFromPoolDocument(Document doc, IcExportHelpersSAPObject sapStatus)
        {
            trace.WriteFine("Start processing: createFieldInfoArrayFromPoolDocument");

            ArrayList alResult = new ArrayList();

            // With a null document nothing is added, so buildFieldInfoArray returns null.
            if (doc != null)
            {
                // Global field: Status
                ResultField resultField = new ResultField();
                resultField.DocumentPart = DocumentPart.Global;
                resultField.FieldState = DataState.Known;
                resultField.FieldName = "Status";
                resultField.FieldValue = sapStatus.status.ToString();
                alResult.Add(resultField);
                // Training is emitted only when the annotation value is exactly the lower-case
                // text "true"; the null check guards the Value read for documents without the
                // annotation.
                if(doc.Annotations["MarkForTrain"] != null && doc.Annotations["MarkForTrain"].Value == "true")
                {
                    // Global field: Training
                    resultField = new ResultField();
                    resultField.DocumentPart = DocumentPart.Annotation;
                    resultField.FieldState = DataState.Known;
                    resultField.FieldName = "Training";
                    resultField.FieldValue = "true";
                    alResult.Add(resultField);
                }
                // resultField is the Training entry when one was added and the Status entry
                // otherwise, so this logs whichever was appended last.
                trace.WriteFine(string.Format("GlobalField Status: {0}", resultField.FieldValue));

                // ErrorCode and ErrorDetails are emitted only for statuses other than Ok and
                // Cancel.
                if (string.Compare(sapStatus.status.ToString(), "Ok") != 0 && string.Compare(sapStatus.status.ToString(), "Cancel") != 0)
                {
                    // Global field: ErrorCode
                    resultField = new ResultField();
                    resultField.DocumentPart = DocumentPart.Global;
                    resultField.FieldState = DataState.Known;
                    resultField.FieldName = "ErrorCode";
                    // Only an empty string is replaced below; a null errorCode passes through as
                    // null.
                    resultField.FieldValue = sapStatus.errorCode;
                    // An empty error code is reported as "006".
                    if (resultField.FieldValue == string.Empty)
                    {
                        resultField.FieldValue = "006";
                    }
                    alResult.Add(resultField);
                    trace.WriteFine(string.Format("GlobalField ErrorCode: {0}", resultField.FieldValue));

                    // Global field: ErrorDetails
                    resultField = new ResultField();
                    resultField.DocumentPart = DocumentPart.Global;
                    resultField.FieldState = DataState.Known;
                    resultField.FieldName = "ErrorDetails";
                    // ErrorDetails holds at most 255 characters; because the struct is passed by
                    // value, the shortening never reaches the caller's copy.
                    if (sapStatus.errorText.Length > 255)
                    {
                        sapStatus.errorText = sapStatus.errorText.Substring(0, 255);
                    }
                    resultField.FieldValue = sapStatus.errorText;
                    alResult.Add(resultField);
                    trace.WriteFine(string.Format("GlobalField ErrorCode: {0}", resultField.FieldValue));
                }

                // Global field: Classification
                Field fldClassification = (Field)doc.Fields["Classification"];
                if (fldClassification != null)
                {
                    resultField = new ResultField();
                    resultField.DocumentPart = DocumentPart.Global;
                    resultField.FieldState = DataState.Known;
                    resultField.FieldName = "Classification";
                    // The zone pairs the page of the field's first image source, or -1, with the
                    // field's own rectangle.
                    resultField.FieldZone = new Zone(PageNumber(fldClassification), fldClassification.Zone);
                    resultField.FieldValue = fldClassification.Value;
                    alResult.Add(resultField);
                    trace.WriteFine(string.Format("GlobalField Classification: {0}", resultField.FieldValue));
                }

                // Global field: Signature check
                Annotation sigAnnotation = ((Field)doc.OwnerDataPool.RootNode).Annotations["signed"];
                if (sigAnnotation != null)
                {
                    resultField = new ResultField();
                    resultField.DocumentPart = DocumentPart.Global;
                    resultField.FieldState = DataState.Known;
                    resultField.FieldName = "Signed";
                    resultField.FieldValue = sigAnnotation.Value;
                    alResult.Add(resultField);
                    trace.WriteFine(string.Format("GlobalField Signed: {0}", resultField.FieldValue));
                }

                // Each field goes to the first branch that matches: a non-empty Portuguese, Indian
                // or Swiss QR code first, then tables, then __ListField fields, and plain header
                // fields last.
                foreach (Field fld in doc.Fields)
                {
                    // Classification was already emitted as a global field above.
                    if (fld.Name == "Classification") continue;
                    // Each '*'-separated part becomes one list entry, named by position;
                    // "A:123*C:PT" gives PortugueseQRCode[0].PortugueseQRCode = "123" and
                    // PortugueseQRCode[1].PortugueseQRCode = "PT".
                    if (fld.Name == "PortugueseQRCode" && fld.Value != "") //Portugal: Must be split with * to get all values
                    {
                        DocumentPart partP = DocumentPart.List;
                        string rnameP = "PortugueseQRCode";
                        //Portugal: String example: A:123456780*B:111111121*C:PT*D:FT*E:N*F:220907*G:FT 2022/403*H:ATCUD:T9NZ46WA-403*N:19.00*O:3.52*Q:XxzC*R:9999
                        string[] fieldValuesP = Regex.Split(fld.Value, @"\*");
                        ResultField rfP = new ResultField();
                        int rcountP = 0;
                        foreach (string fieldValueP in fieldValuesP)
                        {
                            rfP = new ResultField();
                            rfP.DocumentPart = partP;
                            rfP.FieldName = string.Format("{0}[{1}].{2}", rnameP, rcountP, rnameP);
                            rfP.FieldState = DataState.Known;
                            // Only the text between the first and second ':' is kept; "H:ATCUD:T9"
                            // yields "ATCUD".
                            string[] partsP = fieldValueP.Split(':');
                            rfP.FieldValue = partsP.Length > 1 ? partsP[1] : "";
                            rfP.FieldZone = new Zone(PageNumber(fld), fld.Zone);
                            rfP.FieldConfidence = fld.Confidence;
                            alResult.Add(rfP);
                            trace.WriteFine(string.Format("ListField {0} {1}: {2}", partP, rfP.FieldName, rfP.FieldValue));
                            rcountP++;
                        }

                        // continue keeps the QR field from also being emitted as a header field.
                        continue;
                    }

                    // A QR field with an empty value skips its branch and falls through, so it is
                    // emitted as an ordinary header field; the same holds for the other two QR
                    // codes.
                    if (fld.Name == "IndiaQRCode" && fld.Value != "")
                    {
                        DocumentPart partP = DocumentPart.List;
                        string rnameP = "IndiaQRCode";
                        // Only the text between the two markers is split on commas; if either
                        // marker is absent getBetween returns "", which yields a single empty
                        // entry.
                        string[] fieldValuesP = Regex.Split(getBetween(fld.Value, "{\"data\":\"{", "}\",\"iss\":\"NIC\"}"), @",");
                        ResultField rfP = new ResultField();
                        int rcountP = 0;
                        foreach (string fieldValueP in fieldValuesP)
                        {
                            rfP = new ResultField();
                            rfP.DocumentPart = partP;
                            rfP.FieldName = string.Format("{0}[{1}].{2}", rnameP, rcountP, rnameP);
                            rfP.FieldState = DataState.Known;
                            rfP.FieldValue = fieldValueP;
                            rfP.FieldZone = new Zone(PageNumber(fld), fld.Zone);
                            rfP.FieldConfidence = fld.Confidence;
                            alResult.Add(rfP);
                            trace.WriteFine(string.Format("ListField {0} {1}: {2}", partP, rfP.FieldName, rfP.FieldValue));
                            rcountP++;
                        }

                        continue;
                    }

                    if (fld.Name == "SwissQRCode" && fld.Value != "")
                    {
                        DocumentPart partP = DocumentPart.List;
                        string rnameP = "SwissQRCode";
                        // One entry per CRLF-separated line, empty lines included, so entry
                        // indexes match line positions.
                        string[] fieldValuesP = Regex.Split(fld.Value, "\r\n");
                        ResultField rfP = new ResultField();
                        int rcountP = 0;
                        foreach (string fieldValueP in fieldValuesP)
                        {
                            rfP = new ResultField();
                            rfP.DocumentPart = partP;
                            rfP.FieldName = string.Format("{0}[{1}].{2}", rnameP, rcountP, rnameP);
                            rfP.FieldState = DataState.Known;
                            rfP.FieldValue = fieldValueP;
                            rfP.FieldZone = new Zone(PageNumber(fld), fld.Zone);
                            rfP.FieldConfidence = fld.Confidence;
                            alResult.Add(rfP);
                            trace.WriteFine(string.Format("ListField {0} {1}: {2}", partP, rfP.FieldName, rfP.FieldValue));
                            rcountP++;
                        }

                        continue;
                    }

                    // Read before the table check but used only by the __ListField branch below.
                    Annotation fieldPart = fld.Annotations["__ListField"];

                    // Tables are recognised by the baseType attribute and then cast to Table; Ship
                    // and Remit are flattened into header fields, every other table into item
                    // entries.
                    if (fld.GetAttribute("baseType") == "tableType")
                    {

                        // BOB
                        if (fld.Name == "Ship" || fld.Name == "Remit")
                        {
                            // An empty Ship or Remit table adds nothing, and rows after the first
                            // are never read.
                            if (((Table)fld).Rows.Count > 0)
                            {
                                // BOB: Shipping address etc
                                foreach (Field fieldP in ((TableRow)((Table)fld).Rows[0]).Fields)
                                {
                                    ResultField rP = new ResultField();
                                    rP.DocumentPart = DocumentPart.Header;
                                    // Table and cell names are joined with no separator, so a
                                    // Street cell of Ship becomes ShipStreet.
                                    rP.FieldName = fld.Name + fieldP.Name;
                                    rP.FieldState = fieldP.State;
                                    rP.FieldValue = fieldP.Value;
                                    rP.FieldZone = new Zone(PageNumber(fieldP), fieldP.Zone);
                                    rP.FieldConfidence = fieldP.Confidence;
                                    Annotation rawValP = fieldP.Annotations["__RawValue"];
                                    if (rawValP != null) rP.FieldRawValue = rawValP.Value;
                                    // Here alternatives and annotations are added before the
                                    // cell's own entry, whereas for table cells and header fields
                                    // they follow it.
                                    if (sapStatus.bobApplication)
                                    {
                                        AddAlternatives(alResult, fieldP, rP.FieldName, DocumentPart.Alternative);
                                        AddAnnotations(alResult, fieldP, rP.FieldName);
                                    }
                                    alResult.Add(rP);
                                    trace.WriteFine(string.Format("HeaderField {0}: {1}", rP.FieldName, rP.FieldValue));
                                }
                            }
                        }
                        else
                        {

                            // All tables
                            int rcount = 0;
                            if (sapStatus.bobApplication)
                            {
                                // Table-level annotations precede every row entry and use the bare
                                // table name, as in Items@key.
                                AddAnnotations(alResult, fld, fld.Name);
                            }
                            foreach (TableRow row in ((Table)fld).Rows)
                            {

                                ResultField tr = new ResultField();
                                tr.DocumentPart = DocumentPart.Item;
                                tr.FieldState = DataState.Known;
                                tr.FieldZone = new Zone(PageNumber(row), row.Zone);
                                // A marker entry with an empty value precedes each row's cells;
                                // rows of table Items give "Items[0].TableRow", then
                                // "Items[0].Amount" and so on.
                                tr.FieldName = fld.Name + "[" + rcount.ToString() + "].TableRow";
                                tr.FieldValue = "";
                                tr.FieldConfidence = row.Confidence;
                                alResult.Add(tr);
                                if (sapStatus.bobApplication)
                                {
                                    AddAlternatives(alResult, row, tr.FieldName, DocumentPart.Alternative);
                                    AddAnnotations(alResult, row, tr.FieldName);
                                }
                                trace.WriteFine(string.Format("TableRow {0}", tr.FieldZone.ToString()));

                                foreach (Field fieldP in row.Fields)
                                {
                                    ResultField rP = new ResultField();
                                    rP.DocumentPart = DocumentPart.Item;
                                    // Cells keep their own State, while the row marker above is
                                    // always Known.
                                    rP.FieldState = fieldP.State;
                                    rP.FieldZone = new Zone(PageNumber(fieldP), fieldP.Zone);
                                    rP.FieldName = fld.Name + "[" + rcount.ToString() + "]." + fieldP.Name;
                                    rP.FieldValue = fieldP.Value;
                                    rP.FieldConfidence = fieldP.Confidence;
                                    Annotation rawVal = fieldP.Annotations["__RawValue"];
                                    if (rawVal != null) rP.FieldRawValue = rawVal.Value;

                                    alResult.Add(rP);
                                    if (sapStatus.bobApplication)
                                    {
                                        AddAlternatives(alResult, fieldP, rP.FieldName, DocumentPart.Alternative);
                                        AddAnnotations(alResult, fieldP, rP.FieldName);
                                    }
                                    trace.WriteFine(string.Format("TableField {0}: {1}", rP.FieldName, rP.FieldValue));
                                }
                                rcount++;
                            }
                        }
                    }
                    else if (fieldPart != null && bool.Parse(fieldPart.Value) == true)
                    {
                        // A __ListField field adds no entry of its own, only its alternatives as
                        // Item entries named Lines[0], Lines[1] for a field Lines, plus its
                        // annotations, whether or not bobApplication is set.
                        AddAlternatives(alResult, fld, fld.Name, DocumentPart.Item);
                        AddAnnotations(alResult, fld, fld.Name);
                    }
                    else
                    {
                        // Header field
                        resultField = new ResultField();
                        resultField.DocumentPart = DocumentPart.Header;
                        resultField.FieldName = fld.Name;
                        resultField.FieldState = fld.State;
                        resultField.FieldValue = fld.Value;
                        resultField.FieldZone = new Zone(PageNumber(fld), fld.Zone);
                        resultField.FieldConfidence = fld.Confidence;
                        Annotation rawVal = fld.Annotations["__RawValue"];
                        if (rawVal != null) resultField.FieldRawValue = rawVal.Value;
                        alResult.Add(resultField);
                        if (sapStatus.bobApplication)
                        {
                            AddAlternatives(alResult, fld, resultField.FieldName, DocumentPart.Alternative);
                            AddAnnotations(alResult, fld, resultField.FieldName);
                        }

                        trace.WriteFine(string.Format("HeaderField {0}: {1}", resultField.FieldName, resultField.FieldValue));

                        // PO and delivery-note lists are taken from the alternatives of ListPO and
                        // ListDN on Invoice documents only.
                        if (doc.Name == "Invoice" && !string.IsNullOrWhiteSpace(fld.Value))
                        {
                            // Extra key lists
                            if (fld.Name == "ListPO" || fld.Name == "ListDN")
                            {
                                trace.WriteFine(String.Format("{0}: {1}", fld.Name, fld.Value));

                                DocumentPart part = DocumentPart.List;
                                string rname = "TablePONumber";
                                if(fld.Name == "ListDN") { rname = "TableDNNumber"; } 
                                
                                // These list entries come on top of the header entry for ListPO or
                                // ListDN and, with bobApplication, on top of Alternative entries
                                // for the same values.
                                for (int i = 0; i < fld.Alternatives.Count; i++)
                                {
                                    if (!string.IsNullOrWhiteSpace(fld.Alternatives[i].Value))
                                    {
                                        resultField = new ResultField();
                                        resultField.DocumentPart = part;
                                        // The index is the alternative's position, so blank
                                        // alternatives leave gaps; alternatives 0 and 2 give
                                        // TablePONumber[0] and TablePONumber[2].
                                        resultField.FieldName = string.Format("{0}[{1}].{2}", rname, i, rname);
                                        resultField.FieldState = fld.State;
                                        resultField.FieldValue = fld.Alternatives[i].Value;
                                        // Each list entry takes the parent field's zone, state and
                                        // confidence, not those of the alternative it came from.
                                        resultField.FieldZone = new Zone(PageNumber(fld), fld.Zone);
                                        resultField.FieldConfidence = fld.Confidence;
                                        alResult.Add(resultField);
                                        trace.WriteFine(string.Format("ListField {0} {1}: {2}", part, resultField.FieldName, resultField.FieldValue));
                                    }
                                }
                            }
                        }
                    }
                }

                // One ImageTransformationData entry per image source, with the source index as
                // zone page and the upright transform in RectDef.
                for (int i = 0; i < ((Field)doc).Sources.Count; i++)
                {
                    // The document's own sources are walked here, not those of its fields.
                    ImageSource iSource = ((Field)doc).Sources[i] as ImageSource;

                    // RectDef stays null when the source has no page instance.
                    string scaleData = null;
                    if (iSource.PageInstance != null)
                    {
                        // Only the four matrix values, the translation Dx and Dy, the width and
                        // the height are exported from this transformation.
                        TransformationData trafo = iSource.PageInstance.UprightTransformation;


                        // en-US keeps '.' as decimal separator; M11=1, M12=0, M21=0, M22=1, Dx=0,
                        // Dy=0, 2480x3508, source 0 gives "1:0;0:1;0:0;2480:3508;0".
                        scaleData = string.Format(new CultureInfo("en-US"), "{0}:{1};{2}:{3};{4}:{5};{6}:{7};{8}",
                            trafo.M11, trafo.M12, trafo.M21, trafo.M22, trafo.Trafo.Dx, trafo.Trafo.Dy,
                            trafo.Width, trafo.Height, i);
                    }

                    resultField = new ResultField();
                    resultField.DocumentPart = DocumentPart.Global;
                    resultField.FieldName = "ImageTransformationData[" + i.ToString() + "]";
                    resultField.FieldState = DataState.Known;
                    resultField.FieldValue = "";
                    // The transform travels only in RectDef; FieldValue is empty and the rectangle
                    // is Rectangle.Empty.
                    resultField.FieldZone = new Zone(i, Rectangle.Empty);
                    resultField.FieldZone.RectDef = scaleData;
                    trace.WriteFine(string.Format("HeaderField {0}: {1}", resultField.FieldName, resultField.FieldValue));
                    alResult.Add(resultField);
                }
            }

            trace.WriteFine("End processing: createFieldInfoArrayFromPoolDocument");
            return buildFieldInfoArray(alResult);
        }

        /// <summary>
        /// Each annotation becomes "field@key" with Predefined state and an empty zone.
        /// </summary>
        private void AddAnnotations(ArrayList actResult, Field fld, string fieldname)
        {
            // A field with no annotations adds nothing; the key becomes the part after '@', so
            // annotation source on Total gives Total@source.
            if (fld.Annotations != null)
            {
                foreach (Annotation tmp in fld.Annotations)
                {
                    // __RawValue is skipped because it is already carried in FieldRawValue.
                    if (tmp.Key != "__RawValue")
                    {
                        ResultField tmpAnno = new ResultField();
                        tmpAnno.DocumentPart = DocumentPart.Annotation;
                        tmpAnno.FieldName = fieldname + "@" + tmp.Key;
                        tmpAnno.FieldState = DataState.Predefined;
                        tmpAnno.FieldValue = tmp.Value;
                        tmpAnno.FieldZone = new Zone();
                        actResult.Add(tmpAnno);
                        trace.WriteFine(string.Format("Annotation {0}: {1}", tmpAnno.FieldName, tmpAnno.FieldValue));
                    }
                }
            }
        }

        /// <summary>
        /// Alternatives are named "field[i]"; for a row marker that gives "Items[0].TableRow[1]".
        /// </summary>
        private void AddAlternatives(ArrayList actResult, Field fld, string fieldname, DocumentPart part)
        {
            // Every alternative is cast to Field and gets Predefined state whatever the parent's
            // state is.
            if (fld.Alternatives != null)
            {
                for (int i = 0; i < fld.Alternatives.Count; i++)
                {
                    var alt = (Field)fld.Alternatives[i];

                    ResultField tmpAlt = new ResultField();
                    tmpAlt.DocumentPart = part;
                    tmpAlt.FieldName = fieldname + "[" + i.ToString() + "]";
                    tmpAlt.FieldState = DataState.Predefined;
                    tmpAlt.FieldValue = alt.Value;
                    tmpAlt.FieldZone = new Zone(PageNumber(alt), alt.Zone);
                    tmpAlt.FieldConfidence = alt.Confidence;
                    // As with fields, the __RawValue annotation fills FieldRawValue;
                    // AddAnnotations is never called for alternatives, so their other annotations
                    // are not exported.
                    Annotation rawVal = alt.Annotations["__RawValue"];
                    if (rawVal != null) tmpAlt.FieldRawValue = rawVal.Value;
                    actResult.Add(tmpAlt);
                    trace.WriteFine(string.Format("Annotation {0}: {1}", tmpAlt.FieldName, tmpAlt.FieldValue));
                }
            }
        }

        /// <summary>
        /// Page of the first source only; -1 when the field is null or has no source.
        /// </summary>
        private int PageNumber(IField fld)
        {
            int res = -1;
            // Sources[0] is cast to ImageSource; a field whose sources lie on pages 2 and 3
            // reports page 2.
            if (fld != null && fld.Sources.Count > 0)
            {
                res = ((ImageSource)fld.Sources[0]).PageNumber;
            }
            return res;
        }

        /// <summary>
        /// Returns null, not an empty array, when nothing was collected, which happens whenever the
        /// document is null.
        /// </summary>
        private ResultField[] buildFieldInfoArray(ArrayList actResult)
        {
            trace.WriteFine("Start processing: buildFieldInfoArray");
            ResultField[] fieldInfoArr = null;

            if (actResult.Count > 0)
            {
                fieldInfoArr = new ResultField[actResult.Count];
                // Copies in insertion order, so the array lists entries in the order the walk
                // appended them.
                for (int i = 0; i < actResult.Count; i++)
                {
                    ResultField fieldInfo = (ResultField)actResult[i];
                    fieldInfoArr[i] = fieldInfo;
                }
            }
            trace.WriteFine("End processing: buildFieldInfoArray");

            return fieldInfoArr;
        }

        /// <summary>
        /// Builds a fresh IcNorm for each setting and runs one norming step on the document. file
        /// is passed by ref to normingStep, but any change to it stays in this method and does not
        /// reach runNormalize.
        /// </summary>
        private void normalizeDocument(ref XmlDocument newXDoc, string step,string selection, string file,string filePath)
        {
            trace.WriteFine("Start processing: normalizeDocument");
            InvoiceCENTER.Modules.Transformers.IcNorm icNorm;
            // The lookup key is the lower-cased file name only, so IcNorm gets the project files
            // only when they contain the configured file.
            var mPath = Path.GetFileName(file).ToLower();
            if(this.projectFiles.ContainsKey(mPath))
            {
                icNorm = new InvoiceCENTER.Modules.Transformers.IcNorm(this.projectFiles);
            }
            else
            {
                icNorm = new InvoiceCENTER.Modules.Transformers.IcNorm();
            }
            icNorm.normingStep(ref newXDoc, step, selection, ref file, false, filePath);
            trace.WriteFine("End processing: normalizeDocument");
        }

        /// <summary>
        /// These are static, so the loaded configuration is shared by every instance and never
        /// reloaded once init is false.
        /// </summary>
        public static Boolean init = true;
        /// <summary>
        /// Holds the loaded configuration; while it is null runNormalize only writes its trace
        /// lines.
        /// </summary>
        public static XmlDocument confDoc = null;

        /// <summary>
        /// Loads the configuration once, selects the settings matching xpath and runs one norming
        /// step per setting, using its step, selection and file attributes; a missing attribute
        /// becomes an empty string.
        /// </summary>
        public void runNormalize(ref XmlDocument newXDoc, string xpath, string filePath)
        {
            trace.WriteFine("Start processing: runNormalize");
            // If neither the sitemap file nor the project entry exists, init stays true and
            // loading is tried again on the next call.
            if (init)
            {
                // The file on disk wins over the "configuration.xml" entry in ProjectFiles.
                string configPath = Path.Combine(sitemapPath, @"Invoice\extraction\configuration.xml");
                if(File.Exists(configPath))
                {
                    confDoc = new XmlDocument();
                    // Load throws on malformed XML before init is cleared, so a broken file is
                    // read again on the next call.
                    confDoc.Load(configPath);
                    init = false;
                }
                else if(ProjectFiles.ContainsKey("configuration.xml"))
                {
                    confDoc = new XmlDocument();
                    // LoadXml parses the dictionary value as XML text, not as a path.
                    confDoc.LoadXml(ProjectFiles["configuration.xml"]);
                    init = false;
                }
                else
                {
                    confDoc = null;
                }
            }

            if (confDoc != null)
            {
                // No matching setting gives an empty list, so for such an xpath no step runs.
                XmlNodeList settings = confDoc.SelectNodes(xpath);
                if (settings != null)
                {
                    foreach (XmlNode setting in settings)
                    {
                        // The attribute node's Value is the attribute text; a setting without step
                        // passes an empty step name to IcNorm.
                        XmlNode stepnode = setting.SelectSingleNode("@step");
                        string step = "";
                        if (stepnode != null) { step = stepnode.Value; }
                        XmlNode selectionnode = setting.SelectSingleNode("@selection");
                        string selection = "";
                        if (selectionnode != null) { selection = selectionnode.Value; }
                        XmlNode filenode = setting.SelectSingleNode("@file");
                        string file = "";
                        if (filenode != null)
                        {
                            file = filenode.Value;
                            // A relative file attribute is resolved against the sitemap path; an
                            // absolute one is used as is.
                            if (Path.IsPathRooted(file) == false)
                            {
                                // With sitemapPath site and file norm\a.xml the step receives
                                // site\norm\a.xml.
                                file = Path.Combine(sitemapPath, file);
                            }
                        }
                        // Settings run in document order, each one working on the result of the
                        // one before.
                        normalizeDocument(ref newXDoc, step, selection, file,filePath);
                    }
                }
                else
                {
                    // Runs step ExpSAP on the first documentType child of the root element, with
                    // no file.
                    normalizeDocument(ref newXDoc,"ExpSAP", "/*/*[@baseType='documentType'][1]", "",filePath);

                }
            }
            trace.WriteFine("End processing: runNormalize");
        }

        /// <summary>
        /// The end marker is searched only after the start marker; "" when either marker is absent
        /// anywhere.
        /// </summary>
        private static string getBetween(string strSource, string strStart, string strEnd)
        {
            if (strSource.Contains(strStart) && strSource.Contains(strEnd))
            {
                int Start, End;
                // getBetween("x[ab]y", "[", "]") sets Start to 2 and End to 4 and returns "ab".
                Start = strSource.IndexOf(strStart, 0) + strStart.Length;
                End = strSource.IndexOf(strEnd, Start);
                return strSource.Substring(Start, End - Start);
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// A value type: changes made by a callee to a copy never reach the caller.
        /// </summary>
        public struct IcExportHelpersSAPObject
        {
            /// <summary>
            /// Compared by its ToString() text against "Ok" and "Cancel" to decide whether error
            /// fields are added.
            /// </summary>
            public SAPExportStatus status;
            public string errorCode;
            public string errorText;
            /// <summary>
            /// Set only through the four-argument constructor; default(IcExportHelpersSAPObject)
            /// leaves it false and all strings null.
            /// </summary>
            public bool bobApplication;
            public IcExportHelpersSAPObject(SAPExportStatus stat, string code, string text)
            {
                status = stat;
                errorCode = code;
                errorText = text;
                // Without the flag, alternatives and annotations are emitted only for __ListField
                // fields.
                bobApplication = false;
            }
            public IcExportHelpersSAPObject(SAPExportStatus stat, string code, string text, bool bob)
            {
                status = stat;
                errorCode = code;
                errorText = text;
                bobApplication = bob;
            }
        }

    }
}

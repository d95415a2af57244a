/*
 * Builds the tab-separated export text that ZENRATOR_ExportData_CSV_Reader reads. Load appends one
 * Header line per "fieldType" field. For each "tableType" field it appends the table's annotations
 * and then one Item line per cell named "table[row].column". Last it appends Line and Word entries
 * parsed from the .xml file next to each source. A field's page is the index of its first source
 * in the document's sources, and raw OCR lines carry the index of the source they came from.
 * saveOcrResultsBin packs the same OCR files separately as compressed bytes.
 */
using DrabeTix.Data.Xml;
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Text;
using System.Xml;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO.Compression;

namespace ContSelfAdapt
{
    public class ZENRATOR_ExportData_CSV_Writer
    {
        /// <summary>
        /// Every Load call appends to this builder and never clears it.
        /// </summary>
        StringBuilder exportDataCSV = new StringBuilder();
        public ZENRATOR_ExportData_CSV_Writer()
        {

        }

        public void Load(Document Doc)
        {
            // Only table fields get Annotation lines; Header fields carry their raw value in the
            // CompactField itself.
            Field[] fl = Doc.Fields.Cast<Field>().Where(f => f.GetAttribute("baseType") == "fieldType").ToArray();
            foreach (Field fld in fl)
            {
                exportDataCSV = SaveField(exportDataCSV, fld, fld.Name, false);
            }

            Field[] tables = Doc.Fields.Cast<Field>().Where(fld => fld.GetAttribute("baseType") == "tableType").ToArray();
            foreach (Field fld in tables)
            {
                exportDataCSV = SaveAnnotations(exportDataCSV, fld, fld.Name);
                for (int i = 0; i < ((Table)fld).Rows.Count; i++)
                {
                    foreach (Field tableFld in ((TableRow)((Table)fld).Rows[i]).Fields)
                    {
                        exportDataCSV = SaveField(exportDataCSV, tableFld, fld.Name + "[" + i.ToString() + "]." + tableFld.Name, true);
                    }
                }
            }
            // OCR lines come after all field lines, tagged with their source's index.
            if (Doc != null)
            {
                exportDataCSV = saveOcrResultsChar(exportDataCSV, Doc.Sources);
            }
        }

        /// <summary>
        /// The reader must be positioned on the "value" element. After it come an optional
        /// "textdirection" and an optional "box", in that order; a missing box gives four zeros.
        /// The output columns are part, "Raw", text, New, page index, x, y, width, height and
        /// direction.
        /// </summary>
        static string SaveAsField(int i, XmlReader xr, string DocumentPart)
        {
            string val = (xr.ReadElementContentAsString("value", ""));
            string textdir = xr.IsStartElement("textdirection") ? xr.ReadElementContentAsString("textdirection", "") : "";
            string[] box = xr.IsStartElement("box") ? xr.ReadElementContentAsString("box", "").Split(' ') : new[] { "0", "0", "0", "0" };

            return DocumentPart + "\tRaw\t" + val + "\t" + DataState.New.ToString() + "\t" + i + "\t" + box[0] + "\t" + box[1] + "\t" + box[2] + "\t" + box[3] + "\t" + textdir;
        }

        /// <summary>
        /// With sources [A, B, C] and a field from B, the result is 1. A field with no sources gets
        /// 0, and a source not found in the document gives the source count.
        /// </summary>
        protected static int GetPageNr(Field fld)
        {
            int i = 0;
            if (fld.Sources.Count > 0)
            {
                foreach (Source f in fld.ParentDocument.Sources)
                {
                    if (f.Guid == fld.Sources[0].Guid)
                    {
                        break;
                    }
                    i++;
                }
            }

            return i;
        }

        /// <summary>
        /// Each existing OCR XML file is gzip-compressed alone and the list of byte arrays is
        /// serialized with BinaryFormatter; pages without a file get an empty entry, so list
        /// positions match page numbers.
        /// </summary>
        public static byte[] saveOcrResultsBin(IEnumerable<Source> sources)
        {
            List<byte[]> ocrFileArray = new List<byte[]>();


            foreach (Source f in sources)
            {
                // The OCR result is looked for at the source path with its extension changed to
                // .xml.
                string ocrFile = Path.ChangeExtension(f.Url, ".xml");

                if (File.Exists(ocrFile))
                {
                    string content = File.ReadAllText(ocrFile);


                    using (MemoryStream ms = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(content.ToString())))
                    {
                        using (MemoryStream msc = new MemoryStream())
                        {
                            using (var gzip = new GZipStream(msc, CompressionMode.Compress))
                            {
                                ms.CopyTo(gzip);
                            }
                            // The gzip stream is disposed before ToArray so its final block is
                            // written; MemoryStream.ToArray still works after the stream is
                            // closed.
                            ocrFileArray.Add(msc.ToArray());
                        }
                    }
                    
                }
                else
                {
                    ocrFileArray.Add(new byte[0]);
                }
            }

            IFormatter bf1 = new BinaryFormatter();
            

            byte[] ocrresults;
            using (var ms = new MemoryStream())
            {
                bf1.Serialize(ms, ocrFileArray);
                 ocrresults = ms.ToArray();
            }

                return ocrresults;
        }

        /// <summary>
        /// Walks belravel, then ocr, then characterdetails with nested Read loops, and appends one
        /// line for each "line" or "geoword" start element, with i as the page index. Sources
        /// without an .xml file add nothing.
        /// </summary>
        public static StringBuilder saveOcrResultsChar(StringBuilder exportData, SourceCollection sources)
        {
            for (int i = 0; i < sources.Count; i++)
            
                {
                {
                    string ocrFile = Path.ChangeExtension(sources[i].Url, ".xml");

                if (File.Exists(ocrFile))
                {
                    string content = File.ReadAllText(ocrFile);

                    XmlReaderSettings settings = new XmlReaderSettings();
                    settings.IgnoreWhitespace = true;
                    using (XmlReader r = XmlReader.Create(new StringReader(content), settings))
                    {
                        while (r.Read())
                        {
                            if (r.IsStartElement("belravel"))
                            {
                                while (r.Read())
                                {
                                    if (r.IsStartElement("ocr"))
                                    {
                                        while (r.Read())
                                        {
                                            if (r.IsStartElement("characterdetails"))
                                            {
                                                while (r.Read())
                                                {
                                                    if (r.IsStartElement("line"))
                                                    {
                                                        // ReadStartElement moves past the opening tag so
                                                        // SaveAsField starts on the child "value".
                                                        r.ReadStartElement("line");
                                                        exportData.AppendLine(
                                                            SaveAsField(i, r, "Line"));
                                                    }
                                                    if (r.IsStartElement("geoword"))
                                                    {
                                                        r.ReadStartElement("geoword");
                                                        exportData.AppendLine(
                                                            SaveAsField(i, r, "Word"));
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }

                            }
                        }
                    }
                }
            }
                }
            return exportData;
            }

        /// <summary>
        /// Inside Load, table cell names are built as "table[i].column", so AsTableField finds the
        /// table part for them.
        /// </summary>
        public static StringBuilder SaveField(StringBuilder sb, Field fld, string Name, bool tableField)
        {
            int Pnr = GetPageNr(fld);

            CompactField cfld = new CompactField(fld, Name, Pnr);
            if (tableField)
            {
                cfld = cfld.AsTableField();
            }
            SaveField(sb, cfld, false);
            return sb;
        }

        /// <summary>
        /// A temporary field is written as "TmpFld", a table cell as "Item" and any other field as
        /// "Header". The columns follow the layout that CreateCfldFromCSVline reads back.
        /// </summary>
        public static void SaveField(StringBuilder sb, CompactField fld, bool tempField = false)
        {
            string normedVal = Project.ZENRATORString(fld.NormedValue);
            string rawVal = Project.ZENRATORString(fld.RawValue);

            string DocumentPart = tempField ? "TmpFld" : (fld is CompactTableField) ? "Item" : "Header";
            string fieldname = (fld is CompactTableField) ? (fld as CompactTableField).NameCSV : fld.Name;

            sb.AppendLine(DocumentPart + "\t" + fieldname + "\t" + normedVal + "\t" + rawVal + "\t" + fld.State.ToString() + "\t" + fld.Page.ToString() + "\t" + fld.Rect.X.ToString() + "\t"
                + fld.Rect.Y.ToString() + "\t" + fld.Rect.Width.ToString() + "\t" + fld.Rect.Height.ToString() + "\t" + fld.Source);
        }

        /// <summary>
        /// Writes one line per annotation keyed "fieldName@key", padded with blank columns. The
        /// reader uses only the first three columns, and the blank page column keeps these lines
        /// out of the raw-word queries.
        /// </summary>
        public static StringBuilder SaveAnnotations(StringBuilder stringBuilder, Field fld, string fieldName)
        {
            foreach (Annotation annotation in fld.Annotations)
            {
                string key = fieldName + "@" + annotation.Key;
                string value = Project.ZENRATORString(annotation.Value);
                stringBuilder.AppendLine("Annotation" + "\t" + key + "\t" + value + "\t" + "" + "\t" + "" + "\t" + "" + "\t" + "" + "\t" + "" + "\t" + "");
            }

            return stringBuilder;
        }
    }
}

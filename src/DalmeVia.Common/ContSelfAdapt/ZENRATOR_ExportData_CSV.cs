/*
 * Builds an export from a Document and can parse such an export back. Load passes the shared
 * StringBuilder to the writer for each field whose baseType attribute is "fieldType", then for the
 * OCR sources. It also stores the binary OCR output in ExportDataBin. Finally it joins the text
 * and the cloud result with a separator. The string constructor splits on that separator again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DrabeTix.Data.Xml;

namespace ContSelfAdapt
{
    public class ZENRATOR_ExportData_CSV
    {
        /// <summary>
        /// Joins the CSV text and the cloud result in ExportDataCSV, and is split on again by the
        /// string constructor.
        /// </summary>
        private const char bobCloudResultSeparator = 'Ꭶ';
        /// <summary>
        /// Returns the created data as byte array.
        /// </summary>
        public byte[] ExportDataBin { get; private set; }

        /// <summary>
        /// Returns the created data as string.
        /// </summary>
        public string ExportDataCSV { get; private set; }

        /// <summary>
        /// These values are used for creating an own hashmap of all ZENRATOR meta data.
        /// </summary>
        public Dictionary<String, String> MetaData { get; set; }

        public string BobResults { get; private set; }

        private StringBuilder stringBuilder = new StringBuilder();
    

        public ZENRATOR_ExportData_CSV()
        {
        }

        public ZENRATOR_ExportData_CSV(String rx)
        {
            // Text after a second separator is dropped, and with no separator BobResults stays
            // null.
            String[] strArray = rx.Split(bobCloudResultSeparator);
            stringBuilder.AppendLine(strArray[0]);
            ExportDataCSV = stringBuilder.ToString();

            if (strArray.Length > 1)
            {
                BobResults = strArray[1];
            }
        }

        /// <summary>
        /// Appends to the existing builder, so a second call or a call after the string constructor
        /// adds to earlier content.
        /// </summary>
        public void Load(Document doc, string bobCloudResult)
        {
            if (doc != null)
            foreach (var f in doc.Fields.Cast<Field>().Where(f => f.GetAttribute("baseType") == "fieldType"))
            {
                stringBuilder = ZENRATOR_ExportData_CSV_Writer.SaveField(stringBuilder, f, f.Name, false);
            }

            if (doc != null)
            {
                stringBuilder = ZENRATOR_ExportData_CSV_Writer.saveOcrResultsChar(stringBuilder, doc.Sources);
                ExportDataBin = ZENRATOR_ExportData_CSV_Writer.saveOcrResultsBin(doc.Sources.Cast<Source>());
            }
            // When doc is null, only earlier builder content precedes the separator and
            // ExportDataBin keeps its previous value.
            ExportDataCSV = stringBuilder.ToString() + bobCloudResultSeparator + bobCloudResult;
        }
    }
}

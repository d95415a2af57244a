using Microsoft.VisualBasic;
using System.Xml;

namespace DrabeTix.Extraction.Result
{
    /// <summary>
    /// Helpers that the result wrappers share.
    /// </summary>
    internal static class DRCommon
    {
        /// <summary>
        /// The document of the loaded result; new elements are created from it.
        /// </summary>
        internal static XmlDocument g_domNode;

        /// <summary>
        /// Builds the wrapper that the element's name calls for ("amount" gives a DFieldAmount); an
        /// element of another name gives a plain DField.
        /// </summary>
        internal static DField CreateField(XmlNode node, XmlNode extNode)
        {
            switch (node.Name)
            {
                case "address": { var f = new DFieldAddress(); f.Init(node, extNode); return f; }
                case "amount": { var f = new DFieldAmount(); f.Init(node, extNode); return f; }
                case "barcode": { var f = new DFieldBarcode(); f.Init(node, extNode); return f; }
                case "checkboxgroup": { var f = new DFieldCheckBoxGroup(); f.Init(node, extNode); return f; }
                case "date": { var f = new DFieldDate(); f.Init(node, extNode); return f; }
                case "daterange": { var f = new DFieldDateRange(); f.Init(node, extNode); return f; }
                case "dbline": { var f = new DFieldDBLine(); f.Init(node, extNode); return f; }
                case "dbrecord": { var f = new DFieldDBRecord(); f.Init(node, extNode); return f; }
                case "fieldresult": { var f = new DFieldFieldResult(); f.Init(node, extNode); return f; }
                case "firstof": { var f = new DFieldFirstOf(); f.Init(node, extNode); return f; }
                case "followingpage": { var f = new DFieldFollowingPage(); f.Init(node, extNode); return f; }
                case "fuzzydb": { var f = new DFieldFuzzyDB(); f.Init(node, extNode); return f; }
                case "inhouseadr": { var f = new DFieldInhouseAdr(); f.Init(node, extNode); return f; }
                case "invoicetotals": { var f = new DFieldInvoiceTotals(); f.Init(node, extNode); return f; }
                case "itemcount": { var f = new DFieldItemCount(); f.Init(node, extNode); return f; }
                case "keyvalue": { var f = new DFieldKeyValue(); f.Init(node, extNode); return f; }
                case "keyword": { var f = new DFieldKeyword(); f.Init(node, extNode); return f; }
                case "ocr": { var f = new DFieldOcr(); f.Init(node, extNode); return f; }
                case "pagenumber": { var f = new DFieldPageNumber(); f.Init(node, extNode); return f; }
                case "phrase": { var f = new DFieldPhrase(); f.Init(node, extNode); return f; }
                case "pixelcount": { var f = new DFieldPixelCount(); f.Init(node, extNode); return f; }
                case "readfrombox": { var f = new DFieldReadFromBox(); f.Init(node, extNode); return f; }
                case "regexp": { var f = new DFieldRegExp(); f.Init(node, extNode); return f; }
                case "table": { var f = new DFieldTable(); f.Init(node, extNode); return f; }
                case "usaddress": { var f = new DFieldUSAddress(); f.Init(node, extNode); return f; }
                case "wordset": { var f = new DFieldWordSet(); f.Init(node, extNode); return f; }
                default: { var f = new DField(); f.Init(node, extNode); return f; }
            }
        }

        /// <summary>
        /// The parts of text between separators, empty parts left out, in a one-based Collection:
        /// "1 2 30 40 " gives "1", "2", "30", "40".
        /// </summary>
        internal static Collection SubstringsSeparatedBy(string text, string separator)
        {
            var parts = new Collection();
            foreach (string part in Strings.Split(text, separator))
            {
                if (part.Length > 0)
                {
                    parts.Add(part);
                }
            }
            return parts;
        }
    }
}

/*
 * Builds field descriptions from an XML definition. Init takes a field element and calls
 * DetermineContents, which maps the element name to a FieldType and creates an IndexField, a
 * TableField or a plain Field; Init then sets the name from the name child. A static 39-by-39
 * table, filled once by the static constructor, gives the type that results when a node's type
 * meets the type already held. This is how firstof, link, keyvalue and betweenkeys wrappers fold
 * nested nodes into one field. Error text goes to a list that Init stores in static fields, so the
 * list is shared by all helpers until the next Init call.
 */
using System;
using System.Xml;
using System.Collections;
using Microsoft.VisualBasic.CompilerServices;

namespace DrabeTix.Runtime.Design.Ipx
{
    /// <summary>
    /// Base of IndexField and TableField; a plain instance of this class is also what CreateField
    /// returns when an existing field can't take the merged type.
    /// </summary>
    public class Field
    {
        /// <summary>
        /// Filled from the name child by Init; null until then, and for results of
        /// DetermineContents called directly.
        /// </summary>
        protected internal string m_name;
        protected internal FieldType m_type;
        /// <summary>
        /// Set to true only by the link case of DetermineContents; false from the constructor
        /// otherwise.
        /// </summary>
        protected internal bool m_link;
        /// <summary>
        /// Text of the barcodetype child, with " (2D)" appended for the 2D symbologies; empty when
        /// no barcodetype child was read.
        /// </summary>
        protected internal string m_barcodeType;
        /// <summary>
        /// Indexed by (int)FieldType: the row is the type held so far, the column is the type of
        /// the incoming node, and the cell is the merged type. With 39 slots, indices run from 0 to
        /// 38.
        /// </summary>
        private static FieldType[,] m_typeCombination = new FieldType[39, 39];
        private object m_tag;                       // For individual reference

        // Static constructor
        static Field()
        {
            // create and initialize data structure
            FillTypeCombination();
        }

        /// <summary>
        /// Fills the table in passes whose order matters, since each later pass overwrites earlier
        /// cells. All pairs start as FIELD; the three table kinds then combine only with each
        /// other, giving ERROR against anything else; the diagonal keeps a type unchanged; UNKNOWN
        /// on either side yields the other type; last come the date group and the regexp group. For
        /// example, [UNKNOWN, TABLE] is set to ERROR by the table pass and back to TABLE by the
        /// UNKNOWN pass, while [AMOUNT, DATE] keeps FIELD.
        /// </summary>
        protected static void FillTypeCombination()
        {
            // set everything to Field
            for (FieldType i1 = FieldType.UNKNOWN, loopTo = (FieldType)m_typeCombination.GetUpperBound(0); i1 <= loopTo; i1++)
                for (FieldType i2 = FieldType.UNKNOWN, loopTo1 = (FieldType)m_typeCombination.GetUpperBound(1); i2 <= loopTo1; i2++)
                    m_typeCombination[(int)i1, (int)i2] = FieldType.FIELD;
            // table + ...
            for (FieldType i1 = FieldType.UNKNOWN, loopTo2 = (FieldType)m_typeCombination.GetUpperBound(0); i1 <= loopTo2; i1++)
            {
                for (FieldType i2 = FieldType.UNKNOWN, loopTo3 = (FieldType)m_typeCombination.GetUpperBound(1); i2 <= loopTo3; i2++)
                {
                    switch (i1)
                    {
                        // A TABLE row accepts any table kind and stays TABLE; every other column
                        // becomes ERROR here, though the UNKNOWN column is reset later.
                        case FieldType.TABLE:
                            {
                                switch (i2)
                                {
                                    case FieldType.INVOICEITEMS:
                                    case FieldType.USINVOICEITEMS:
                                    case FieldType.TABLE:
                                        {
                                            m_typeCombination[(int)i1, (int)i2] = FieldType.TABLE;
                                            break;
                                        }

                                    default:
                                        {
                                            m_typeCombination[(int)i1, (int)i2] = FieldType.ERROR;
                                            break;
                                        }
                                }

                                break;
                            }

                        // INVOICEITEMS keeps its own kind only when paired with itself; mixed with
                        // the other table kinds it falls back to the generic TABLE.
                        case FieldType.INVOICEITEMS:
                            {
                                switch (i2)
                                {
                                    case FieldType.INVOICEITEMS:
                                        {
                                            m_typeCombination[(int)i1, (int)i2] = FieldType.INVOICEITEMS;
                                            break;
                                        }

                                    case FieldType.TABLE:
                                    case FieldType.USINVOICEITEMS:
                                        {
                                            m_typeCombination[(int)i1, (int)i2] = FieldType.TABLE;
                                            break;
                                        }

                                    default:
                                        {
                                            m_typeCombination[(int)i1, (int)i2] = FieldType.ERROR;
                                            break;
                                        }
                                }

                                break;
                            }

                        // Mirrors the INVOICEITEMS row: equal kinds keep USINVOICEITEMS, mixed
                        // table kinds give TABLE.
                        case FieldType.USINVOICEITEMS:
                            {
                                switch (i2)
                                {
                                    case FieldType.INVOICEITEMS:
                                    case FieldType.TABLE:
                                        {
                                            m_typeCombination[(int)i1, (int)i2] = FieldType.TABLE;
                                            break;
                                        }

                                    case FieldType.USINVOICEITEMS:
                                        {
                                            m_typeCombination[(int)i1, (int)i2] = FieldType.USINVOICEITEMS;
                                            break;
                                        }

                                    default:
                                        {
                                            m_typeCombination[(int)i1, (int)i2] = FieldType.ERROR;
                                            break;
                                        }
                                }

                                break;
                            }

                        // Non-table rows against a table column give ERROR; their other cells keep
                        // FIELD from the first pass, e.g. [AMOUNT, TABLE] is ERROR and [AMOUNT,
                        // OCR] is FIELD.
                        default:
                            {
                                switch (i2)
                                {
                                    case FieldType.INVOICEITEMS:
                                    case FieldType.USINVOICEITEMS:
                                    case FieldType.TABLE:
                                        {
                                            m_typeCombination[(int)i1, (int)i2] = FieldType.ERROR;
                                            break;
                                        }
                                }

                                break;
                            }
                    }
                }
            }

            // ' => default
            for (FieldType i = FieldType.UNKNOWN, loopTo4 = (FieldType)m_typeCombination.GetUpperBound(0); i <= loopTo4; i++)
                m_typeCombination[(int)i, (int)i] = i;
            // ' default
            for (FieldType i = FieldType.UNKNOWN, loopTo5 = (FieldType)m_typeCombination.GetUpperBound(0); i <= loopTo5; i++)
            {
                // Runs after the table pass, so UNKNOWN paired with a table kind yields that table
                // kind rather than ERROR, and [UNKNOWN, UNKNOWN] stays UNKNOWN.
                m_typeCombination[(int)FieldType.UNKNOWN, (int)i] = i;
                m_typeCombination[(int)i, (int)FieldType.UNKNOWN] = i;
            }
            // ' date + ...
            for (FieldType i1 = FieldType.UNKNOWN, loopTo6 = (FieldType)m_typeCombination.GetUpperBound(0); i1 <= loopTo6; i1++)
            {
                for (FieldType i2 = FieldType.UNKNOWN, loopTo7 = (FieldType)m_typeCombination.GetUpperBound(1); i2 <= loopTo7; i2++)
                {
                    switch (i1)
                    {
                        // Dates of different kinds merge into plain DATE, and only equal kinds
                        // keep their own type. Cells outside the group are left as set above, e.g.
                        // [DATE, AMOUNT] stays FIELD and [DATE, UNKNOWN] stays DATE.
                        case FieldType.DATE:
                            {
                                switch (i2)
                                {
                                    case FieldType.DATE:
                                    case FieldType.INVOICEDATE:
                                    case FieldType.USINVOICEDATE:
                                        {
                                            m_typeCombination[(int)i1, (int)i2] = FieldType.DATE;
                                            break;
                                        }
                                }

                                break;
                            }

                        case FieldType.INVOICEDATE:
                            {
                                switch (i2)
                                {
                                    case FieldType.INVOICEDATE:
                                        {
                                            m_typeCombination[(int)i1, (int)i2] = FieldType.INVOICEDATE;
                                            break;
                                        }

                                    case FieldType.DATE:
                                    case FieldType.USINVOICEDATE:
                                        {
                                            m_typeCombination[(int)i1, (int)i2] = FieldType.DATE;
                                            break;
                                        }
                                }

                                break;
                            }

                        case FieldType.USINVOICEDATE:
                            {
                                switch (i2)
                                {
                                    case FieldType.DATE:
                                    case FieldType.INVOICEDATE:
                                        {
                                            m_typeCombination[(int)i1, (int)i2] = FieldType.DATE;
                                            break;
                                        }

                                    case FieldType.USINVOICEDATE:
                                        {
                                            m_typeCombination[(int)i1, (int)i2] = FieldType.USINVOICEDATE;
                                            break;
                                        }
                                }

                                break;
                            }
                    }
                }
            }
            // ' regexp + invoice order number
            for (FieldType i1 = FieldType.UNKNOWN, loopTo8 = (FieldType)m_typeCombination.GetUpperBound(0); i1 <= loopTo8; i1++)
            {
                for (FieldType i2 = FieldType.UNKNOWN, loopTo9 = (FieldType)m_typeCombination.GetUpperBound(1); i2 <= loopTo9; i2++)
                {
                    switch (i1)
                    {
                        // A regexp and an invoice order number merge to REGEXP; INVOICEORDERNUMBER
                        // survives only when paired with itself.
                        case FieldType.REGEXP:
                            {
                                switch (i2)
                                {
                                    case FieldType.REGEXP:
                                    case FieldType.INVOICEORDERNUMBER:
                                        {
                                            m_typeCombination[(int)i1, (int)i2] = FieldType.REGEXP;
                                            break;
                                        }
                                }

                                break;
                            }

                        case FieldType.INVOICEORDERNUMBER:
                            {
                                switch (i2)
                                {
                                    case FieldType.REGEXP:
                                        {
                                            m_typeCombination[(int)i1, (int)i2] = FieldType.REGEXP;
                                            break;
                                        }

                                    case FieldType.INVOICEORDERNUMBER:
                                        {
                                            m_typeCombination[(int)i1, (int)i2] = FieldType.INVOICEORDERNUMBER;
                                            break;
                                        }
                                }

                                break;
                            }
                    }
                }
            }
        }

        // Creates a new instance of IndexField/TableField from an XmlNode
        internal static Field Init(XmlNode fieldNode, ref ArrayList errorMessages, string name)
        {
            Field createdField;

            // Stored statically because the recursive helpers take no list parameter; the same
            // list object is kept, so messages they add reach the caller's list.
            m_errorMessages = errorMessages;
            // Used only in the betweenkeys error message.
            m_classTypeName = name;
            createdField = DetermineContents(fieldNode);

            // DetermineContents returns null for a firstof element with no named children, and
            // then nothing more is set.
            if (createdField is object)
            {
                // The element must have a name child, otherwise reading InnerText of the null
                // result throws.
                createdField.m_name = fieldNode.SelectSingleNode("name").InnerText;
                // Compares the exact runtime type name, so only an IndexField gets SetSubfields,
                // and only once, on the outermost result after all nested nodes were folded in.
                if (string.Compare(createdField.GetType().Name, "IndexField", false) == 0)
                    ((IndexField)createdField).SetSubfields();
            }
            return createdField;
        }

        // Determine contents of field (find out the field type from the node name)
        internal static Field DetermineContents(XmlNode fieldNode, Field fld = null)
        {
            XmlNode subNode;
            Field createdField;
            FieldType fieldType, curType;
            string xPathValue;

            // With no previous field the lookup row is UNKNOWN, which returns the node's own type
            // unchanged; with one, the row is the type merged so far.
            if (fld == null)
                curType = FieldType.UNKNOWN;
            else
                curType = fld.Type;
            xPathValue = fieldNode.Name;
            // The match on the element name is case-sensitive; any name not listed falls to the
            // default case.
            switch (xPathValue)
            {
                case "table":
                    {
                        // E.g. with fld null, [UNKNOWN, TABLE] is TABLE, CreateField makes a new
                        // TableField, and AddColumns fills it from this node.
                        fieldType = m_typeCombination[(int)curType, (int)FieldType.TABLE];
                        createdField = CreateField(fld, fieldType);
                        AddColumns(createdField, fieldNode);
                        break;
                    }

                case "invoiceitems":
                    {
                        fieldType = m_typeCombination[(int)curType, (int)FieldType.INVOICEITEMS];
                        createdField = CreateField(fld, fieldType);
                        AddColumns(createdField, fieldNode);
                        break;
                    }

                case "usinvoiceitems":
                    {
                        fieldType = m_typeCombination[(int)curType, (int)FieldType.USINVOICEITEMS];
                        createdField = CreateField(fld, fieldType);
                        AddColumns(createdField, fieldNode);
                        break;
                    }

                case "invoicetotals":
                    {
                        fieldType = m_typeCombination[(int)curType, (int)FieldType.INVOICETOTALS];
                        createdField = CreateField(fld, fieldType);
                        break;
                    }

                case "usinvoicetotals":
                    {
                        fieldType = m_typeCombination[(int)curType, (int)FieldType.USINVOICETOTALS];
                        createdField = CreateField(fld, fieldType);
                        break;
                    }

                case "simplebox":
                    {
                        fieldType = m_typeCombination[(int)curType, (int)FieldType.SIMPLEBOX];
                        createdField = CreateField(fld, fieldType);
                        break;
                    }

                case "structuredbox":
                    {
                        fieldType = m_typeCombination[(int)curType, (int)FieldType.STRUCTUREDBOX];
                        createdField = CreateField(fld, fieldType);
                        break;
                    }

                case "invoicenumber":
                    {
                        fieldType = m_typeCombination[(int)curType, (int)FieldType.INVOICENUMBER];
                        createdField = CreateField(fld, fieldType);
                        break;
                    }

                case "usinvoiceaccountnumber":
                    {
                        fieldType = m_typeCombination[(int)curType, (int)FieldType.USINVOICEACCOUNTNUMBER];
                        createdField = CreateField(fld, fieldType);
                        break;
                    }

                case "usinvoicenumber":
                    {
                        fieldType = m_typeCombination[(int)curType, (int)FieldType.USINVOICENUMBER];
                        createdField = CreateField(fld, fieldType);
                        break;
                    }

                case "usinvoiceponumber":
                    {
                        fieldType = m_typeCombination[(int)curType, (int)FieldType.USINVOICEPONUMBER];
                        createdField = CreateField(fld, fieldType);
                        break;
                    }

                case "checkboxgroup":
                    {
                        fieldType = m_typeCombination[(int)curType, (int)FieldType.CHECKBOXGROUP];
                        createdField = CreateField(fld, fieldType);
                        break;
                    }

                case "keyword":
                    {
                        fieldType = m_typeCombination[(int)curType, (int)FieldType.KEYWORD];
                        createdField = CreateField(fld, fieldType);
                        break;
                    }

                case "phrase":
                    {
                        fieldType = m_typeCombination[(int)curType, (int)FieldType.PHRASE];
                        createdField = CreateField(fld, fieldType);
                        break;
                    }

                // Both element names map to OCR, so the resulting field no longer tells them
                // apart.
                case "ocr":
                case "uschequesmicr":
                    {
                        fieldType = m_typeCombination[(int)curType, (int)FieldType.OCR];
                        createdField = CreateField(fld, fieldType);
                        break;
                    }

                case "wordset":
                    {
                        fieldType = m_typeCombination[(int)curType, (int)FieldType.WORDSET];
                        createdField = CreateField(fld, fieldType);
                        break;
                    }

                case "usinvoicetotal":
                    {
                        fieldType = m_typeCombination[(int)curType, (int)FieldType.USINVOICETOTAL];
                        createdField = CreateField(fld, fieldType);
                        break;
                    }

                case "followingpage":
                    {
                        fieldType = m_typeCombination[(int)curType, (int)FieldType.FOLLOWINGPAGE];
                        createdField = CreateField(fld, fieldType);
                        break;
                    }

                case "invoicedate":
                    {
                        fieldType = m_typeCombination[(int)curType, (int)FieldType.INVOICEDATE];
                        createdField = CreateField(fld, fieldType);
                        break;
                    }

                case "usinvoicedate":
                    {
                        fieldType = m_typeCombination[(int)curType, (int)FieldType.USINVOICEDATE];
                        createdField = CreateField(fld, fieldType);
                        break;
                    }

                case "date":
                    {
                        fieldType = m_typeCombination[(int)curType, (int)FieldType.DATE];
                        createdField = CreateField(fld, fieldType);
                        break;
                    }

                case "daterange":
                    {
                        fieldType = m_typeCombination[(int)curType, (int)FieldType.DATERANGE];
                        createdField = CreateField(fld, fieldType);
                        break;
                    }

                case "invoiceordernumber":
                    {
                        fieldType = m_typeCombination[(int)curType, (int)FieldType.INVOICEORDERNUMBER];
                        createdField = CreateField(fld, fieldType);
                        break;
                    }

                case "regexp":
                    {
                        fieldType = m_typeCombination[(int)curType, (int)FieldType.REGEXP];
                        createdField = CreateField(fld, fieldType);
                        break;
                    }

                case "address":
                    {
                        fieldType = m_typeCombination[(int)curType, (int)FieldType.ADDRESS];
                        createdField = CreateField(fld, fieldType);
                        break;
                    }

                case "usaddress":
                    {
                        fieldType = m_typeCombination[(int)curType, (int)FieldType.USADDRESS];
                        createdField = CreateField(fld, fieldType);
                        break;
                    }

                // Both element names map to AMOUNT, so the resulting field no longer tells them
                // apart.
                case "amount":
                case "uschequescar":
                    {
                        fieldType = m_typeCombination[(int)curType, (int)FieldType.AMOUNT];
                        createdField = CreateField(fld, fieldType);
                        break;
                    }

                case "barcode":
                    {
                        fieldType = m_typeCombination[(int)curType, (int)FieldType.BARCODE];
                        createdField = CreateField(fld, fieldType);
                        // The barcodetype child is optional; without it m_barcodeType keeps its
                        // current value, which is empty for a newly created field.
                        var xmlElement = (XmlElement)fieldNode.SelectSingleNode("barcodetype");
                        if (xmlElement is object)
                        {
                            createdField.m_barcodeType = xmlElement.InnerText;
                            // Names containing PDF 417, Data Matrix or QR Code get a suffix, e.g.
                            // "QR Code" becomes "QR Code (2D)"; the check is case-sensitive and
                            // other names are kept as they are.
                            if (createdField.m_barcodeType.Contains("PDF 417") || createdField.m_barcodeType.Contains("Data Matrix") || createdField.m_barcodeType.Contains("QR Code"))
                                createdField.m_barcodeType = createdField.m_barcodeType + " (2D)";
                        }

                        break;
                    }

                case "inhouseaddressee":
                    {
                        fieldType = m_typeCombination[(int)curType, (int)FieldType.INHOUSEADDRESSEE];
                        createdField = CreateField(fld, fieldType);
                        break;
                    }

                case "pixelcount":
                    {
                        fieldType = m_typeCombination[(int)curType, (int)FieldType.PIXELCOUNT];
                        createdField = CreateField(fld, fieldType);
                        break;
                    }

                case "itemcount":
                    {
                        fieldType = m_typeCombination[(int)curType, (int)FieldType.ITEMCOUNT];
                        createdField = CreateField(fld, fieldType);
                        break;
                    }

                case "pagenumber":
                    {
                        fieldType = m_typeCombination[(int)curType, (int)FieldType.PAGENUMBER];
                        createdField = CreateField(fld, fieldType);
                        break;
                    }

                case "fuzzydb":
                    {
                        fieldType = m_typeCombination[(int)curType, (int)FieldType.FUZZYDB];
                        createdField = CreateField(fld, fieldType);
                        // Adds one subfield per line of the dboutputcolumns child; the same call
                        // serves the vendor kinds below.
                        SetSubfieldsFuzzyDB(createdField, fieldNode, fieldType);
                        break;
                    }

                case "invoicevendor":
                    {
                        fieldType = m_typeCombination[(int)curType, (int)FieldType.INVOICEVENDOR];
                        createdField = CreateField(fld, fieldType);
                        SetSubfieldsFuzzyDB(createdField, fieldNode, fieldType);
                        break;
                    }

                case "usinvoicevendor":
                    {
                        fieldType = m_typeCombination[(int)curType, (int)FieldType.USINVOICEVENDOR];
                        createdField = CreateField(fld, fieldType);
                        SetSubfieldsFuzzyDB(createdField, fieldNode, fieldType);
                        break;
                    }

                case "link":
                case "customoperator":
                    {
                        // Takes the first child element that has a name child and parses it with
                        // the same previous field, so the wrapper adds no type of its own.
                        subNode = fieldNode.SelectSingleNode("*[name]");
                        if (subNode is null)
                        {
                            // Falls back to a fresh IndexField of type FIELD, dropping any field
                            // passed in fld.
                            m_errorMessages.Add("Link/Customoperator: Name of subnode missing");
                            createdField = new IndexField();
                            createdField.m_type = FieldType.FIELD;
                        }
                        else
                            createdField = DetermineContents(subNode, fld);
                        // Only the link wrapper sets the flag; customoperator leaves it as it was.
                        // The flag lands on whatever the nested node produced, which may be the
                        // previous field passed in.
                        if (string.Compare(fieldNode.Name, "link", false) == 0)
                            createdField.m_link = true;
                        break;
                    }

                case "keyvalue":
                    {
                        // Only the first element inside valuenode is parsed; the keyvalue element
                        // itself contributes no type.
                        subNode = fieldNode.SelectSingleNode("valuenode/*");
                        if (subNode is null)
                        {
                            m_errorMessages.Add("KeyValue: valuenode missing");
                            createdField = new IndexField();
                            createdField.m_type = FieldType.FIELD;
                        }
                        else
                            createdField = DetermineContents(subNode, fld);
                        break;
                    }

                case "firstof":
                    {
                        // Folds every named child into one field through the combination table.
                        createdField = DetermineFromFirstOf(fieldNode, curType, fld);
                        // Null only when there are no named children and no previous field, since
                        // DetermineFromFirstOf then returns fld unchanged.
                        if (createdField is null)
                            m_errorMessages.Add("FirstOf: subfield missing");
                        break;
                    }

                case "betweenkeys":
                    {
                        subNode = fieldNode.SelectSingleNode("valuenode/*");
                        // Unlike keyvalue, a betweenkeys without a valuenode still gets a typed
                        // field, BETWEENKEYS merged with the current type. Its error message names
                        // the class/type given to Init.
                        if (subNode is null)
                        {
                            fieldType = m_typeCombination[(int)curType, (int)FieldType.BETWEENKEYS];
                            createdField = CreateField(fld, fieldType);
                            m_errorMessages.Add("Class/Type: " + m_classTypeName + ", Betweenkeys: valuenode missing");
                        }
                        else
                            createdField = DetermineContents(subNode, fld);
                        break;
                    }

                default:
                    {
                        // An unrecognised element name discards fld and gives a new IndexField of
                        // type FIELD, without adding any error message.
                        createdField = new IndexField();
                        createdField.m_type = FieldType.FIELD;
                        break;
                    }
            }

            return createdField;
        }

        // Determine contents of fieldNode (if multiple index entries with the same name
        // are present, field is returned of the highest priority)
        private static Field DetermineFromFirstOf(XmlNode fieldNode, FieldType curType, Field fld)
        {
            Field createdField;

            {
                // Each child that has a name child is parsed in document order with the result of
                // the one before, so the final type is a left fold through m_typeCombination.
                // Example: invoicedate then date first gives INVOICEDATE, then [INVOICEDATE, DATE]
                // = DATE on the same IndexField object.
                var withBlock = fieldNode.SelectNodes("*[name]");
                foreach (XmlNode subNode in withBlock)
                    fld = DetermineContents(subNode, fld);
            }
            // With no matching children this is the incoming fld, which may be null.
            createdField = fld;
            return createdField;
        }

        // Create a field with subclass according to field type
        private static Field CreateField(Field oldFld, FieldType newType)
        {
            Field createdField;

            // A new object is built only when there is no field yet: table kinds get a TableField,
            // and every other type, including ERROR and FIELD, gets an IndexField.
            if (oldFld is null)
            {
                if (newType == FieldType.TABLE | newType == FieldType.INVOICEITEMS | newType == FieldType.USINVOICEITEMS)
                    createdField = new TableField(newType);
                else
                    createdField = new IndexField(newType);
            }
            else if (newType == FieldType.TABLE | newType == FieldType.INVOICEITEMS | newType == FieldType.USINVOICEITEMS)
            {
                // An existing IndexField can't become a table kind, so a plain Field with type
                // UNKNOWN and no name replaces it; any other existing object is retyped in place.
                if (string.Compare(oldFld.GetType().Name, "IndexField", false) == 0)
                    createdField = new Field();
                else
                {
                    oldFld.m_type = newType;
                    createdField = oldFld;
                }
            }
            else if (string.Compare(oldFld.GetType().Name, "TableField", false) == 0)
                createdField = new Field();
            else
            {
                // Non-table types reuse the old object with its new type, e.g. an IndexField of
                // INVOICEDATE becomes DATE. A TableField given a non-table type, such as ERROR
                // from [TABLE, AMOUNT], is instead replaced just above by a plain Field of type
                // UNKNOWN.
                oldFld.m_type = newType;
                createdField = oldFld;
            }
            return createdField;
        }

        // Add a subfield with the given value according to fld.Type
        private static void AddSingleSubfield(Field fld, string value)
        {
            // Only an IndexField takes the value; for any other runtime type the call does
            // nothing.
            if (string.Compare(fld.GetType().Name, "IndexField", false) == 0)
                ((IndexField)fld).AddSingleSubfield(value);
        }

        // Set subfield-structure of field type fuzzydb, invoicevendor and usinvoicevendor depending
        // upon node structure of fieldNode
        private static void SetSubfieldsFuzzyDB(Field fld, XmlNode node, FieldType type)
        {
            string fuzzycolumns;
            ArrayList subs;
            string sub;
            IndexField indexFld;

            // Only the fuzzy database and vendor kinds are handled. The cast below requires fld to
            // be an IndexField and throws for a plain Field.
            if (type == FieldType.FUZZYDB | type == FieldType.INVOICEVENDOR | type == FieldType.USINVOICEVENDOR)
            {
                indexFld = (IndexField)fld;
                fuzzycolumns = node.SelectSingleNode("dboutputcolumns").InnerText;            // note: notnull
                // An empty column list adds no subfields.
                if (string.Compare(fuzzycolumns, "", false) != 0)
                {
                    // Each line becomes one subfield in order, e.g. "Name\nCity" adds Name and
                    // then City.
                    subs = SubstringsSeparatedBy(fuzzycolumns, "\n");
                    foreach (var currentSub in subs)
                    {
                        sub = Conversions.ToString(currentSub);
                        indexFld.AddSingleSubfield(sub);
                    }
                }
            }
        }

        // Separate subsequent parts of a string delimited by linebreaks (delimiter as a new
        // parameter to be able to use '\n')
        private static ArrayList SubstringsSeparatedBy(string str, string delimiter)
        {
            ArrayList substrings = new ArrayList();
            int currentIndex = 0;
            int nextLineDelimiter = 0;
            // Pieces before a delimiter are trimmed, but the piece after the last delimiter is
            // not; consecutive delimiters give empty strings and a trailing delimiter adds
            // nothing. E.g. "a \n\n b" gives "a", "" and " b", and "x\r\ny" gives "x" and "y"
            // because Trim drops the \r.
            while (true)
            {
                // ' find next delimiter
                nextLineDelimiter = str.IndexOf(delimiter, currentIndex);
                // IndexOf returns -1 once no delimiter remains at or after currentIndex, which
                // ends the loop.
                if (nextLineDelimiter == -1)
                    break;
                // ' save substring
                substrings.Add(str.Substring(currentIndex, nextLineDelimiter - currentIndex).Trim());
                // ' start looking from beyond the position found
                currentIndex = nextLineDelimiter + delimiter.Length;
            }
            // ' return the remaining string if anything left
            if (currentIndex < str.Length)
                substrings.Add(str.Substring(currentIndex));
            return substrings;
        }

        // Add columns (with type names) to field type table, invoiceitems, usinvoiceitems depending
        // upon node structure of fieldNode
        private static void AddColumns(Field fld, XmlNode fieldNode)
        {
            // Only a TableField receives columns, so a plain Field from an incompatible merge gets
            // none. The static error list is passed so column errors reach Init's list.
            if (string.Compare(fld.GetType().Name, "TableField", false) == 0)
                ((TableField)fld).AddColumns(fieldNode, ref m_errorMessages);
        }

        /// <summary>
        /// Type starts as UNKNOWN, so a plain Field used as the previous field in a later merge
        /// acts like no previous type; m_name stays null until Init sets it.
        /// </summary>
        public Field()
        {
            m_type = FieldType.UNKNOWN;
            m_link = false; // Just default
            m_barcodeType = string.Empty;
        }

        public override string ToString()
        {
            // Returns null when Init has not set the name.
            return m_name;
        }

        public string Name
        {
            get
            {
                return m_name;
            }
        }

        /// <summary>
        /// Read by DetermineContents as the table row when a further node is merged into this
        /// field.
        /// </summary>
        public FieldType Type
        {
            get
            {
                return m_type;
            }
        }


        // ' For individual reference
        public object Tag
        {
            get
            {
                return m_tag;
            }
            set
            {
                m_tag = value;
            }
        }

        // IPX Link-Flag
        public bool Link
        {
            // True when the field was reached through a link element at any nesting level.
            get
            {
                return m_link;
            }
        }

        // For new documents: barcodes can be of type "1D" or "2D"
        public string BarcodeType
        {
            get
            {
                return m_barcodeType;
            }
        }

        // ' True for table and invoiceitems fields
        public bool IsTabularField()
        {
            bool tableOrInvItems;
            // The result is computed from m_type alone, and only the three table kinds return true.
            if (m_type == FieldType.TABLE | m_type == FieldType.INVOICEITEMS | m_type == FieldType.USINVOICEITEMS)
                tableOrInvItems = true;
            else
                tableOrInvItems = false;
            return tableOrInvItems;
        }

        // ' for error handling
        private static ArrayList m_errorMessages;
        /// <summary>
        /// Set by Init together with m_errorMessages and used only in the betweenkeys error text.
        /// Both are static, so a later Init call replaces them for all parsing that follows.
        /// </summary>
        private static string m_classTypeName;
    }
}

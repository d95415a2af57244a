/*
 * Models one index field as its FieldType plus an ordered list of subfield name strings. A caller
 * constructs it, usually with a type, and then calls SetSubfields, which appends the names fixed
 * for that type through AddSingleSubfield. TableField.AddColumns follows this order for each table
 * column: it sets the name, then calls SetSubfields. Subfields hands out the same list the field
 * fills, so it is the field's only store of subfield names.
 */
using System.Collections;

namespace DrabeTix.Runtime.Design.Ipx
{
    /// <summary>
    /// Summary description for IndexField.
    /// </summary>
    public class IndexField : Field
    {
        /// <summary>
        /// subfields assigned to this field
        /// </summary>
        internal ArrayList m_subfields;

        /// <summary>
        /// Default constructor
        /// </summary>
        public IndexField() : base()
        {
            // Both constructors run this line, because the typed one chains through this(), so
            // m_subfields is never null after construction.
            m_subfields = new ArrayList();
        }

        /// <summary>
        /// Constructor that ables easy creation of IndexFields
        /// </summary>
        /// <param name="type"></param>
        public IndexField(FieldType type) : this()
        {
            // This runs after this() has run, so the list already exists when the type is set; the
            // type alone does not fill subfields until SetSubfields is called.
            m_type = type;
        }

        /// <summary>
        /// return all subfields in an ArrayList
        /// </summary>
        /// <remarks>
        /// no recursive recources
        /// </remarks>
        public ArrayList Subfields
        {
            get
            {
                // Returns the live list rather than a copy, so anything a caller adds or removes
                // changes this field's subfields directly.
                return m_subfields;
            }
        }

        /// <summary>
        /// With the information of the documenttype set the subfields for this index
        /// </summary>
        internal void SetSubfields()
        {
            // Appends without clearing m_subfields, so a second call duplicates the names: an
            // ADDRESS field called twice holds 18 entries, not 9. Names land in Subfields in the
            // order of the calls below.
            switch (m_type)
            {
                case FieldType.ADDRESS:
                    AddSingleSubfield("nameline");
                    AddSingleSubfield("firstname");
                    AddSingleSubfield("lastname");
                    AddSingleSubfield("streetline");
                    AddSingleSubfield("streetname");
                    AddSingleSubfield("streetnumber");
                    AddSingleSubfield("cityline");
                    AddSingleSubfield("zipcode");
                    AddSingleSubfield("city");
                    break;
                case FieldType.USADDRESS:
                    AddSingleSubfield("attention");
                    AddSingleSubfield("firstname");
                    AddSingleSubfield("lastname");
                    AddSingleSubfield("recipient");
                    AddSingleSubfield("deliveryline");
                    AddSingleSubfield("deliverynumber");
                    AddSingleSubfield("deliveryname");
                    AddSingleSubfield("secondarydeliveryunit");
                    AddSingleSubfield("lastline");
                    AddSingleSubfield("postoffice");
                    AddSingleSubfield("usstate");
                    AddSingleSubfield("zipcode");
                    break;
                case FieldType.AMOUNT:
                    AddSingleSubfield("rawamount");
                    AddSingleSubfield("currency");
                    AddSingleSubfield("major");
                    AddSingleSubfield("minor");
                    break;
                case FieldType.BARCODE:
                    AddSingleSubfield("type");
                    break;
                case FieldType.DATE:
                case FieldType.INVOICEDATE:
                case FieldType.USINVOICEDATE:
                    AddSingleSubfield("day");
                    AddSingleSubfield("month");
                    AddSingleSubfield("year");
                    break;
                // A date range is flattened into eight names: each end has a whole-date name plus
                // three parts joined with a double underscore, e.g. "fromdate__day".
                case FieldType.DATERANGE:
                    AddSingleSubfield("fromdate");
                    AddSingleSubfield("fromdate__day");
                    AddSingleSubfield("fromdate__month");
                    AddSingleSubfield("fromdate__year");
                    AddSingleSubfield("todate");
                    AddSingleSubfield("todate__day");
                    AddSingleSubfield("todate__month");
                    AddSingleSubfield("todate__year");
                    break;
                case FieldType.INHOUSEADDRESSEE:
                    AddSingleSubfield("firstname");
                    AddSingleSubfield("lastname");
                    AddSingleSubfield("department");
                    break;
                case FieldType.PIXELCOUNT:
                    AddSingleSubfield("rawvalue");
                    break;
                case FieldType.REGEXP:
                case FieldType.INVOICEORDERNUMBER:
                    AddSingleSubfield("rawvalue");
                    break;
                case FieldType.ITEMCOUNT:
                    AddSingleSubfield("rawvalue");
                    break;
                case FieldType.INVOICETOTALS:
                case FieldType.USINVOICETOTALS:
                    // These six names start with capitals, unlike every other case; string
                    // equality on them is case-sensitive, so "vatrate" would not match.
                    AddSingleSubfield("VatRate");
                    AddSingleSubfield("NetAmount");
                    AddSingleSubfield("TotalAmount");
                    AddSingleSubfield("VatAmount");
                    AddSingleSubfield("Currency");
                    AddSingleSubfield("Expenses");
                    break;
                case FieldType.PAGENUMBER:
                    AddSingleSubfield("count");
                    AddSingleSubfield("number");
                    break;
                // The types listed here get no subfields, exactly like the default branch, which
                // also covers UNKNOWN, FIELD, OCR, KEYWORD and the other unlisted members.
                case FieldType.BETWEENKEYS:
                case FieldType.FUZZYDB:
                case FieldType.INVOICEVENDOR:
                case FieldType.USINVOICEVENDOR:
                case FieldType.USINVOICETOTAL:
                case FieldType.FOLLOWINGPAGE:
                case FieldType.TABLE:
                case FieldType.INVOICEITEMS:
                default:
                    break;
            }
        }

        /// <summary>
        /// Add one field to the subfield collection
        /// </summary>
        /// <param name="value"></param>
        internal void AddSingleSubfield(string value)
        {
            // Adds as-is, with no check for duplicates or null, since ArrayList accepts both.
            m_subfields.Add(value);
        }
    }
}

/*
 * Enumerates the kinds of field a document type can define. IndexField.SetSubfields switches on
 * these values to choose subfield names, and some values, such as TABLE or FUZZYDB, yield none.
 * Members take implicit ordinals from zero, so inserting one renumbers every later member.
 */
namespace DrabeTix.Runtime.Design.Ipx
{
    public enum FieldType
    {
        UNKNOWN,
        FIELD,
        ERROR,
        ADDRESS,
        USADDRESS,
        AMOUNT,
        BARCODE,
        BETWEENKEYS,
        DATE,
        FUZZYDB,
        INHOUSEADDRESSEE,
        PIXELCOUNT,
        REGEXP,
        SIMPLEBOX,
        STRUCTUREDBOX,
        INVOICENUMBER,
        USINVOICEACCOUNTNUMBER,
        USINVOICENUMBER,
        USINVOICEPONUMBER,
        CHECKBOXGROUP,
        KEYWORD,
        PHRASE,
        OCR,
        WORDSET,
        INVOICEDATE,
        USINVOICEDATE,
        INVOICEORDERNUMBER,
        INVOICEVENDOR,
        USINVOICEVENDOR,
        USINVOICETOTAL,
        FOLLOWINGPAGE,
        INVOICETOTALS,
        USINVOICETOTALS,
        ITEMCOUNT,
        TABLE,
        INVOICEITEMS,
        PAGENUMBER,
        DATERANGE,
        USINVOICEITEMS
    }
}

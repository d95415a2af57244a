/*
 * Gathers the names used for invoice cloud results: top-level field names, names of fields inside
 * line items, and further names for freight, customs and origin data. The class adds no members of
 * its own beyond these names. Some item names are derived at run time from VatCategoryName members
 * through ToString, paired with a rate name made by adding a suffix.
 */
using DrabeTix.Data.Xml;

using static Bob.BobTaxBlock;

namespace Bob
{
    public class BobInvoiceCloudResult : BobCloudResult
    {
        #region Top level element names

        /// <summary>
        /// Top-level names are const, so their values are compiled into every assembly that uses
        /// them; a changed value needs those callers to be recompiled.
        /// </summary>
        public const string Name_InvoiceNumber = "InvoiceNumber";
        public const string Name_InvoiceDate = "InvoiceDate";
        public const string Name_InvoiceDeliveryDate = "InvoiceDeliveryDate";
        public const string Name_InvoicePartners = "InvoicePartners";
        public const string Name_ESRNumber = "ESRNumber";
        public const string Name_IBANNumber = "IBANNumber";
        public const string Name_InvoiceDeliveryNote = "InvoiceDeliveryNote";
        public const string Name_VendorTaxNumber = "VendorTaxNumber";
        public const string Name_InvoiceRequesterEmail = "InvoiceRequesterEmail";
        public const string Name_PONumber = "PONumber";
        public const string Name_DownPayment = "DownPayment";
        public const string Name_KIDNumber = "KIDNumber";
        public const string Name_TaxInvoice = "TaxInvoice";
        public const string Name_SplitPayment = "SplitPayment";
        public const string Name_SwissQRCode = "SwissQRCode";
        public const string Name_PortugueseQRCode = "PortugueseQRCode";
        public const string Name_LeasingClassification = "LeasingClassification";
        public const string Name_LeasingContractNumber = "LeasingContractNumber";
        public const string Name_InvoiceGstPartnerNumber = "InvoiceGstPartnerNumber";
        public const string Name_InvoicePlaceOfSupply = "InvoicePlaceOfSupply";
        public const string Name_RecipientTaxNumber = "RecipientTaxNumber";
        public const string Name_SecureRecipientTaxNumber = "SecureRecipientTaxNumber";
        public const string Name_SecureVendorTaxNumber = "SecureVendorTaxNumber";
        /// <summary>
        /// The member name and its value differ: the datapool name is "InvoiceAmountBlock".
        /// </summary>
        public const string Name_AmountBlock = "InvoiceAmountBlock";
        public const string Name_FreightOrder = "FreightOrder";
        public const string Name_FreightSettlement = "FreightSettlement";
        public const string Name_WayBill = "WayBill";
        public const string Name_AirWayBill = "AirWayBill";
        public const string Name_SESNumber = "SESNumber";
        public const string Name_InvoiceCategory = "InvoiceCategory";
        public const string Name_InvoiceContractNo = "InvoiceContractNo";
        public const string Name_InvoiceDateOriginalInvoice = "InvoiceDateOriginalInvoice";
        public const string Name_InvoiceNumberOriginalInvoice = "InvoiceNumberOriginalInvoice";
        public const string Name_InvoiceRevisionDate = "InvoiceRevisionDate";
        public const string Name_InvoiceRevisionNumber = "InvoiceRevisionNumber";
        public const string Name_InvoiceRevisionDateOfCorrectionInvoice = "InvoiceRevisionDateOfCorrectionInvoice";
        public const string Name_InvoiceRevisionNumberOfCorrectionInvoice = "InvoiceRevisionNumberOfCorrectionInvoice";
        public const string Name_InvoiceCode = "InvoiceCode";
        public const string Name_InvoiceSecretCode1 = "InvoiceSecretCode1";
        public const string Name_InvoiceSecretCode2 = "InvoiceSecretCode2";
        public const string Name_InvoiceSecretCode3 = "InvoiceSecretCode3";
        public const string Name_InvoiceSecretCode4 = "InvoiceSecretCode4";
        public const string Name_IndiaQRCode = "IndiaQRCode";
        public const string Name_Items = "Items";
        /// <summary>
        /// These names keep the address lists, matchers and attributes of both invoice partners
        /// apart, so recipient and supplier data never share a field name.
        /// </summary>
        public const string Name_RecipientAddresses = "RecipientAddresses";
        public const string Name_SupplierAddresses = "SupplierAddresses";
        public const string Name_RecipientMatcher = "RecipientMatcher";
        public const string Name_SupplierMatcher = "SupplierMatcher";
        public const string Name_RecipientAttributes = "RecipientAttributes";
        public const string Name_SupplierAttributes = "SupplierAttributes";

        #endregion Top level element names

        #region Item element names

        /// <summary>
        /// Appended to a tax category name to form its rate field's name. Static fields are
        /// initialized in textual order, so this field must stay above the _Rate names. If it moved
        /// below them, each rate name would equal its category name.
        /// </summary>
        private static readonly string rateSuffix = "_Rate";
        /// <summary>
        /// Item names are public static fields, not const, so they are read at run time and can be
        /// reassigned; the tax names below could not be const because they come from ToString.
        /// </summary>
        public static string Itemname_Amount = "Amount";
        public static string Itemname_CarPlate = "CarPlate";
        /// <summary>
        /// Two values differ from their member names: Itemname_Description holds "ItemDescription"
        /// and Itemname_Qualifier holds "ItemQualifier".
        /// </summary>
        public static string Itemname_Description = "ItemDescription";
        public static string Itemname_DriverName = "DriverName";
        /// <summary>
        /// This item value equals the top-level Name_LeasingContractNumber, as Itemname_PONumber
        /// equals Name_PONumber, so the same name appears at both levels.
        /// </summary>
        public static string Itemname_LeasingContractNumber = "LeasingContractNumber";
        public static string Itemname_MaterialNumber = "MaterialNumber";
        public static string Itemname_PONumber = "PONumber";
        public static string Itemname_Quantity = "Quantity";
        public static string Itemname_Qualifier = "ItemQualifier";
        public static string Itemname_Text = "Text";
        public static string Itemname_Unit = "Unit";
        public static string Itemname_UnitPrice = "UnitPrice";
        public static string Itemname_VatAmount = "VatAmount";
        public static string Itemname_VatRate = "VatRate";
        /// <summary>
        /// Each category name is followed by its rate name built from it, e.g. a category value "X"
        /// gets rate "X_Rate"; the category line must come first so its value exists when the rate
        /// is built.
        /// </summary>
        public static string Itemname_CA_GST = VatCategoryName.CA_GST.ToString();
        public static string Itemname_CA_GST_Rate = Itemname_CA_GST + rateSuffix;
        public static string Itemname_CA_PST = VatCategoryName.CA_PST.ToString();
        public static string Itemname_CA_PST_Rate = Itemname_CA_PST + rateSuffix;
        public static string Itemname_CA_HST = VatCategoryName.CA_HST.ToString();
        public static string Itemname_CA_HST_Rate = Itemname_CA_HST + rateSuffix;
        public static string Itemname_IN_CGST = VatCategoryName.IN_CGST.ToString();
        public static string Itemname_IN_CGST_Rate = Itemname_IN_CGST + rateSuffix;
        public static string Itemname_IN_IGST = VatCategoryName.IN_IGST.ToString();
        public static string Itemname_IN_IGST_Rate = Itemname_IN_IGST + rateSuffix;
        public static string Itemname_IN_SGST = VatCategoryName.IN_SGST.ToString();
        public static string Itemname_IN_SGST_Rate = Itemname_IN_SGST + rateSuffix;
        public static string Itemname_IN_TCS = VatCategoryName.IN_TCS.ToString();
        public static string Itemname_IN_TCS_Rate = Itemname_IN_TCS + rateSuffix;

        #endregion Item element names

        #region Field element names
        /// <summary>
        /// These field names are const again; the freight, way bill and SES values repeat the
        /// top-level Name_ constants as separate members, and FreightSettlementItem adds an
        /// item-level name.
        /// </summary>
        public const string Itemname_FreightOrder = "FreightOrder";
        public const string Itemname_FreightSettlement = "FreightSettlement";
        public const string Itemname_FreightSettlementItem = "FreightSettlementItem";
        public const string Itemname_WayBill = "WayBill";
        public const string Itemname_AirWayBill = "AirWayBill";
        public const string Itemname_SESNumber = "SESNumber";
        /// <summary>
        /// Origin, customs declaration and serial number names have no top-level counterpart here.
        /// </summary>
        public const string Itemname_CountryOfOrigin = "CountryOfOrigin";
        public const string Itemname_CountryOfOriginDigitalCode = "CountryOfOriginDigitalCode";
        public const string Itemname_CustomsDeclarationNumber = "CustomsDeclarationNumber";
        public const string Itemname_SerialNumber = "SerialNumber";
        #endregion Field element names
    }
}

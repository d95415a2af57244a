/*
 * An extension method fills a PracticeManager with a fixed catalogue of practices in one pass,
 * guarded by the manager's iccRegistered flag so that repeat calls do nothing. Most entries are
 * typed Practice subclasses built with the same name and id under the "ICC" group. Six plain
 * Practice instances go under "ICC-CA", six entries are registered from name, id and group strings
 * under "PO", and a final block mixes "Generic" and "ICC" entries. Each Register call also passes
 * a bool whose value is chosen per entry. The flag is read first and written last, so completion
 * is recorded only once every Register call has returned.
 */
namespace DalmeVia.Common
{
  /// <summary>
  /// Static holder for the extension; it keeps no state of its own, and the only state it touches
  /// is the manager's iccRegistered flag.
  /// </summary>
  public static class PracticeManagerICC
  {
    /// <summary>
    /// Called as manager.RegisterICC(); value is dereferenced at once, so a null manager throws
    /// NullReferenceException instead of being skipped.
    /// </summary>
    public static void RegisterICC(this PracticeManager value)
    {
      // Early exit makes the call idempotent: a first call on a fresh manager runs every Register
      // below and sets the flag at the end, and a second call returns here without registering
      // anything twice. If a Register call throws partway, the flag stays false and the next call
      // starts again from the first entry.
      if (value.iccRegistered)
        return;

      // Group names shared by the blocks below: "ICC" labels the main invoice fields, the item
      // entries and two of the last block, while "ICC-CA" labels only the six GST, PSTQST and HST
      // entries.
      const string icc = "ICC";
      const string iccCanada = "ICC-CA";

      // Every practice from here to InvoicePayerAddress is built with equal name and id and group
      // icc. The bool passed to Register differs per entry, for example true for
      // ESRReferenceNumber, the amounts and the Remit and Ship fields, and false for CompanyCode,
      // the QR-code entries, the VatID and SecretCode families, InvoiceCode and others. When
      // adding a similar entry, copy the value used by its neighbours rather than assuming a
      // default.
      value.Register(new CompanyCodePractice("CompanyCode", "CompanyCode", icc), false);
      value.Register(new ESRReferenceNumberPractice("ESRReferenceNumber", "ESRReferenceNumber", icc), true);
      value.Register(new IndiaQRCodePractice("IndiaQRCode", "IndiaQRCode", icc), false);
      value.Register(new IndiaQRCodeIrnNumberPractice("IndiaQRCodeIrnNumber", "IndiaQRCodeIrnNumber", icc), false);
      value.Register(new IndiaQRCodeSignatureVerifiedPractice("IndiaQRCodeSignatureVerified", "IndiaQRCodeSignatureVerified", icc), false);
      value.Register(new SwissQRCodePractice("SwissQRCode", "SwissQRCode", icc), false);
      value.Register(new SwissQRCodeIBANPractice("SwissQRCodeIBAN", "SwissQRCodeIBAN", icc), false);
      value.Register(new SwissQRCodeReferencePractice("SwissQRCodeReference", "SwissQRCodeReference", icc), false);
      value.Register(new SwissQRCodeBillInformationPractice("SwissQRCodeBillInformation", "SwissQRCodeBillInformation", icc), false);
      value.Register(new PortugueseQRCodePractice("PortugueseQRCode", "PortugueseQRCode", icc), false);
      value.Register(new PortugueseQRCodeATCUDPractice("PortugueseQRCodeATCUD", "PortugueseQRCodeATCUD", icc), false);
      value.Register(new InvoiceCurrencyPractice("InvoiceCurrency", "InvoiceCurrency", icc), true);
      value.Register(new InvoiceCreditMemoPractice("InvoiceCreditMemo", "InvoiceCreditMemo", icc), false);
      value.Register(new InvoiceDatePractice("InvoiceDate", "InvoiceDate", icc), true);
      value.Register(new SystemPractice("System", "System", icc), false);
      value.Register(new InvoiceDeliveryDatePractice("InvoiceDeliveryDate", "InvoiceDeliveryDate", icc), true);
      value.Register(new InvoiceNumberPractice("InvoiceNumber", "InvoiceNumber", icc), true);
      value.Register(new InvoicePaymentReferencePractice("InvoicePaymentReference", "InvoicePaymentReference", icc), true);
      value.Register(new InvoiceOrderNumberPractice("InvoiceOrderNumber", "InvoiceOrderNumber", icc), true);
      value.Register(new InvoiceDeliveryNotePractice("InvoiceDeliveryNote", "InvoiceDeliveryNote", icc), true);
      value.Register(new InvoiceRequesterEmailPractice("InvoiceRequesterEmail", "InvoiceRequesterEmail", icc), false);
      value.Register(new InvoiceNetAmountPractice("InvoiceNetAmount", "InvoiceNetAmount", icc), true);
      value.Register(new TaxInvoicePractice("TaxInvoice", "TaxInvoice", icc), true);
      value.Register(new SplitPaymentPractice("SplitPayment", "SplitPayment", icc), true);
      value.Register(new InvoiceTotalAmountPractice("InvoiceTotalAmount", "InvoiceTotalAmount", icc), true);
      value.Register(new InvoiceTotalTaxAmountPractice("InvoiceTotalTaxAmount", "InvoiceTotalTaxAmount", icc), true);
      value.Register(new InvoiceVatAmountPractice("InvoiceVatAmount", "InvoiceVatAmount", icc), true);
      // Here, and for VatID, VatRate and SecretCode below, the numbered variants are separate
      // classes whose name and id carry the digit, and each is registered with the same flag as
      // the unnumbered entry before it.
      value.Register(new InvoiceVatAmountPractice1("InvoiceVatAmount1", "InvoiceVatAmount1", icc), true);
      value.Register(new InvoiceVatAmountPractice2("InvoiceVatAmount2", "InvoiceVatAmount2", icc), true);
      value.Register(new InvoiceVatAmountPractice3("InvoiceVatAmount3", "InvoiceVatAmount3", icc), true);
      value.Register(new InvoiceVatAmountPractice4("InvoiceVatAmount4", "InvoiceVatAmount4", icc), true);
      value.Register(new InvoiceAssessablePractice("InvoiceAssessable", "InvoiceAssessable", icc), true);
      value.Register(new InvoiceExciseDutyPractice("InvoiceExciseDuty", "InvoiceExciseDuty", icc), true);
      value.Register(new InvoiceEducationCessPractice("InvoiceEducationCess", "InvoiceEducationCess", icc), true);
      value.Register(new InvoiceSAHECessPractice("InvoiceSAHECess", "InvoiceSAHECess", icc), true);
      value.Register(new InvoiceVatIDPractice("InvoiceVatID", "InvoiceVatID", icc), false);
      value.Register(new InvoiceVatID1Practice("InvoiceVatID1", "InvoiceVatID1", icc), false);
      value.Register(new InvoiceVatID2Practice("InvoiceVatID2", "InvoiceVatID2", icc), false);
      value.Register(new InvoiceVatID3Practice("InvoiceVatID3", "InvoiceVatID3", icc), false);
      value.Register(new InvoiceVatID4Practice("InvoiceVatID4", "InvoiceVatID4", icc), false);
      value.Register(new InvoiceVatID5Practice("InvoiceVatID5", "InvoiceVatID5", icc), false);
      value.Register(new InvoiceVatRatePractice("InvoiceVatRate", "InvoiceVatRate", icc), true);
      value.Register(new InvoiceVatRatePractice1("InvoiceVatRate1", "InvoiceVatRate1", icc), true);
      value.Register(new InvoiceVatRatePractice2("InvoiceVatRate2", "InvoiceVatRate2", icc), true);
      value.Register(new InvoiceVatRatePractice3("InvoiceVatRate3", "InvoiceVatRate3", icc), true);
      value.Register(new InvoiceVatRatePractice4("InvoiceVatRate4", "InvoiceVatRate4", icc), true);
      value.Register(new InvoiceVendorNumberPractice("InvoiceVendorNumber", "InvoiceVendorNumber", icc), false);
      value.Register(new RemitHouseNumberPractice("RemitHouseNumber", "RemitHouseNumber", icc), true);
      value.Register(new RemitStreetPractice("RemitStreet", "RemitStreet", icc), true);
      value.Register(new RemitCityPractice("RemitCity", "RemitCity", icc), true);
      value.Register(new RemitZIPPractice("RemitZIP", "RemitZIP", icc), true);
      value.Register(new RemitCountryPractice("RemitCountry", "RemitCountry", icc), true);
      value.Register(new RemitRegionPractice("RemitRegion", "RemitRegion", icc), true);
      value.Register(new ShipHouseNumberPractice("ShipHouseNumber", "ShipHouseNumber", icc), true);
      value.Register(new ShipStreetPractice("ShipStreet", "ShipStreet", icc), true);
      value.Register(new ShipCityPractice("ShipCity", "ShipCity", icc), true);
      value.Register(new ShipZIPPractice("ShipZIP", "ShipZIP", icc), true);
      value.Register(new ShipCountryPractice("ShipCountry", "ShipCountry", icc), true);
      value.Register(new ShipRegionPractice("ShipRegion", "ShipRegion", icc), true);
      value.Register(new InvoiceCodePractice("InvoiceCode", "InvoiceCode", icc), false);
      value.Register(new InvoiceCategoryPractice("InvoiceCategory", "InvoiceCategory", icc), false);
      value.Register(new InvoiceContractNoPractice("InvoiceContractNo", "InvoiceContractNo", icc), true);
      value.Register(new InvoiceDateOriginalInvoicePractice("InvoiceDateOriginalInvoice", "InvoiceDateOriginalInvoice", icc), true);
      value.Register(new InvoiceNumberOriginalInvoicePractice("InvoiceNumberOriginalInvoice", "InvoiceNumberOriginalInvoice", icc), true);
      // canART on the practice and the Register flag are separate values: these classes pass true
      // to their base constructor, yet they are registered with false.
      value.Register(new InvoiceSecretCodePractice("InvoiceSecretCode", "InvoiceSecretCode", icc), false);
      value.Register(new InvoiceSecretCodePractice1("InvoiceSecretCode1", "InvoiceSecretCode1", icc), false);
      value.Register(new InvoiceSecretCodePractice2("InvoiceSecretCode2", "InvoiceSecretCode2", icc), false);
      value.Register(new InvoiceSecretCodePractice3("InvoiceSecretCode3", "InvoiceSecretCode3", icc), false);
      value.Register(new InvoiceSecretCodePractice4("InvoiceSecretCode4", "InvoiceSecretCode4", icc), false);
      value.Register(new InvoiceConsignorNamePractice("InvoiceConsignorName", "InvoiceConsignorName", icc), true);
      value.Register(new InvoiceConsignorAddressPractice("InvoiceConsignorAddress", "InvoiceConsignorAddress", icc), true);
      value.Register(new InvoiceConsigneeNamePractice("InvoiceConsigneeName", "InvoiceConsigneeName", icc), true);
      value.Register(new InvoiceConsigneeAddressPractice("InvoiceConsigneeAddress", "InvoiceConsigneeAddress", icc), true);
      value.Register(new InvoicePayerAddressPractice("InvoicePayerAddress", "InvoicePayerAddress", icc), true);

      // Built as plain Practice with the fourth constructor argument false instead of a dedicated
      // subclass, so they carry whatever defaults Practice gives; each is registered with true
      // under ICC-CA.
      value.Register(new Practice("InvoiceVatRateGST", "InvoiceVatRateGST", iccCanada, false), true);
      value.Register(new Practice("InvoiceVatAmountGST", "InvoiceVatAmountGST", iccCanada, false), true);
      value.Register(new Practice("InvoiceVatRatePSTQST", "InvoiceVatRatePSTQST", iccCanada, false), true);
      value.Register(new Practice("InvoiceVatAmountPSTQST", "InvoiceVatAmountPSTQST", iccCanada, false), true);
      value.Register(new Practice("InvoiceVatRateHST", "InvoiceVatRateHST", iccCanada, false), true);
      value.Register(new Practice("InvoiceVatAmountHST", "InvoiceVatAmountHST", iccCanada, false), true);

      // The items container and the item-level entries, all registered with false; InvoiceItems_
      // classes such as InvoiceItems_ItemAmountPractice also fix canART, canBeChanged and
      // canBeDeleted to false in their constructors.
      value.Register(new InvoiceItemsPractice("InvoiceItems", "InvoiceItems", icc), false);
      value.Register(new InvoiceItemsARTPractice("InvoiceItemsART", "InvoiceItemsART", icc), false);
      value.Register(new InvoiceItems_ItemOrderNumberPractice("InvoiceItems_ItemOrderNumber", "InvoiceItems_ItemOrderNumber", icc), false);
      value.Register(new InvoiceItems_ItemDeliveryNotePractice("InvoiceItems_ItemDeliveryNote", "InvoiceItems_ItemDeliveryNote", icc), false);
      value.Register(new InvoiceItems_ItemPOLineNumberPractice("InvoiceItems_ItemPOLineNumber", "InvoiceItems_ItemPOLineNumber", icc), false);
      value.Register(new InvoiceItems_ItemAmountPractice("InvoiceItems_ItemAmount", "InvoiceItems_ItemAmount", icc), false);
      value.Register(new InvoiceItems_ItemSerialNumberPractice("InvoiceItems_ItemSerialNumber", "InvoiceItems_ItemSerialNumber", icc), false);
      value.Register(new InvoiceItems_ItemHsnSacCode("InvoiceItems_ItemHsnSacCode", "InvoiceItems_ItemHsnSacCode", icc), false);
      value.Register(new InvoiceItems_ItemQuantity("InvoiceItems_ItemQuantity", "InvoiceItems_ItemQuantity", icc), false);
      value.Register(new InvoiceItems_ItemNumber("InvoiceItems_ItemNumber", "InvoiceItems_ItemNumber", icc), false);
      value.Register(new InvoiceItems_ItemNumber("InvoiceItems_ItemSecurePOLineNumber", "InvoiceItems_ItemSecurePOLineNumbe", icc), false);
      value.Register(new InvoiceItems_ItemUnitPractice("InvoiceItems_ItemUnit", "InvoiceItems_ItemUnit", icc), false);
      value.Register(new InvoiceItems_ItemQualifierPractice("InvoiceItems_ItemQualifier", "InvoiceItems_ItemQualifier", icc), false);
      value.Register(new InvoiceItems_ItemDescriptionPractice("InvoiceItems_ItemDescription", "InvoiceItems_ItemDescription", icc), false);
      value.Register(new InvoiceItems_ItemUnitPricePractice("InvoiceItems_ItemUnitPrice", "InvoiceItems_ItemUnitPrice", icc), false);
      value.Register(new InvoiceItems_ItemVatAmountPractice("InvoiceItems_ItemVatAmount", "InvoiceItems_ItemVatAmount", icc), false);
      value.Register(new InvoiceItems_ItemVatRatePractice("InvoiceItems_ItemVatRate", "InvoiceItems_ItemVatRate", icc), false);
      value.Register(new InvoiceItems_ItemSignFlagPractice("InvoiceItems_ItemSignFlag", "InvoiceItems_ItemSignFlag", icc), false);
      value.Register(new InvoiceItems_ConditionTypePractice("InvoiceItems_ConditionType", "InvoiceItems_ConditionType", icc), false);
      // In this entry and the next two, the class name and the name/id strings differ:
      // InvoiceItems_ItemCOODCPractice is registered under the id
      // InvoiceItems_ItemCountryOfOriginDigitalCode, so search by the id string rather than the
      // class name when locating these entries.
      value.Register(new InvoiceItems_ItemCOODCPractice("InvoiceItems_ItemCountryOfOriginDigitalCode", "InvoiceItems_ItemCountryOfOriginDigitalCode", icc), false);
      value.Register(new InvoiceItems_ItemCOOPractice("InvoiceItems_ItemCountryOfOrigin", "InvoiceItems_ItemCountryOfOrigin", icc), false);
      value.Register(new InvoiceItems_ItemCDNPractice("InvoiceItems_ItemCustomsDeclarationNumber", "InvoiceItems_ItemCustomsDeclarationNumber", icc), false);
      value.Register(new ListDNPractice("ListDN", "ListDN", icc), false);
      value.Register(new ListPOPractice("ListPO", "ListPO", icc), false);

      // This overload takes name, id and group strings plus two bools instead of a Practice
      // object, so no subclass is involved; here name and id differ, for example the name
      // "Purchase order number" goes with the id "OrderNumber".
      value.Register("Buyer", "Buyer", "PO", true, false);
      value.Register("Recipient", "Recipient", "PO", true, false);
      value.Register("Purchase order number", "OrderNumber", "PO", true, false);
      value.Register("Purchase order date", "OrderDate", "PO", true, false);
      value.Register("Delivery date", "DeliveryDate", "PO", true, false);
      value.Register("Total", "OrderTotals", "PO", true, false);

      // DatabaseColumn, SnapMatch, ART and ACT use the group Generic, while ArtDate and KeyIn use
      // icc; every entry in this block passes false to Register. The named
      // ICCDatabaseColumnPractice constructor hands false to its base instead of setting canART
      // itself.
      value.Register(new ICCDatabaseColumnPractice("DatabaseColumn", "DatabaseColumn", "Generic"), false);
      value.Register(new SnapMatchPractice("SnapMatch", "Snapmatch", "Generic", 0), false);
      value.Register(new ArtPractice("Adaptive recognition", "ART", "Generic"), false);
      // ArtDatePractice derives from InvoiceDatePractice, which is registered above as
      // InvoiceDate, but it is a separate entry with the id ArtDate and sets UseART and canFixART
      // to true.
      value.Register(new ArtDatePractice("Adaptive recognition date", "ArtDate", icc), false);
      value.Register(new KeyInPractice("KeyIn", "KeyIn", icc), false);
      value.Register(new ActPractice("Adaptive classification", "ACT", "Generic"), false);

      // Set only after the final Register returns, so the guard at the top counts a run as
      // complete only when every entry above has been registered.
      value.iccRegistered = true;
    }
  }
}

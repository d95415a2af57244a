/*
 * Sets up the invoice solution's field layout and choice lists on top of BCCApplication. The
 * constructors send the same "BobInvoice" output channel name to the base class, along with a Bob
 * invoice application and a BobInvoiceDocument. CustomizeApplicationValidation picks the first
 * culture of the Bob application and replaces the InvoiceCategory choices to match it.
 * SetFieldProperties builds a lookup key for each output field by joining its own name to those of
 * up to two ancestors. It then uses a switch on that key to give the field its index, required
 * flag, control type and, for some fields, a fixed choice list or a read-only flag.
 */
using System.Collections.Generic;
using System.Data;

using RsoApi;

using Bob;
using IXRARIX.Base;

namespace DalmeVia.Common
{
    /// <summary>
    /// Invoice-specific application whose behaviour comes from the overrides below and from the Bob
    /// application and document objects passed to the base constructor.
    /// </summary>
    public class BobInvoiceApplication : BCCApplication
    {
        /// <summary>
        /// Output channel name shared by all three constructors, so every instance of this class
        /// uses the same channel.
        /// </summary>
        private static string outputChannelName = "BobInvoice";

        /// <summary>
        /// Display name for the solution; it happens to match outputChannelName, but the two values
        /// are separate literals.
        /// </summary>
        public static string SolutionDisplayName
        {
            get
            {
                return "BobInvoice";
            }
        }
 
        /// <summary>
        /// Builds the Bob application with no arguments and passes false as the last base argument;
        /// unlike the other constructors, it supplies no language.
        /// </summary>
        public BobInvoiceApplication()
            : base(new Bob.BobInvoiceApplication(), new BobInvoiceDocument(), outputChannelName, false)
        {

        }

        /// <summary>
        /// Builds the Bob application from MemberParams.formatInterpretationList and passes the
        /// caller's language and cloud flag through to the base class.
        /// </summary>
        public BobInvoiceApplication(RsoApi.Language lang, bool cloud)
            : base(new Bob.BobInvoiceApplication(MemberParams.formatInterpretationList), new BobInvoiceDocument(), outputChannelName, lang, cloud)
        {

        }

        /// <summary>
        /// Lets a derived class supply its own Bob application and document type while keeping this
        /// class's output channel name and overrides.
        /// </summary>
        protected BobInvoiceApplication(Bob.BobInvoiceApplication bobApplication,
            BobDocument documentType, RsoApi.Language lang, bool cloud)
            : base(bobApplication, documentType, outputChannelName, lang, cloud)
        {

        }

        /// <summary>
        /// Runs the base customization first, then replaces the InvoiceCategory choice list with
        /// one chosen by culture. The replacement happens only if GetBobFunction returns a function
        /// for that name; a null result leaves everything as it was.
        /// </summary>
        public override void CustomizeApplicationValidation(DataTable settings, DataTable fields, DataTable custom, int stepnum, int lastnum)
        {
            base.CustomizeApplicationValidation(settings, fields,custom, stepnum, lastnum);
            
            // With no cultures, the fallback "other" matches neither special case, so the else
            // branch's two-entry list is used.
            string language = BobApplication.Cultures.Length > 0 ? BobApplication.Cultures[0] : "other";
            // Only these two exact culture strings get their own lists. Any other value, such as
            // "ru" or "zh-TW", takes the else branch.
            if (language == "ru-RU" || language == "zh-CN")
            {
                Bob.BobFunction func = base.GetBobFunction("InvoiceCategory");
                if (func != null)
                {
                    // Clearing first makes this a full replacement: the eleven entries "03" to
                    // "13" become the only choices, whatever the list held before.
                    if (language == "ru-RU")
                    {
                        func.PresentationProperties.ComboBoxSettings.List.Clear();
                        func.PresentationProperties.ComboBoxSettings.List.Add(new ComboBoxItem("03", "VAT invoice services"));
                        func.PresentationProperties.ComboBoxSettings.List.Add(new ComboBoxItem("04", "Revision invoice goods"));
                        func.PresentationProperties.ComboBoxSettings.List.Add(new ComboBoxItem("05", "Revision invoice services"));
                        func.PresentationProperties.ComboBoxSettings.List.Add(new ComboBoxItem("06", "Correction invoice goods"));
                        func.PresentationProperties.ComboBoxSettings.List.Add(new ComboBoxItem("07", "Revision of correction invoice (goods)"));
                        func.PresentationProperties.ComboBoxSettings.List.Add(new ComboBoxItem("08", "TORG12 (goods)"));
                        func.PresentationProperties.ComboBoxSettings.List.Add(new ComboBoxItem("09", "Acceptance ACT services"));
                        func.PresentationProperties.ComboBoxSettings.List.Add(new ComboBoxItem("10", "Proforma invoice"));
                        func.PresentationProperties.ComboBoxSettings.List.Add(new ComboBoxItem("11", "Import invoice"));
                        func.PresentationProperties.ComboBoxSettings.List.Add(new ComboBoxItem("12", "Combination of VAT invoice (goods) + TORG12"));
                        func.PresentationProperties.ComboBoxSettings.List.Add(new ComboBoxItem("13", "Combination of VAT invoice services + ACT"));
                    }
                    else
                    {
                        // Reached only for "zh-CN". The seven codes "20" to "26" are listed in
                        // numeric order, unlike the default list in SetFieldProperties, which puts
                        // "25" first.
                        func.PresentationProperties.ComboBoxSettings.List.Clear();
                        func.PresentationProperties.ComboBoxSettings.List.Add(new ComboBoxItem("20", "VAT special"));
                        func.PresentationProperties.ComboBoxSettings.List.Add(new ComboBoxItem("21", "VAT common"));
                        func.PresentationProperties.ComboBoxSettings.List.Add(new ComboBoxItem("22", "Non-VAT"));
                        func.PresentationProperties.ComboBoxSettings.List.Add(new ComboBoxItem("23", "Transport"));
                        func.PresentationProperties.ComboBoxSettings.List.Add(new ComboBoxItem("24", "Import"));
                        func.PresentationProperties.ComboBoxSettings.List.Add(new ComboBoxItem("25", "Other"));
                        func.PresentationProperties.ComboBoxSettings.List.Add(new ComboBoxItem("26", "Triangulation"));
                    }
                }
            }
            else
            {
                // All other cultures get a two-entry list whose second entry has an empty code.
                // Its codes and texts are the same as the DownPayment choices below.
                Bob.BobFunction func = base.GetBobFunction("InvoiceCategory");
                if (func != null)
                {
                    func.PresentationProperties.ComboBoxSettings.List.Clear();
                    func.PresentationProperties.ComboBoxSettings.List.Add(new ComboBoxItem("01", "Down payment"));
                    func.PresentationProperties.ComboBoxSettings.List.Add(new ComboBoxItem("", "Other"));
                }
            }
        }

        /// <summary>
        /// Base configuration runs before hot spots are created from the project's descriptor, so
        /// CreateHotSpots sees the environment the base class has already set up.
        /// </summary>
        public override void ConfigureEnvironment(ProjectBaseBCC.Project project)
        {
            base.ConfigureEnvironment(project);
            CreateHotSpots(project.Descriptor);
        }

        /// <summary>
        /// Applies per-field presentation settings, keyed on a name made by joining the field's own
        /// name to its ancestors' names. Names that no case matches, and the cases that contain
        /// only a break, get no settings here.
        /// </summary>
        protected override void SetFieldProperties(OutputField bf)
        {
            // Builds the key as grandparent + parent + own name with no separators, and ignores
            // any ancestor above the grandparent. For example, a field "Quantity" whose parent is
            // "Items" and which has no grandparent gives "ItemsQuantity".
            string outputFieldName = bf.Name;
            if (bf.Parent != null)
            {
                outputFieldName = bf.Parent.Name + bf.Name;
                if (bf.Parent.Parent != null)
                {
                    outputFieldName = bf.Parent.Parent.Name + bf.Parent.Name + bf.Name;
                }
            }

            switch (outputFieldName)
            { 
                case "InvoicePartners":
                    // This call passes its first and third arguments positionally, unlike the
                    // named-argument calls below; the index is 10 and the control type is
                    // FieldGroup.
                    SetValidationProperties(bf, true, 10, true, ControlType.FieldGroup);
                    break;

                case "InvoicePartnersCompanyCode":
                    // Required lookup list; ConfigureLookup is given the strings "BUKRS" and
                    // "COMPANY" as its two arguments.
                    SetValidationProperties(bf, index: 20, required: true, type: ControlType.LookupList);
                    ConfigureLookup(bf, "BUKRS", "COMPANY");
                    break;

                case "InvoicePartnersSupplier":
                    SetValidationProperties(bf, index: 30, required: true, type: ControlType.LookupList);
                    // Same pattern as the company code case, with "LIFNR" and "VENDOR" as the
                    // lookup strings.
                    ConfigureLookup(bf, "LIFNR", "VENDOR");
                    break;

                // The candidate, address and matcher-style groups below set only a control type,
                // so they keep whatever index and required defaults SetValidationProperties uses.
                case "TaxNumberCandidates":
                    SetValidationProperties(bf, type: ControlType.Table);
                    break;

                case "IBANCandidates":
                    SetValidationProperties(bf, type: ControlType.Table);
                    break;

                case "MailAddresses":
                    SetValidationProperties(bf, type: ControlType.Table);
                    break;

                case "POCandidates":
                    SetValidationProperties(bf, type: ControlType.Table);
                    break;

                case "URLAddresses":
                    SetValidationProperties(bf, type: ControlType.Table);
                    break;

                case "RecipientAddresses":
                    SetValidationProperties(bf, type: ControlType.FieldGroup);
                    break;

                case "SupplierAddresses":
                    SetValidationProperties(bf, type: ControlType.FieldGroup);
                    break;

                case "RecipientAttributes":
                    SetValidationProperties(bf, type: ControlType.FieldGroup);
                    break;

                case "SupplierAttributes":
                    SetValidationProperties(bf, type: ControlType.FieldGroup);
                    break;

                case "TaxInvoice":
                    // TaxInvoice and SplitPayment are both given index 40.
                    SetValidationProperties(bf, index: 40);
                    break;

                case "SplitPayment":
                    SetValidationProperties(bf, index: 40);
                    break;

                case "InvoiceNumber":
                    SetValidationProperties(bf, index: 50, required: true, type: ControlType.TextBox);
                    break;

                case "InvoiceDate":
                    // The date cases set required but no control type, so they keep the type left
                    // by the parameter default.
                    SetValidationProperties(bf, index: 60, required: true);
                    break;

                case "InvoiceDeliveryDate":
                    SetValidationProperties(bf, index: 70, required: true);
                    break;

                case "InvoiceDeliveryNote":
                    // Required table; its column key "InvoiceDeliveryNoteSimpleCol1" has a case
                    // with no call, so the column gets no settings here.
                    SetValidationProperties(bf, index: 80, required: true, type: ControlType.Table);
                    break;

                case "InvoiceDeliveryNoteSimpleCol1":
                    break;

                case "InvoiceRequesterEmail":
                    SetValidationProperties(bf, index: 90, required: true);
                    break;

                case "ESRNumber":
                    SetValidationProperties(bf, index: 100, required: false);
                    break;

                case "KIDNumber":
                    SetValidationProperties(bf, index: 110);
                    break;

                case "PONumber":
                    // Same table-plus-empty-column pattern as InvoiceDeliveryNote, for
                    // "PONumberSimpleCol1".
                    SetValidationProperties(bf, index: 120, required: true, type: ControlType.Table);
                    break;

                case "PONumberSimpleCol1":
                    break;

                case "DownPayment":
                    // A new list object is assigned, so this field does not share a list with
                    // InvoiceCategory even where the codes are the same.
                    SetValidationProperties(bf, index: 130, required: true, type: ControlType.ComboBox);
                    bf.PresentationProperties.ComboBoxSettings.List = new List<ComboBoxItem>()
                    {
                        new ComboBoxItem("01", "Down payment"),
                        new ComboBoxItem("", "Other")
                    };
                    break;

                case "VendorTaxNumber":
                    SetValidationProperties(bf, index: 140, required: true);
                    break;

                case "IBANNumber":
                    SetValidationProperties(bf, index: 150);
                    break;

                case "RecipientTaxNumber":
                    SetValidationProperties(bf, index: 160);
                    break;

                case "InvoiceAmountBlock":
                    // Index 150 is also given to IBANNumber above; the children below are given
                    // indices from 160 to 380.
                    SetValidationProperties(bf, index: 150, required: true, type: ControlType.AmountBlockVendorInvoice);
                    break;

                case "InvoiceAmountBlockTotal":
                    SetValidationProperties(bf, index: 170, required: true);
                    break;

                case "InvoiceAmountBlockNet":
                    SetValidationProperties(bf, index: 160, required: true);
                    break;

                case "InvoiceAmountBlockTaxes":
                    // The Taxes group is marked required with no index, while its children get
                    // indices 180 to 240, spaced twenty apart.
                    SetValidationProperties(bf, required: true);
                    break;

                case "InvoiceAmountBlockTaxesNet":
                    SetValidationProperties(bf, index: 180);
                    break;

                case "InvoiceAmountBlockTaxesVat":
                    SetValidationProperties(bf, index: 200, required: true);
                    break;

                case "InvoiceAmountBlockTaxesTotal":
                    SetValidationProperties(bf, index: 220);
                    break;

                case "InvoiceAmountBlockTaxesVatRate":
                    SetValidationProperties(bf, index: 240, required: true);
                    break;

                case "InvoiceAmountBlockTaxesVatCategory":
                    SetValidationProperties(bf, type: ControlType.ComboBox);
                    // The first choice's code comes from the enum member name through ToString, so
                    // VatCategoryName.VAT gives "VAT". The seven regional codes are constants
                    // taken from BobInvoiceCloudResult.
                    bf.PresentationProperties.ComboBoxSettings.List = new List<ComboBoxItem>()
                    {
                        new ComboBoxItem(BobTaxBlock.VatCategoryName.VAT.ToString(), "Vat"),
                        new ComboBoxItem(BobInvoiceCloudResult.Itemname_CA_GST, "Canada GST"),
                        new ComboBoxItem(BobInvoiceCloudResult.Itemname_CA_PST, "Canada PST/QST"),
                        new ComboBoxItem(BobInvoiceCloudResult.Itemname_CA_HST, "Canada HST"),
                        new ComboBoxItem(BobInvoiceCloudResult.Itemname_IN_CGST, "India CGST"),
                        new ComboBoxItem(BobInvoiceCloudResult.Itemname_IN_IGST, "India IGST"),
                        new ComboBoxItem(BobInvoiceCloudResult.Itemname_IN_SGST, "India SGST"),
                        new ComboBoxItem(BobInvoiceCloudResult.Itemname_IN_TCS, "India TCS")
                    };
                    break;

                case "InvoiceAmountBlockDocumentCurrency":
                    SetValidationProperties(bf, index: 380, required: true);
                    break;

                case "LeasingClassification":
                    SetValidationProperties(bf, index: 390, type: ControlType.ComboBox);
                    // In both entries the first argument repeats the second argument's text after
                    // a two-digit prefix. For example, "02 leasing invoice" pairs with "leasing
                    // invoice".
                    bf.PresentationProperties.ComboBoxSettings.List = new List<ComboBoxItem>()
                    {
                        new ComboBoxItem("01 supplier invoice", "supplier invoice"),
                        new ComboBoxItem("02 leasing invoice", "leasing invoice")
                    };
                    break;

                case "LeasingContractNumber":
                    SetValidationProperties(bf, index: 400);
                    break;

                case "InvoiceGstPartnerNumber":
                    SetValidationProperties(bf, index: 410);
                    break;

                case "InvoicePlaceOfSupply":
                    SetValidationProperties(bf, index: 420);
                    break;

                case "RecipientMatcher":
                    // RecipientMatcher (32), SupplierMatcher (34) and SESNumber (35) fall between
                    // the partner fields (20 and 30) and TaxInvoice (40).
                    SetValidationProperties(bf, index: 32, required: false, type: ControlType.FieldGroup);
                    break;

                case "SupplierMatcher":
                    SetValidationProperties(bf, index: 34, required: false, type: ControlType.FieldGroup);
                    break;

                case "SESNumber":
                    SetValidationProperties(bf, index: 35, required: false, type: ControlType.Table);
                    break;

                case "FreightOrder":
                    // The four freight and bill tables take indices 180 to 186, two apart, and are
                    // explicitly optional.
                    SetValidationProperties(bf, index: 180, required: false, type: ControlType.Table);
                    break;

                case "FreightSettlement":
                    SetValidationProperties(bf, index: 182, required: false, type: ControlType.Table);
                    break;

                case "WayBill":
                    SetValidationProperties(bf, index: 184, required: false, type: ControlType.Table);
                    break;

                case "AirWayBill":
                    SetValidationProperties(bf, index: 186, required: false, type: ControlType.Table);
                    break;

                case "InvoiceCategory":
                    // Default category list with "25" (Other) first and the rest from "20" upward.
                    // A new list is created and then filled entry by entry, rather than with an
                    // initializer as in the other cases.
                    SetValidationProperties(bf, index: 300, type: ControlType.ComboBox);
                    bf.PresentationProperties.ComboBoxSettings.List = new List<ComboBoxItem>();
                    bf.PresentationProperties.ComboBoxSettings.List.Add(new ComboBoxItem("25", "Other"));
                    bf.PresentationProperties.ComboBoxSettings.List.Add(new ComboBoxItem("20", "VAT special"));
                    bf.PresentationProperties.ComboBoxSettings.List.Add(new ComboBoxItem("21", "VAT common"));
                    bf.PresentationProperties.ComboBoxSettings.List.Add(new ComboBoxItem("22", "Non-VAT"));
                    bf.PresentationProperties.ComboBoxSettings.List.Add(new ComboBoxItem("23", "Transport"));
                    bf.PresentationProperties.ComboBoxSettings.List.Add(new ComboBoxItem("24", "Import"));
                    bf.PresentationProperties.ComboBoxSettings.List.Add(new ComboBoxItem("26", "Triangulation"));
                    break;

                case "InvoiceContractNo":
                    // The contract, original-invoice and revision fields take indices 310 to 370,
                    // ten apart. The code fields after them continue from 375 to 395, five apart.
                    SetValidationProperties(bf, index: 310);
                    break;

                case "InvoiceDateOriginalInvoice":
                    SetValidationProperties(bf, index: 320);
                    break;
                
                case "InvoiceNumberOriginalInvoice":
                    SetValidationProperties(bf, index: 330);
                    break;
                
                case "InvoiceRevisionDate":
                    SetValidationProperties(bf, index: 340);
                    break;
                
                case "InvoiceRevisionNumber":
                    SetValidationProperties(bf, index: 350);
                    break;
                
                case "InvoiceRevisionDateOfCorrectionInvoice":
                    SetValidationProperties(bf, index: 360);
                    break;
                
                case "InvoiceRevisionNumberOfCorrectionInvoice":
                    SetValidationProperties(bf, index: 370);
                    break;
                
                case "InvoiceCode":
                    SetValidationProperties(bf, index: 375);
                    break;

                case "InvoiceSecretCode1":
                    SetValidationProperties(bf, index: 380);
                    break;

                case "InvoiceSecretCode2":
                    SetValidationProperties(bf, index: 385);
                    break;

                case "InvoiceSecretCode3":
                    SetValidationProperties(bf, index: 390);
                    break;

                case "InvoiceSecretCode4":
                    SetValidationProperties(bf, index: 395);
                    break;

                case "Items":
                    // The Items table is required with index 160; its columns below use their own
                    // index range, starting at 5.
                    SetValidationProperties(bf, index: 160, required: true, type: ControlType.Table);
                    break;

                // Both keys share one case, so ItemsItemQualifier and ItemsItemType get identical
                // dropdowns. Only "AdditionalCosts" has a code that differs from its text
                // ("Additional Costs").
                case "ItemsItemQualifier":
                case "ItemsItemType":
                    SetValidationProperties(bf, index: 5, type: ControlType.Dropdown);
                    bf.PresentationProperties.ComboBoxSettings.List = new List<ComboBoxItem>()
                    {
                        new ComboBoxItem("Standard", "Standard"),
                        new ComboBoxItem("AdditionalCosts", "Additional Costs"),
                        new ComboBoxItem("Discount", "Discount")
                    };
                    break;

                case "ItemsPosition":
                    // Position, material, PO number, quantity, unit, unit price, VAT rate, VAT
                    // amount and amount are required columns, with indices 10 to 90 in steps of
                    // ten.
                    SetValidationProperties(bf, index: 10, required: true);
                    break;

                case "ItemsMaterialNumber":
                    SetValidationProperties(bf, index: 20, required: true);
                    break;

                case "ItemsCarPlate":
                    SetValidationProperties(bf, index: 22);
                    break;

                case "ItemsDriverName":
                    SetValidationProperties(bf, index: 24);
                    break;

                case "ItemsLeasingContractNumber":
                    SetValidationProperties(bf, index: 26);
                    break;

                case "ItemsPONumber":
                    SetValidationProperties(bf, index: 30, required: true);
                    break;

                case "ItemsQuantity":
                    SetValidationProperties(bf, index: 40, required: true);
                    break;

                case "ItemsUnit":
                    SetValidationProperties(bf, index: 50, required: true);
                    break;

                case "ItemsUnitPrice":
                    SetValidationProperties(bf, index: 60, required: true);
                    break;

                case "ItemsVatRate":
                    SetValidationProperties(bf, index: 70, required: true);
                    break;

                case "ItemsVatAmount":
                    SetValidationProperties(bf, index: 80, required: true);
                    break;

                case "ItemsAmount":
                    SetValidationProperties(bf, index: 90, required: true);
                    break;

                case "ItemsSESNumber":
                    SetValidationProperties(bf, index: 95);
                    break;

                case "ItemsFreightOrder":
                    SetValidationProperties(bf, index: 200);
                    break;

                case "ItemsFreightSettlement":
                    SetValidationProperties(bf, index: 210);
                    break;

                case "ItemsFreightSettlementItem":
                    SetValidationProperties(bf, index: 220);
                    break;

                case "ItemsWayBill":
                    SetValidationProperties(bf, index: 230);
                    break;

                case "ItemsAirWayBill":
                    SetValidationProperties(bf, index: 240);
                    break;

                case "ItemsCountryOfOrigin":
                    SetValidationProperties(bf, index: 300);
                    break;

                case "ItemsCountryOfOriginDigitalCode":
                    SetValidationProperties(bf, index: 310);
                    break;

                case "ItemsCustomsDeclarationNumber":
                    SetValidationProperties(bf, index: 320);
                    break;

                case "ItemsSerialNumber":
                    SetValidationProperties(bf, index: 350);
                    break;

                case "ItemsCA_GST_Rate":
                    // The regional rate columns take 71 to 77, between ItemsVatRate (70) and
                    // ItemsVatAmount (80). The matching amount columns take 81 to 87, between
                    // ItemsVatAmount and ItemsAmount (90). Each amount is exactly ten above its
                    // rate, for example CA_GST_Rate 71 and CA_GST 81.
                    SetValidationProperties(bf, index: 71);
                    break;

                case "ItemsCA_GST":
                    SetValidationProperties(bf, index: 81);
                    break;

                case "ItemsCA_PST_Rate":
                    SetValidationProperties(bf, index: 72);
                    break;

                case "ItemsCA_PST":
                    SetValidationProperties(bf, index: 82);
                    break;

                case "ItemsCA_HST_Rate":
                    SetValidationProperties(bf, index: 73);
                    break;

                case "ItemsCA_HST":
                    SetValidationProperties(bf, index: 83);
                    break;
                
                case "ItemsIN_CGST_Rate":
                    SetValidationProperties(bf, index: 74);
                    break;

                case "ItemsIN_CGST":
                    SetValidationProperties(bf, index: 84);
                    break;

                case "ItemsIN_IGST_Rate":
                    SetValidationProperties(bf, index: 75);
                    break;

                case "ItemsIN_IGST":
                    SetValidationProperties(bf, index: 85);
                    break;

                case "ItemsIN_SGST_Rate":
                    SetValidationProperties(bf, index: 76);
                    break;

                case "ItemsIN_SGST":
                    SetValidationProperties(bf, index: 86);
                    break;

                case "ItemsIN_TCS_Rate":
                    SetValidationProperties(bf, index: 77);
                    break;

                case "ItemsIN_TCS":
                    SetValidationProperties(bf, index: 87);
                    break;

                case "ItemsText":
                    SetValidationProperties(bf, index: 100);
                    // ReadOnly is written after SetValidationProperties, so within this method it
                    // is the last value set for this column.
                    bf.PresentationProperties.ReadOnly = true;
                    break;

                case "ItemsItemDescription":
                    SetValidationProperties(bf, index: 110);
                    break;

                case "PortugueseQRCode":
                    // The three QR code groups take 420, 430 and 440. Each child's index starts
                    // again at 10, counted within its own group.
                    SetValidationProperties(bf, index: 420, type: ControlType.FieldGroup);
                    break;

                case "PortugueseQRCodeATCUD":
                    // Every QR code child shown here is set read-only right after its index is
                    // set, following the same order as ItemsText.
                    SetValidationProperties(bf, index: 10);
                    bf.PresentationProperties.ReadOnly = true;
                    break;

                case "SwissQRCode":
                    SetValidationProperties(bf, index: 430, type: ControlType.FieldGroup);
                    break;

                case "SwissQRCodeBillInformation":
                    SetValidationProperties(bf, index: 10);
                    // The Swiss QR children take indices 10 to 40, in steps of ten, in the order
                    // bill information, IBAN, reference, unstructured info.
                    bf.PresentationProperties.ReadOnly = true;
                    break;

                case "SwissQRCodeIBAN":
                    SetValidationProperties(bf, index: 20);
                    bf.PresentationProperties.ReadOnly = true;
                    break;

                case "SwissQRCodeReference":
                    SetValidationProperties(bf, index: 30);
                    bf.PresentationProperties.ReadOnly = true;
                    break;

                case "SwissQRUnstructInfo":
                    SetValidationProperties(bf, index: 40);
                    bf.PresentationProperties.ReadOnly = true;
                    break;

                case "IndiaQRCode":
                    SetValidationProperties(bf, index: 440, type: ControlType.FieldGroup);
                    break;

                case "IndiaQRIrnNumber":
                    // Single read-only child of the India QR group, at index 10 like the
                    // Portuguese ATCUD field.
                    SetValidationProperties(bf, index: 10);
                    bf.PresentationProperties.ReadOnly = true;
                    break;
            }
        }
    }
}

/*
 * Keeps a static registry of document scenarios and supplies the default field layout for each
 * scenario ID. The static constructor fills the shared list with seven name/ID pairs, Custom
 * first. AddScenario appends more, and the Scenarios, Default and two lookup members read that
 * list, handing out copies rather than the stored objects. GetPredefinedFields does not use the
 * list: it compares the ID against the private constants and builds a fresh tree of ProfileField,
 * ProfileAmountField, ProfileListField and ProfileTable objects on every call. The invoice ID is
 * served by joining the field sets of two step IDs that are never registered as scenarios.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GarviRio
{
    // Represents information about all scenarios
    public class ProfileScenarioKnowledge
    {
        // The IDs of the OCR scenarios
        private const string ocrScenarioCustom = "PF11_CUSTOM";
        private const string ocrScenarioIncomingQuotation = "PS10_QUOTATION";
        private const string ocrScenarioRemittanceAdvice = "PS07_REMITTANCE";
        private const string ocrScenarioOrderConfirmation = "PS09_ORDERCONF";
        private const string ocrScenarioDeliveryNote = "PS01_DELIVERY";
        private const string ocrScenarioSalesOrder = "PS02_ORDER";
        /// <summary>
        /// The two invoice step IDs are accepted by GetPredefinedFields but are not registered in
        /// the static constructor, so GetScenarioById finds no scenario for them and fails.
        /// </summary>
        private const string ocrScenarioInvoiceStep1 = "PS08_INVOICE_PARTNER";
        private const string ocrScenarioInvoiceStep2 = "PS08_INVOICE_FIELDS";
        /// <summary>
        /// The "Invoice" scenario is registered under this ID, and its predefined fields are the
        /// step-two fields followed by the step-one fields.
        /// </summary>
        private const string ocrScenarioInvoiceValidation = "PS08_INVOICE";

        // the list of the scenarios
        private static List<ProfileScenario> scenarios;

        // Registers the known scenarios
        static ProfileScenarioKnowledge()
        {
            // The list must exist before the AddScenario calls below, because AddScenario appends
            // to it. The static constructor runs before any static member is first used, so the
            // seven built-in scenarios are always at the front of the list.
            scenarios = new List<ProfileScenario>();

            // Registration order becomes the order of Scenarios, and Default takes index 0, so
            // Custom registered first is the default scenario.
            AddScenario("Custom", ocrScenarioCustom);
            // Registered with the combined validation ID, not with either step ID.
            AddScenario("Invoice", ocrScenarioInvoiceValidation);
            AddScenario("Sales order", ocrScenarioSalesOrder);
            AddScenario("Delivery note", ocrScenarioDeliveryNote);
            AddScenario("Order confirmation", ocrScenarioOrderConfirmation);

            AddScenario("Remittance advice", ocrScenarioRemittanceAdvice);
            AddScenario("Incoming quotation", ocrScenarioIncomingQuotation);
        }

        // Represents a collection of all known scenarios
        public static ProfileScenario[] Scenarios
        {
            get
            {
                // ToArray copies the list into a new array on each read, so changing the returned
                // array does not change the registry. The ProfileScenario elements are the stored
                // instances, not copies.
                return scenarios.ToArray();
            }
        }

        // The default scenario (the first registered one)
        public static ProfileScenario Default
        {
            get
            {
                // Copies the whole list through Scenarios only to take its first element.
                // AddScenario only appends, so this stays the Custom scenario. It is a stored
                // instance, not a copy as the lookups return.
                return Scenarios[0];
            }
        }

        // Add new scenario
        public static void AddScenario(string scenarioName, string scenarioId)
        {
            // Nothing checks for duplicate names or IDs. A duplicate goes after the earlier entry,
            // and Find-based lookups keep returning the earlier one.
            scenarios.Add(new ProfileScenario(scenarioName, scenarioId));
        }


        // Get a specific scenario by its ID
        public static ProfileScenario GetScenarioById(string scenarioId)
        {
            // Find returns the first entry whose ID equals the argument, with ordinal,
            // case-sensitive string equality. It returns null when nothing matches, including for
            // a null ID or either unregistered step ID.
            ProfileScenario scenario = scenarios.Find(x => x.ID == scenarioId);

            // On a match, a new ProfileScenario is built from the stored Name and ID instead of
            // returning the registered object. If Find returned null, reading Name throws
            // NullReferenceException.
            return new ProfileScenario(scenario.Name, scenario.ID);
        }

        // Get a specific scenario by its name
        public static ProfileScenario GetScenarioByName(string scenarioName)
        {
            // Matches the exact display name, such as "Sales order"; "Sales Order" finds nothing,
            // and Find then returns null.
            ProfileScenario scenario = scenarios.Find(x => x.Name == scenarioName);

            // Returns a new instance with the stored Name and ID. A null result from Find makes
            // this line throw NullReferenceException.
            return new ProfileScenario(scenario.Name, scenario.ID);
        }

        // provides the field that are predefined for the specified scenario
        public static ProfileField[] GetPredefinedFields(string scenarioId)
        {
            // Each branch compares the ID with one private constant using ordinal string equality
            // and returns a newly built array. A null or unknown ID matches no branch and reaches
            // the final ArgumentOutOfRangeException, which carries no parameter name or message.
            if (scenarioId == ocrScenarioIncomingQuotation)
            {
                // For quotations, NetAmount is a ProfileAmountField while the other header fields
                // are plain ProfileFields. The Items table has eight columns: Quantity is decimal,
                // Unit is unit, UnitPrice is unitamount and Amount is amount.
                return new ProfileField[]
                    {
                        new ProfileField("RfqNumber", ProfileFieldTypeEnum.@string),
                        new ProfileField("DocumentNumber", ProfileFieldTypeEnum.@string),
                        new ProfileField("DocumentDate", ProfileFieldTypeEnum.date),
                        new ProfileField("ValidityEndDate", ProfileFieldTypeEnum.date),
                        new ProfileField("DocumentCurrency", ProfileFieldTypeEnum.currency),
                        new ProfileAmountField("NetAmount",false),
                        new ProfileField("Salesperson", ProfileFieldTypeEnum.@string),
                        new ProfileField("Telephone", ProfileFieldTypeEnum.@string),
                        new ProfileTable("Items",false,
                            new ProfileField[]
                            {
                                new ProfileField("Number", ProfileFieldTypeEnum.@string),
                                new ProfileField("MaterialNumber", ProfileFieldTypeEnum.@string),
                                new ProfileField("DeliveryDate", ProfileFieldTypeEnum.date),
                                new ProfileField("Quantity", ProfileFieldTypeEnum.@decimal),
                                new ProfileField("Unit", ProfileFieldTypeEnum.unit),
                                new ProfileField("UnitPrice", ProfileFieldTypeEnum.unitamount),
                                new ProfileField("Amount", ProfileFieldTypeEnum.amount),
                                new ProfileField("Text", ProfileFieldTypeEnum.@string)
                            }
                        )
                    };
            }
            else if (scenarioId == ocrScenarioRemittanceAdvice)
            {
                // Payer and Receiver are business_entity fields, and PaymentAmount is a
                // ProfileAmountField. Four of the ten Items columns are amount-typed: deduction,
                // net, discount and gross.
                return new ProfileField[]
                    {
                        new ProfileField("PaymentRefNumber", ProfileFieldTypeEnum.@string),
                        new ProfileField("PaymentDate", ProfileFieldTypeEnum.date),
                        new ProfileAmountField("PaymentAmount",false),
                        new ProfileField("DocumentCurrency", ProfileFieldTypeEnum.currency),
                        new ProfileField("PaymentMethod", ProfileFieldTypeEnum.@string),
                        new ProfileField("Payer", ProfileFieldTypeEnum.business_entity),
                        new ProfileField("Receiver", ProfileFieldTypeEnum.business_entity),
                        new ProfileTable("Items",false,
                            new ProfileField[]
                            {
                                new ProfileField("TransactionType", ProfileFieldTypeEnum.@string),
                                new ProfileField("TransactionDate", ProfileFieldTypeEnum.date),
                                new ProfileField("PayerRefNumber", ProfileFieldTypeEnum.@string),
                                new ProfileField("ReceiverRefNumber", ProfileFieldTypeEnum.@string),
                                new ProfileField("AmountDeduction", ProfileFieldTypeEnum.amount),
                                new ProfileField("DeductionReason", ProfileFieldTypeEnum.@string),
                                new ProfileField("AmountNet", ProfileFieldTypeEnum.amount),
                                new ProfileField("AmountDiscount", ProfileFieldTypeEnum.amount),
                                new ProfileField("AmountGross", ProfileFieldTypeEnum.amount),
                                new ProfileField("Text", ProfileFieldTypeEnum.@string)
                            }
                        )

                    };
            }
            else if (scenarioId == ocrScenarioOrderConfirmation)
            {
                // Unlike the quotation and sales order sets, NetAmount here is a plain
                // ProfileField of type amount, not a ProfileAmountField. Vendor, Receiver and
                // ShipTo are business_entity fields.
                return new ProfileField[]
                     {
                        new ProfileField("DocumentNumber", ProfileFieldTypeEnum.@string),
                        new ProfileField("DocumentDate", ProfileFieldTypeEnum.date),
                        new ProfileField("DeliveryDate", ProfileFieldTypeEnum.date),
                        new ProfileField("OrderNumber", ProfileFieldTypeEnum.@string),
                        new ProfileField("PONumber", ProfileFieldTypeEnum.@string),
                        new ProfileField("PODate", ProfileFieldTypeEnum.date),
                        new ProfileField("NetAmount", ProfileFieldTypeEnum.amount),
                        new ProfileField("DocumentCurrency", ProfileFieldTypeEnum.currency),
                        new ProfileField("PaymentTerms", ProfileFieldTypeEnum.@string),
                        new ProfileField("Incoterms", ProfileFieldTypeEnum.@string),
                        new ProfileField("Vendor", ProfileFieldTypeEnum.business_entity),
                        new ProfileField("Receiver", ProfileFieldTypeEnum.business_entity),
                        new ProfileField("ShipTo", ProfileFieldTypeEnum.business_entity),
                        new ProfileTable("Items",false,
                            new ProfileField[]
                            {
                                new ProfileField("Position", ProfileFieldTypeEnum.@string),
                                new ProfileField("DeliveryDate", ProfileFieldTypeEnum.date),
                                new ProfileField("PONumber", ProfileFieldTypeEnum.@string),
                                new ProfileField("MaterialNumber", ProfileFieldTypeEnum.@string),
                                new ProfileField("Quantity", ProfileFieldTypeEnum.@decimal),
                                new ProfileField("Unit", ProfileFieldTypeEnum.unit),
                                new ProfileField("UnitPrice", ProfileFieldTypeEnum.unitamount),
                                new ProfileField("Amount", ProfileFieldTypeEnum.amount),
                                new ProfileField("Text", ProfileFieldTypeEnum.@string)
                            }
                        )
                    };
            }
            else if (scenarioId == ocrScenarioDeliveryNote)
            {
                // ShipTo is typed @string here, whereas the order confirmation and sales order
                // sets use business_entity. The only barcode-typed field is in this set, and the
                // Items table carries no price or amount columns.
                return new ProfileField[]
                    {
                        new ProfileField("DeliveryNumber", ProfileFieldTypeEnum.@string),
                        new ProfileField("DeliveryDate", ProfileFieldTypeEnum.date),
                        new ProfileField("OrderNumber", ProfileFieldTypeEnum.@string),
                        new ProfileField("Vendor", ProfileFieldTypeEnum.business_entity),
                        new ProfileField("Barcode", ProfileFieldTypeEnum.barcode),
                        new ProfileField("ShipTo", ProfileFieldTypeEnum.@string),
                        new ProfileTable("Items",false,
                            new ProfileField[]
                            {
                                new ProfileField("Position", ProfileFieldTypeEnum.@string),
                                new ProfileField("MaterialNumber", ProfileFieldTypeEnum.@string),
                                new ProfileField("Quantity", ProfileFieldTypeEnum.@decimal),
                                new ProfileField("Unit", ProfileFieldTypeEnum.unit),
                                new ProfileField("Text", ProfileFieldTypeEnum.@string)
                            }
                        )
                    };
            }
            else if (scenarioId == ocrScenarioSalesOrder)
            {
                // RequestedDate appears both in the header and as an Items column. The two are
                // separate field objects in different parent collections, so they do not clash.
                return new ProfileField[]
                    {
                        new ProfileField("OrderNumber", ProfileFieldTypeEnum.@string),
                        new ProfileField("DocumentDate", ProfileFieldTypeEnum.date),
                        new ProfileField("ContactEmail", ProfileFieldTypeEnum.@string),
                        new ProfileField("RequestedDate", ProfileFieldTypeEnum.date),
                        new ProfileAmountField("NetAmount",false),
                        new ProfileField("DocumentCurrency", ProfileFieldTypeEnum.currency),
                        new ProfileField("PaymentTerms", ProfileFieldTypeEnum.@string),
                        new ProfileField("Incoterms", ProfileFieldTypeEnum.@string),
                        new ProfileField("RefDocNumber", ProfileFieldTypeEnum.@string),
                        new ProfileField("ShipTo", ProfileFieldTypeEnum.business_entity),
                        new ProfileField("SoldTo", ProfileFieldTypeEnum.business_entity),
                        new ProfileTable("Items",false,
                            new ProfileField[]
                            {
                                new ProfileField("Position", ProfileFieldTypeEnum.@string),
                                new ProfileField("MaterialNumber", ProfileFieldTypeEnum.@string),
                                new ProfileField("Quantity", ProfileFieldTypeEnum.@decimal),
                                new ProfileField("RequestedDate", ProfileFieldTypeEnum.date),
                                new ProfileField("Unit", ProfileFieldTypeEnum.unit),
                                new ProfileField("UnitPrice", ProfileFieldTypeEnum.unitamount),
                                new ProfileField("Amount", ProfileFieldTypeEnum.amount),
                                new ProfileField("Text", ProfileFieldTypeEnum.@string)
                            }
                        )
                    };
            }
            else if (scenarioId == ocrScenarioInvoiceStep1)
            {
                // The first invoice step yields a single ProfileInvoicePartnersField, built from a
                // name alone.
                return new ProfileField[]
                    {
                        new ProfileInvoicePartnersField("InvoicePartners")
                    };
            }
            else if (scenarioId == ocrScenarioInvoiceStep2)
            {
                // Several references appear twice: string_list in the header and a single @string
                // per item (PONumber, FreightOrder, FreightSettlement, WayBill, AirWayBill,
                // SESNumber). InvoiceAmountBlock nests three levels: an amount_block list holding
                // Total, Net, a @string-typed DocumentCurrency and the TaxBlocks table. Each QR
                // code list field uses its own enum type. The trailing commas inside the
                // initializers are valid C#.
                return new ProfileField[]
                    {
                        new ProfileField("TaxInvoice", ProfileFieldTypeEnum.@string),
                        new ProfileField("InvoiceNumber", ProfileFieldTypeEnum.@string),
                        new ProfileField("InvoiceDate", ProfileFieldTypeEnum.date),
                        new ProfileField("InvoiceDeliveryDate", ProfileFieldTypeEnum.date),
                        new ProfileField("InvoiceDeliveryNote", ProfileFieldTypeEnum.string_list),
                        new ProfileField("InvoiceRequesterEmail", ProfileFieldTypeEnum.@string),

                        new ProfileField("ESRNumber",ProfileFieldTypeEnum.@string),
                        new ProfileField("KIDNumber",ProfileFieldTypeEnum.@string),
                        new ProfileField("PONumber",ProfileFieldTypeEnum.string_list),

                        new ProfileField("DownPayment", ProfileFieldTypeEnum.@string),

                        new ProfileField("VendorTaxNumber", ProfileFieldTypeEnum.@string),

                        new ProfileListField("InvoiceAmountBlock",ProfileFieldTypeEnum.amount_block,false,
                            new ProfileField[]
                            {
                                    new ProfileAmountField("Total",false),
                                    new ProfileAmountField("Net",false),
                                    new ProfileField("DocumentCurrency", ProfileFieldTypeEnum.@string),
                                    new ProfileTable("TaxBlocks",false,
                                        new ProfileField[]
                                            {
                                                new ProfileField("VatRate", ProfileFieldTypeEnum.@decimal),
                                                new ProfileField("VatCategory", ProfileFieldTypeEnum.@string),
                                                new ProfileAmountField("Net",false),
                                                new ProfileAmountField("Vat",false),
                                                new ProfileAmountField("Total",false)
                                            }
                                    ),
                            }
                        ),
                        new ProfileListField("SwissQRCode", ProfileFieldTypeEnum.swiss_qr_code,false,
                                   new ProfileField[]
                                   {
                                        new ProfileField("BillInformation", ProfileFieldTypeEnum.@string),
                                        new ProfileField("IBAN", ProfileFieldTypeEnum.@string),
                                        new ProfileField("Reference", ProfileFieldTypeEnum.@string),
                                        new ProfileField("QRReferenceType", ProfileFieldTypeEnum.@string),
                                        new ProfileField("QRUnstructInfo", ProfileFieldTypeEnum.@string),
                                   }
                        ),
                        new ProfileListField("IndiaQRCode", ProfileFieldTypeEnum.india_qr_code,false,
                                   new ProfileField[]
                                   {
                                        new ProfileField("IndiaQRIrnNumber", ProfileFieldTypeEnum.@string)
                                   }
                        ),
                        new ProfileListField("PortugueseQRCode", ProfileFieldTypeEnum.portuguese_qr_code,false,
                                   new ProfileField[]
                                   {
                                        new ProfileField("PortugueseQRCodeATCUD", ProfileFieldTypeEnum.@string)
                                   }
                        ),
                        new ProfileField("LeasingClassification",ProfileFieldTypeEnum.@string),
                        new ProfileField("LeasingContractNumber",ProfileFieldTypeEnum.@string),
                        new ProfileField("InvoiceGstPartnerNumber",ProfileFieldTypeEnum.@string),
                        new ProfileField("InvoicePlaceOfSupply",ProfileFieldTypeEnum.@string),
                        new ProfileField("IBANNumber",ProfileFieldTypeEnum.@string),
                        new ProfileField("RecipientTaxNumber",ProfileFieldTypeEnum.@string),
                        new ProfileField("FreightOrder",ProfileFieldTypeEnum.string_list),
                        new ProfileField("FreightSettlement",ProfileFieldTypeEnum.string_list),
                        new ProfileField("WayBill", ProfileFieldTypeEnum.string_list),
                        new ProfileField("AirWayBill", ProfileFieldTypeEnum.string_list),
                        new ProfileField("SESNumber", ProfileFieldTypeEnum.string_list),
                        new ProfileField("InvoiceCategory", ProfileFieldTypeEnum.@string),
                        new ProfileField("InvoiceContractNo", ProfileFieldTypeEnum.@string),
                        new ProfileField("InvoiceNumberOriginalInvoice", ProfileFieldTypeEnum.@string),
                        new ProfileField("InvoiceRevisionNumber", ProfileFieldTypeEnum.@string),
                        new ProfileField("InvoiceRevisionNumberOfCorrectionInvoice", ProfileFieldTypeEnum.@string),
                        new ProfileField("InvoiceCode", ProfileFieldTypeEnum.@string),
                        new ProfileField("InvoiceSecretCode1", ProfileFieldTypeEnum.@string),
                        new ProfileField("InvoiceSecretCode2", ProfileFieldTypeEnum.@string),
                        new ProfileField("InvoiceSecretCode3", ProfileFieldTypeEnum.@string),
                        new ProfileField("InvoiceSecretCode4", ProfileFieldTypeEnum.@string),
                        new ProfileField("InvoiceDateOriginalInvoice", ProfileFieldTypeEnum.date),
                        new ProfileField("InvoiceRevisionDate", ProfileFieldTypeEnum.date),
                        new ProfileField("InvoiceRevisionDateOfCorrectionInvoice", ProfileFieldTypeEnum.date),
                        new ProfileTable("Items",false,
                            new ProfileField[]
                            {
                                new ProfileField("MaterialNumber", ProfileFieldTypeEnum.@string),
                                new ProfileField("PONumber", ProfileFieldTypeEnum.@string),
                                new ProfileField("Quantity", ProfileFieldTypeEnum.@decimal),
                                new ProfileField("Unit", ProfileFieldTypeEnum.unit),
                                new ProfileField("UnitPrice", ProfileFieldTypeEnum.unitamount),
                                new ProfileField("VatRate", ProfileFieldTypeEnum.@decimal),
                                new ProfileField("VatAmount", ProfileFieldTypeEnum.amount),
                                new ProfileField("ItemQualifier", ProfileFieldTypeEnum.itemqualifier),
                                new ProfileField("ItemDescription", ProfileFieldTypeEnum.description),
                                new ProfileField("CA_GST_Rate", ProfileFieldTypeEnum.@decimal),
                                new ProfileField("CA_GST", ProfileFieldTypeEnum.amount),
                                new ProfileField("CA_PST_Rate", ProfileFieldTypeEnum.@decimal),
                                new ProfileField("CA_PST", ProfileFieldTypeEnum.amount),
                                new ProfileField("CA_HST_Rate", ProfileFieldTypeEnum.@decimal),
                                new ProfileField("CA_HST", ProfileFieldTypeEnum.amount),
                                new ProfileField("IN_CGST_Rate", ProfileFieldTypeEnum.@decimal),
                                new ProfileField("IN_CGST", ProfileFieldTypeEnum.amount),
                                new ProfileField("IN_IGST_Rate", ProfileFieldTypeEnum.@decimal),
                                new ProfileField("IN_IGST", ProfileFieldTypeEnum.amount),
                                new ProfileField("IN_SGST_Rate", ProfileFieldTypeEnum.@decimal),
                                new ProfileField("IN_SGST", ProfileFieldTypeEnum.amount),
                                new ProfileField("IN_TCS_Rate", ProfileFieldTypeEnum.@decimal),
                                new ProfileField("IN_TCS", ProfileFieldTypeEnum.amount),
                                new ProfileField("Amount", ProfileFieldTypeEnum.amount),
                                new ProfileField("CarPlate",ProfileFieldTypeEnum.@string),
                                new ProfileField("DriverName",ProfileFieldTypeEnum.@string),
                                new ProfileField("LeasingContractNumber",ProfileFieldTypeEnum.@string),
                                new ProfileField("Text", ProfileFieldTypeEnum.@string),
                                new ProfileField("FreightOrder",ProfileFieldTypeEnum.@string),
                                new ProfileField("FreightSettlement",ProfileFieldTypeEnum.@string),
                                new ProfileField("FreightSettlementItem",ProfileFieldTypeEnum.@string),
                                new ProfileField("WayBill", ProfileFieldTypeEnum.@string),
                                new ProfileField("AirWayBill", ProfileFieldTypeEnum.@string),
                                new ProfileField("SESNumber", ProfileFieldTypeEnum.@string),
                                new ProfileField("CountryOfOrigin", ProfileFieldTypeEnum.@string),
                                new ProfileField("CountryOfOriginDigitalCode", ProfileFieldTypeEnum.@string),
                                new ProfileField("CustomsDeclarationNumber", ProfileFieldTypeEnum.@string),
                                new ProfileField("SerialNumber", ProfileFieldTypeEnum.@string),
                            }
                        )
                    };
            }
            else if (scenarioId == ocrScenarioInvoiceValidation)
            {
                // Calls this method twice and joins the results, so each call builds new objects.
                // Step-two fields come first: its 40 top-level fields, ending with Items, are
                // followed by InvoicePartners, giving 41 entries with InvoicePartners at index 40.
                return GetPredefinedFields(ocrScenarioInvoiceStep2).Concat(GetPredefinedFields(ocrScenarioInvoiceStep1)).ToArray();
            }
            else if (scenarioId == ocrScenarioCustom)
            {
                // Custom returns an empty array rather than null, so callers can enumerate it
                // directly. Custom is also the Default scenario, so the default scenario starts
                // with no predefined fields.
                return new ProfileField[]
                    {
                    };
            }
            else throw new ArgumentOutOfRangeException();
        }
    }
}

/*
 * Four serializable invoice strategies for Germany, Denmark, Spain and Finland, each derived from
 * InvoiceDocumentTypeStrategy, label the fields of an OutputChannel in the local language. Each
 * constructor sets the strategy's Country from a culture tag and stores a space-separated Cultures
 * list that begins with that same tag. The override of setCountrySpecifics takes the channel and
 * fills it in place. It may first change field visibility, then calls setDisplayName once per
 * field or item column. Empty, used as the item-column argument throughout, is String.Empty
 * brought in by the static using below.
 */
using System;
using static System.String;

namespace DalmeVia.Common
{
    //Invoice
    [Serializable]
    public class DE_InvoiceStrategy : InvoiceDocumentTypeStrategy
    {
        /// <summary>
        /// Holds only data set-up; all per-channel work waits until setCountrySpecifics is called
        /// with a channel.
        /// </summary>
        public DE_InvoiceStrategy()
        {
            // The tag passed here, de-DE, is also the first entry of Cultures below, so both
            // describe the same home culture.
            Country = Country.GetCountry("de-DE");
            // One string with 17 space-separated culture tags rather than a collection; any reader
            // of Cultures must split on single spaces to get the tags.
            Cultures = "de-DE de-AT fr-BE de-CH da-DK es-ES fi-FI fr-FR en-GB it-IT nl-NL nl-BE nb-NO nn-NO sv-SE en-US ja-JP";
        }

        /// <summary>
        /// Runs in three stages on the channel it receives: delivery-date handling, then 59 labels
        /// with an explicit item-column argument, then 15 labels through the overload that takes no
        /// column argument.
        /// </summary>
        public override void setCountrySpecifics(OutputChannel channel)
        {
            // The delivery-date setup is installed with a false flag before any label is written,
            // so it acts on the channel while that channel still has the labels it arrived with.
            InstallDeliveryDatePractice(channel, false);
            // Comes after the practice call, so within this method this call decides last whether
            // the delivery-date field is shown. The field is named through the RDA_Names constant,
            // not a literal as the other strategies use.
            channel.setOutputFieldVisible(RDA_Names.deliveryDateFieldName, true);

            // The InvoiceItems field gets a label of its own here with an empty column argument;
            // its columns are labelled later with InvoiceItems as the first argument and the
            // column name as the second.
            setDisplayName(channel, "InvoiceItems", Empty, "Rechnungsposten");
            setDisplayName(channel, "CompanyCode", Empty, "Buchungskreis");
            // ESRReferenceNumber is labelled in all four strategies, even where no visibility call
            // in this file turns it on.
            setDisplayName(channel, "ESRReferenceNumber", Empty, "ESR-Nummer");
            setDisplayName(channel, "InvoiceCreditMemo", Empty, "Gutschrift");
            setDisplayName(channel, "InvoiceCurrency", Empty, "Währung");
            setDisplayName(channel, "InvoiceDate", Empty, "Belegdatum");
            setDisplayName(channel, "InvoiceDeliveryDate", Empty, "Lieferdatum");
            setDisplayName(channel, "InvoiceDeliveryNote", Empty, "Lieferscheinnummer");
            setDisplayName(channel, "InvoiceFreightAmount", Empty, "Frachtbetrag");
            setDisplayName(channel, "InvoiceHandlingCharges", Empty, "Abwicklungsgebühr");
            setDisplayName(channel, "InvoiceNumber", Empty, "Referenznummer");
            setDisplayName(channel, "InvoiceOrderNumber", Empty, "Bestellnummer");
            setDisplayName(channel, "InvoiceRequesterEmail", Empty, "Anforderer-E-Mail");
            setDisplayName(channel, "InvoiceNetAmount", Empty, "Nettobetrag");
            // Net, gross and total-tax amounts are labelled separately, so the three amount fields
            // stay distinct in the German output.
            setDisplayName(channel, "InvoiceTotalAmount", Empty, "Bruttobetrag");
            setDisplayName(channel, "InvoiceTotalTaxAmount", Empty, "Steuerbetrag");
            setDisplayName(channel, "InvoiceVatAmount", Empty, "MwSt-Betrag");
            // The VAT amount and rate fields run as a plain name plus suffixes 1 to 4, while the
            // VAT ID fields further down go up to suffix 5. Adding a further numbered field means
            // adding a matching call here and in each other strategy.
            setDisplayName(channel, "InvoiceVatAmount1", Empty, "MwSt-Betrag 1");
            setDisplayName(channel, "InvoiceVatAmount2", Empty, "MwSt-Betrag 2");
            setDisplayName(channel, "InvoiceVatAmount3", Empty, "MwSt-Betrag 3");
            setDisplayName(channel, "InvoiceVatAmount4", Empty, "MwSt-Betrag 4");
            setDisplayName(channel, "InvoiceVatID", Empty, "Kreditor-USt-Nummer");
            setDisplayName(channel, "InvoiceVatID1", Empty, "Kreditor-Steuernummer");
            setDisplayName(channel, "InvoiceVatID2", Empty, "Kreditor-Steuernummer 2");
            setDisplayName(channel, "InvoiceVatID3", Empty, "Kreditor-Steuernummer 3");
            setDisplayName(channel, "InvoiceVatID4", Empty, "Kreditor-Steuernummer 4");
            setDisplayName(channel, "InvoiceVatID5", Empty, "Kreditor-Steuernummer 5");
            setDisplayName(channel, "InvoiceVatRate", Empty, "MwSt-Satz");
            setDisplayName(channel, "InvoiceVatRate1", Empty, "MwSt-Satz 1");
            setDisplayName(channel, "InvoiceVatRate2", Empty, "MwSt-Satz 2");
            setDisplayName(channel, "InvoiceVatRate3", Empty, "MwSt-Satz 3");
            setDisplayName(channel, "InvoiceVatRate4", Empty, "MwSt-Satz 4");
            setDisplayName(channel, "InvoiceVendorName", Empty, "Kreditor-Name");
            setDisplayName(channel, "InvoiceVendorNumber", Empty, "Kreditor-Nummer");
            // From here the second argument names a column inside InvoiceItems. In this file that
            // argument is a column name only when the first argument is InvoiceItems; everywhere
            // else it is Empty.
            setDisplayName(channel, "InvoiceItems", "ItemAmount", "Betrag");
            // The delivery-note column carries the same text as the top-level InvoiceDeliveryNote
            // label, so the two can be told apart only by the level they sit on.
            setDisplayName(channel, "InvoiceItems", "ItemDeliveryNote", "Lieferscheinnummer");
            setDisplayName(channel, "InvoiceItems", "ItemDescription", "Pos.-Beschr.");
            setDisplayName(channel, "InvoiceItems", "ItemPOLineNumber", "Best.-Pos.-Nr.");
            setDisplayName(channel, "InvoiceItems", "ItemOrderNumber", "Best.-Nr.");
            setDisplayName(channel, "InvoiceItems", "ItemQuantity", "Menge");
            setDisplayName(channel, "InvoiceItems", "ItemUnit", "Best.-Mengeneinh.");
            setDisplayName(channel, "InvoiceItems", "ItemUnitPrice", "Stückpreis");
            setDisplayName(channel, "InvoiceItems", "ItemVatAmount", "MwSt-Betrag");
            setDisplayName(channel, "InvoiceItems", "ItemVatRate", "MwSt-Satz");
            // The remit-to and ship-to address fields use the prefixes Zahlungsempfänger and
            // Lieferadresse, so each group of six reads as one block.
            setDisplayName(channel, "RemitCity", Empty, "Zahlungsempfänger - Ort");
            setDisplayName(channel, "RemitCountry", Empty, "Zahlungsempfänger - Land");
            setDisplayName(channel, "RemitHouseNumber", Empty, "Zahlungsempfänger - Hausnr.");
            setDisplayName(channel, "RemitRegion", Empty, "Zahlungsempfänger - Region");
            setDisplayName(channel, "RemitStreet", Empty, "Zahlungsempfänger - Straße");
            setDisplayName(channel, "RemitZIP", Empty, "Zahlungsempfänger - PLZ");
            setDisplayName(channel, "ShipCity", Empty, "Lieferadresse - Ort");
            setDisplayName(channel, "ShipCountry", Empty, "Lieferadresse - Land");
            setDisplayName(channel, "ShipHouseNumber", Empty, "Lieferadresse - Hausnr.");
            setDisplayName(channel, "ShipRegion", Empty, "Lieferadresse - Region");
            setDisplayName(channel, "ShipStreet", Empty, "Lieferadresse - Straße");
            setDisplayName(channel, "ShipZIP", Empty, "Lieferadresse - PLZ");
            setDisplayName(channel, "ListPO", Empty, "Bestellnummernliste");
            setDisplayName(channel, "ListDN", Empty, "Lieferscheinliste");
            // ItemSignFlag is labelled after the address and list fields rather than with the
            // other item columns. Order within the call list only matters if the same field and
            // column are labelled twice.
            setDisplayName(channel, "InvoiceItems", "ItemSignFlag", "Soll/Haben");

            // From here the overload without a column argument is used. It covers recipient and
            // vendor bank and address fields that none of the four-argument calls above name.
            setDisplayName(channel, "InvoiceRecipientName", "Debitor-Name");
            setDisplayName(channel, "InvoiceRecipientName2", "Debitor-Name 2");
            setDisplayName(channel, "InvoiceRecipientVatID", "Debitor-USt-Nummer");
            setDisplayName(channel, "InvoiceVendorBankAccount", "Kreditor-Kontonummer");
            setDisplayName(channel, "InvoiceVendorBankName", "Kreditor-Bankname");
            setDisplayName(channel, "InvoiceVendorBankNumber", "Kreditor-Bankleitzahl");
            setDisplayName(channel, "InvoiceVendorCity", "Kreditor-Stadt");
            setDisplayName(channel, "InvoiceVendorIBAN", "Kreditor-IBAN");
            setDisplayName(channel, "InvoiceVendorName2", "Kreditor-Name 2");
            setDisplayName(channel, "InvoiceVendorPOBOX", "Kreditor-Postfach");
            // The label keeps part of the field name, POBOXZIP, as it stands, unlike the fully
            // German labels around it.
            setDisplayName(channel, "InvoiceVendorPOBOXZIP", "Kreditor-POBOXZIP");
            setDisplayName(channel, "InvoiceVendorState", "Kreditor-Land");
            setDisplayName(channel, "InvoiceVendorStreet", "Kreditor-Straße");
            setDisplayName(channel, "InvoiceVendorSWIFT", "Kreditor-SWIFT");
            setDisplayName(channel, "InvoiceVendorZIP", "Kreditor-Postleitzahl");
        }
    }

    /// <summary>
    /// Like the other strategies, this one carries its own Serializable attribute, because
    /// SerializableAttribute is not inherited from a base class.
    /// </summary>
    [Serializable]
    public class DK_InvoiceStrategy : InvoiceDocumentTypeStrategy
    {
        /// <summary>
        /// The Danish list also has 17 tags. It puts de-DE, sv-SE, nb-NO and nn-NO directly after
        /// the home tag and leaves the rest in the same order as the German list.
        /// </summary>
        public DK_InvoiceStrategy()
        {
            Country = Country.GetCountry("da-DK");
            Cultures = "da-DK de-DE sv-SE nb-NO nn-NO de-AT fr-BE de-CH es-ES fi-FI fr-FR en-GB it-IT nl-NL nl-BE en-US ja-JP";
        }

        /// <summary>
        /// Unlike the German strategy, this one makes no delivery-date call and uses only the
        /// four-argument setDisplayName, so recipient and vendor bank fields get no Danish label
        /// here.
        /// </summary>
        public override void setCountrySpecifics(OutputChannel channel)
        {
            // The payment-reference field is switched on by a string literal; the label for that
            // same field is set two lines below.
            channel.setOutputFieldVisible("InvoicePaymentReference", true);

            // The item field's own label is set first, as in every strategy here, before any of
            // its columns are labelled.
            setDisplayName(channel, "InvoiceItems", Empty, "Fakturapost");
            // This label exists only in the Danish and Finnish strategies, the two that also make
            // the payment-reference field visible.
            setDisplayName(channel, "InvoicePaymentReference", Empty, "Betalings-ID");
            setDisplayName(channel, "CompanyCode", Empty, "Virksomhedskode");
            setDisplayName(channel, "ESRReferenceNumber", Empty, "ESR-nummer");
            setDisplayName(channel, "InvoiceCreditMemo", Empty, "Kreditmemo");
            setDisplayName(channel, "InvoiceCurrency", Empty, "Valuta");
            setDisplayName(channel, "InvoiceDate", Empty, "Dokumentdato");
            setDisplayName(channel, "InvoiceDeliveryDate", Empty, "Leveringsdato");
            setDisplayName(channel, "InvoiceDeliveryNote", Empty, "Følgeseddelnummer");
            setDisplayName(channel, "InvoiceFreightAmount", Empty, "Fragtbeløb");
            setDisplayName(channel, "InvoiceHandlingCharges", Empty, "Ekspeditionsgebyr");
            setDisplayName(channel, "InvoiceNumber", Empty, "Referencenummer");
            setDisplayName(channel, "InvoiceOrderNumber", Empty, "PO-nummer");
            setDisplayName(channel, "InvoiceRequesterEmail", Empty, "Anmodnings-e-mail");
            setDisplayName(channel, "InvoiceNetAmount", Empty, "Nettobeløb");
            setDisplayName(channel, "InvoiceTotalAmount", Empty, "Bruttobeløb");
            // The total tax amount has a label of its own, separate from the plain Momsbeløb used
            // for the VAT amount fields below.
            setDisplayName(channel, "InvoiceTotalTaxAmount", Empty, "Totale skattebeløb");
            setDisplayName(channel, "InvoiceVatAmount", Empty, "Momsbeløb");
            setDisplayName(channel, "InvoiceVatAmount1", Empty, "Momsbeløb 1");
            setDisplayName(channel, "InvoiceVatAmount2", Empty, "Momsbeløb 2");
            setDisplayName(channel, "InvoiceVatAmount3", Empty, "Momsbeløb 3");
            setDisplayName(channel, "InvoiceVatAmount4", Empty, "Momsbeløb 4");
            // The plain VAT ID and the numbered tax IDs get different words (momsnummer and
            // skattenummer), so the unnumbered field stays distinct from IDs 1 to 5.
            setDisplayName(channel, "InvoiceVatID", Empty, "Forhandlermomsnummer");
            setDisplayName(channel, "InvoiceVatID1", Empty, "Forhandlerskattenummer");
            setDisplayName(channel, "InvoiceVatID2", Empty, "Forhandlerskattenummer 2");
            setDisplayName(channel, "InvoiceVatID3", Empty, "Forhandlerskattenummer 3");
            setDisplayName(channel, "InvoiceVatID4", Empty, "Forhandlerskattenummer 4");
            setDisplayName(channel, "InvoiceVatID5", Empty, "Forhandlerskattenummer 5");
            setDisplayName(channel, "InvoiceVatRate", Empty, "Skattesats");
            setDisplayName(channel, "InvoiceVatRate1", Empty, "Skattesats 1");
            setDisplayName(channel, "InvoiceVatRate2", Empty, "Skattesats 2");
            setDisplayName(channel, "InvoiceVatRate3", Empty, "Skattesats 3");
            setDisplayName(channel, "InvoiceVatRate4", Empty, "Skattesats 4");
            setDisplayName(channel, "InvoiceVendorName", Empty, "Forhandlernavn");
            setDisplayName(channel, "InvoiceVendorNumber", Empty, "Forhandlernummer");
            // Item columns are labelled with InvoiceItems as the parent. The Danish list has ten
            // of them here, plus ItemSignFlag at the end, the same set as in the other three
            // strategies.
            setDisplayName(channel, "InvoiceItems", "ItemAmount", "Beløb");
            setDisplayName(channel, "InvoiceItems", "ItemDeliveryNote", "Følgeseddelnummer");
            setDisplayName(channel, "InvoiceItems", "ItemDescription", "Varebeskrivelse");
            setDisplayName(channel, "InvoiceItems", "ItemPOLineNumber", "PO-linjenummer");
            setDisplayName(channel, "InvoiceItems", "ItemOrderNumber", "PO-nummer");
            setDisplayName(channel, "InvoiceItems", "ItemQuantity", "Antal");
            setDisplayName(channel, "InvoiceItems", "ItemUnit", "Ordreenhed");
            setDisplayName(channel, "InvoiceItems", "ItemUnitPrice", "Enhedspris");
            setDisplayName(channel, "InvoiceItems", "ItemVatAmount", "Skattebeløb");
            setDisplayName(channel, "InvoiceItems", "ItemVatRate", "Skattesats");
            // Remit-to labels start with Betal til and ship-to labels with Send til, six of each
            // covering city, country, house number, region, street and postcode.
            setDisplayName(channel, "RemitCity", Empty, "Betal til by");
            setDisplayName(channel, "RemitCountry", Empty, "Betal til land");
            setDisplayName(channel, "RemitHouseNumber", Empty, "Betal til husnummer");
            setDisplayName(channel, "RemitRegion", Empty, "Betal til region");
            setDisplayName(channel, "RemitStreet", Empty, "Betal til gade");
            setDisplayName(channel, "RemitZIP", Empty, "Betal til postnummer");
            setDisplayName(channel, "ShipCity", Empty, "Send til by");
            setDisplayName(channel, "ShipCountry", Empty, "Send til land");
            setDisplayName(channel, "ShipHouseNumber", Empty, "Send til husnummer");
            setDisplayName(channel, "ShipRegion", Empty, "Send til region");
            setDisplayName(channel, "ShipStreet", Empty, "Send til gade");
            setDisplayName(channel, "ShipZIP", Empty, "Send til postnummer");
            setDisplayName(channel, "ListPO", Empty, "PO-nummerliste");
            setDisplayName(channel, "ListDN", Empty, "Følgeseddelnummerliste");
            // The last call for Denmark; this strategy makes 60 label calls in all, one more than
            // Germany's four-argument block because of the payment reference.
            setDisplayName(channel, "InvoiceItems", "ItemSignFlag", "Debet/Kredit");
        }
    }
    
    /// <summary>
    /// The Spanish strategy changes no visibility, so every label set here applies to whatever
    /// visibility the channel already has.
    /// </summary>
    [Serializable]
    public class ES_InvoiceStrategy : InvoiceDocumentTypeStrategy
    {
        /// <summary>
        /// This is the only strategy here whose Cultures list has 18 tags. It adds pt-PT right
        /// after es-ES and keeps the remaining 16 tags in the German list's order, with de-DE in
        /// place of es-ES.
        /// </summary>
        public ES_InvoiceStrategy()
        {
            Country = Country.GetCountry("es-ES");
            Cultures = "es-ES pt-PT de-AT fr-BE de-CH de-DE da-DK fi-FI fr-FR en-GB it-IT nl-NL nl-BE nb-NO nn-NO sv-SE en-US ja-JP";
        }

        /// <summary>
        /// This method contains labelling calls only: 59 with a column argument, then the same 15
        /// recipient and vendor fields the German strategy labels through the shorter overload.
        /// </summary>
        public override void setCountrySpecifics(OutputChannel channel)
        {
            // Labels the InvoiceItems field itself; its columns follow further down with
            // InvoiceItems as the parent argument.
            setDisplayName(channel, "InvoiceItems", Empty, "Elementos de factura");
            setDisplayName(channel, "CompanyCode", Empty, "Sociedad");
            setDisplayName(channel, "ESRReferenceNumber", Empty, "Número ISR");
            setDisplayName(channel, "InvoiceCreditMemo", Empty, "Abono");
            setDisplayName(channel, "InvoiceCurrency", Empty, "Moneda");
            setDisplayName(channel, "InvoiceDate", Empty, "Fecha de documento");
            setDisplayName(channel, "InvoiceDeliveryDate", Empty, "Fecha de suministro");
            // The same abbreviated text is reused for the item-level delivery-note column further
            // down.
            setDisplayName(channel, "InvoiceDeliveryNote", Empty, "Bor. nº nota");
            setDisplayName(channel, "InvoiceFreightAmount", Empty, "Importe de gastos de transporte");
            setDisplayName(channel, "InvoiceHandlingCharges", Empty, "Gastos de gestión");
            setDisplayName(channel, "InvoiceNumber", Empty, "Número de referencia");
            setDisplayName(channel, "InvoiceOrderNumber", Empty, "Número de MM");
            setDisplayName(channel, "InvoiceRequesterEmail", Empty, "Correo electrónico del solicitante");
            setDisplayName(channel, "InvoiceNetAmount", Empty, "Importe neto");
            setDisplayName(channel, "InvoiceTotalAmount", Empty, "Importe bruto");
            setDisplayName(channel, "InvoiceTotalTaxAmount", Empty, "Importe de impuesto total");
            setDisplayName(channel, "InvoiceVatAmount", Empty, "Importe de IVA");
            setDisplayName(channel, "InvoiceVatAmount1", Empty, "Importe de IVA 1");
            setDisplayName(channel, "InvoiceVatAmount2", Empty, "Importe de IVA 2");
            setDisplayName(channel, "InvoiceVatAmount3", Empty, "Importe de IVA 3");
            setDisplayName(channel, "InvoiceVatAmount4", Empty, "Importe de IVA 4");
            setDisplayName(channel, "InvoiceVatID", Empty, "Número de IVA de proveedor");
            setDisplayName(channel, "InvoiceVatID1", Empty, "Número de identificación fiscal del proveedor");
            setDisplayName(channel, "InvoiceVatID2", Empty, "Número de identificación fiscal del proveedor 2");
            setDisplayName(channel, "InvoiceVatID3", Empty, "Número de identificación fiscal del proveedor 3");
            setDisplayName(channel, "InvoiceVatID4", Empty, "Número de identificación fiscal del proveedor 4");
            setDisplayName(channel, "InvoiceVatID5", Empty, "Número de identificación fiscal del proveedor 5");
            setDisplayName(channel, "InvoiceVatRate", Empty, "Tipo impositivo");
            setDisplayName(channel, "InvoiceVatRate1", Empty, "Tipo impositivo 1");
            setDisplayName(channel, "InvoiceVatRate2", Empty, "Tipo impositivo 2");
            setDisplayName(channel, "InvoiceVatRate3", Empty, "Tipo impositivo 3");
            setDisplayName(channel, "InvoiceVatRate4", Empty, "Tipo impositivo 4");
            setDisplayName(channel, "InvoiceVendorName", Empty, "Nombre de proveedor");
            setDisplayName(channel, "InvoiceVendorNumber", Empty, "Número de proveedor");
            setDisplayName(channel, "InvoiceItems", "ItemAmount", "Importe");
            setDisplayName(channel, "InvoiceItems", "ItemDeliveryNote", "Bor. nº nota");
            setDisplayName(channel, "InvoiceItems", "ItemDescription", "Descr. elemento");
            // The escape is a non-breaking space, so wherever this label wraps, Nº stays on the
            // same line as the word after it.
            setDisplayName(channel, "InvoiceItems", "ItemPOLineNumber", "Nº\u00A0linea MM");
            setDisplayName(channel, "InvoiceItems", "ItemOrderNumber", "Nº MM");
            setDisplayName(channel, "InvoiceItems", "ItemQuantity", "Cantidad");
            setDisplayName(channel, "InvoiceItems", "ItemUnit", "Unidad pedido");
            setDisplayName(channel, "InvoiceItems", "ItemUnitPrice", "Pr. unidad");
            // The item VAT column uses a shortened label, while the item rate column below reuses
            // the full Tipo impositivo text of the header-level rate field.
            setDisplayName(channel, "InvoiceItems", "ItemVatAmount", "Impor impt");
            setDisplayName(channel, "InvoiceItems", "ItemVatRate", "Tipo impositivo");
            setDisplayName(channel, "RemitCity", Empty, "Remitir a ciudad");
            setDisplayName(channel, "RemitCountry", Empty, "Remitir a país");
            setDisplayName(channel, "RemitHouseNumber", Empty, "Remitir a nº casa");
            setDisplayName(channel, "RemitRegion", Empty, "Remitir a región");
            setDisplayName(channel, "RemitStreet", Empty, "Remitir a calle");
            setDisplayName(channel, "RemitZIP", Empty, "Remitir a código postal");
            setDisplayName(channel, "ShipCity", Empty, "Enviar a ciudad");
            setDisplayName(channel, "ShipCountry", Empty, "Enviar a país");
            setDisplayName(channel, "ShipHouseNumber", Empty, "Enviar a nº casa");
            setDisplayName(channel, "ShipRegion", Empty, "Enviar a región");
            setDisplayName(channel, "ShipStreet", Empty, "Enviar a calle");
            setDisplayName(channel, "ShipZIP", Empty, "Enviar a código postal");
            setDisplayName(channel, "ListPO", Empty, "Lista Número de MM");
            setDisplayName(channel, "ListDN", Empty, "Lista de nº de albarán de entrega");
            setDisplayName(channel, "InvoiceItems", "ItemSignFlag", "Débito/Crédito");

            // Switches to the overload without a column argument for the same 15 recipient and
            // vendor fields that the German strategy labels this way.
            setDisplayName(channel, "InvoiceRecipientName", "Destinatario de la factura");
            setDisplayName(channel, "InvoiceRecipientName2", "Destinatario de la factura 2");
            setDisplayName(channel, "InvoiceRecipientVatID", "ID del IVA del destinatario de la factura");
            setDisplayName(channel, "InvoiceVendorBankAccount", "Número de cuenta bancaria del proveedor");
            setDisplayName(channel, "InvoiceVendorBankName", "Nombre del banco del proveedor");
            setDisplayName(channel, "InvoiceVendorBankNumber", "Código bancario del proveedor");
            setDisplayName(channel, "InvoiceVendorCity", "Ciudad del proveedor");
            setDisplayName(channel, "InvoiceVendorIBAN", "IBAN del proveedor");
            setDisplayName(channel, "InvoiceVendorName2", "Nombre de proveedor 2");
            setDisplayName(channel, "InvoiceVendorPOBOX", "Apartado postal del proveedor");
            // Both this field and InvoiceVendorZIP below get the same Spanish text, so in the
            // output they differ only by field name.
            setDisplayName(channel, "InvoiceVendorPOBOXZIP", "Código postal del proveedor");
            setDisplayName(channel, "InvoiceVendorState", "Estado del proveedor");
            setDisplayName(channel, "InvoiceVendorStreet", "Calle del proveedor");
            setDisplayName(channel, "InvoiceVendorSWIFT", "Número SWIFT del proveedor");
            setDisplayName(channel, "InvoiceVendorZIP", "Código postal del proveedor");
        }
    }

    /// <summary>
    /// The Finnish strategy follows the Danish pattern: one visibility call for the payment
    /// reference, then only four-argument labelling calls.
    /// </summary>
    [Serializable]
    public class FI_InvoiceStrategy : InvoiceDocumentTypeStrategy
    {
        /// <summary>
        /// The home tag fi-FI is also what Country.GetCountry receives. The list then places the
        /// Norwegian and Swedish tags, leaving 17 tags in all.
        /// </summary>
        public FI_InvoiceStrategy()
        {
            Country = Country.GetCountry("fi-FI");
            Cultures = "fi-FI nb-NO nn-NO sv-SE de-AT fr-BE de-CH de-DE da-DK es-ES fr-FR en-GB it-IT nl-NL nl-BE en-US ja-JP";
        }

        /// <summary>
        /// Runs 60 label calls after the visibility change, with no call to the shorter overload,
        /// so recipient and vendor bank fields receive no Finnish labels here.
        /// </summary>
        public override void setCountrySpecifics(OutputChannel channel)
        {
            // Visibility is set before the label two lines down, as in the Danish strategy.
            channel.setOutputFieldVisible("InvoicePaymentReference", true);

            setDisplayName(channel, "InvoiceItems", Empty, "Laskurivi");
            // InvoiceNumber further down receives this same text, so the payment reference and the
            // invoice number carry one label between them.
            setDisplayName(channel, "InvoicePaymentReference", Empty, "Viitenumero");
            setDisplayName(channel, "CompanyCode", Empty, "Yrityskoodi");
            setDisplayName(channel, "ESRReferenceNumber", Empty, "ESR-numero");
            setDisplayName(channel, "InvoiceCreditMemo", Empty, "Hyvityslasku");
            setDisplayName(channel, "InvoiceCurrency", Empty, "Valuutta");
            setDisplayName(channel, "InvoiceDate", Empty, "Asiakirjan päivämäärä");
            setDisplayName(channel, "InvoiceDeliveryDate", Empty, "Toimituspäivä");
            setDisplayName(channel, "InvoiceDeliveryNote", Empty, "Lähetysluettelon numero");
            setDisplayName(channel, "InvoiceFreightAmount", Empty, "Rahti");
            setDisplayName(channel, "InvoiceHandlingCharges", Empty, "Käsittelykulut");
            setDisplayName(channel, "InvoiceNumber", Empty, "Viitenumero");
            setDisplayName(channel, "InvoiceOrderNumber", Empty, "Ostotilausnumero");
            setDisplayName(channel, "InvoiceRequesterEmail", Empty, "Pyytäjän sähköposti");
            setDisplayName(channel, "InvoiceNetAmount", Empty, "Nettosumma");
            setDisplayName(channel, "InvoiceTotalAmount", Empty, "Bruttosumma");
            setDisplayName(channel, "InvoiceTotalTaxAmount", Empty, "Kokonaisvero");
            setDisplayName(channel, "InvoiceVatAmount", Empty, "Alv-summa");
            setDisplayName(channel, "InvoiceVatAmount1", Empty, "Alv-summa 1");
            setDisplayName(channel, "InvoiceVatAmount2", Empty, "Alv-summa 2");
            setDisplayName(channel, "InvoiceVatAmount3", Empty, "Alv-summa 3");
            setDisplayName(channel, "InvoiceVatAmount4", Empty, "Alv-summa 4");
            setDisplayName(channel, "InvoiceVatID", Empty, "Toimittajan alv-numero");
            setDisplayName(channel, "InvoiceVatID1", Empty, "Toimittajan veronumero");
            setDisplayName(channel, "InvoiceVatID2", Empty, "Toimittajan veronumero 2");
            setDisplayName(channel, "InvoiceVatID3", Empty, "Toimittajan veronumero 3");
            setDisplayName(channel, "InvoiceVatID4", Empty, "Toimittajan veronumero 4");
            setDisplayName(channel, "InvoiceVatID5", Empty, "Toimittajan veronumero 5");
            setDisplayName(channel, "InvoiceVatRate", Empty, "Veroprosentti");
            setDisplayName(channel, "InvoiceVatRate1", Empty, "Veroprosentti 1");
            setDisplayName(channel, "InvoiceVatRate2", Empty, "Veroprosentti 2");
            setDisplayName(channel, "InvoiceVatRate3", Empty, "Veroprosentti 3");
            setDisplayName(channel, "InvoiceVatRate4", Empty, "Veroprosentti 4");
            setDisplayName(channel, "InvoiceVendorName", Empty, "Toimittajan nimi");
            setDisplayName(channel, "InvoiceVendorNumber", Empty, "Toimittajatunnus");
            // The item columns repeat the parent InvoiceItems for each of the ten column names,
            // with ItemSignFlag added as the last call.
            setDisplayName(channel, "InvoiceItems", "ItemAmount", "Summa");
            setDisplayName(channel, "InvoiceItems", "ItemDeliveryNote", "Lähetysluettelon numero");
            setDisplayName(channel, "InvoiceItems", "ItemDescription", "Nimikekuvaus");
            setDisplayName(channel, "InvoiceItems", "ItemPOLineNumber", "Ostotilauksen rivinumero");
            setDisplayName(channel, "InvoiceItems", "ItemOrderNumber", "Ostotilausnumero");
            setDisplayName(channel, "InvoiceItems", "ItemQuantity", "Määrä");
            setDisplayName(channel, "InvoiceItems", "ItemUnit", "Tilausyksikkö");
            setDisplayName(channel, "InvoiceItems", "ItemUnitPrice", "Yksikköhinta");
            setDisplayName(channel, "InvoiceItems", "ItemVatAmount", "Alv-summa");
            setDisplayName(channel, "InvoiceItems", "ItemVatRate", "Veroprosentti");
            // Remit-to labels use the prefix before a colon and ship-to labels use Toimitusosoite
            // the same way, six fields each.
            setDisplayName(channel, "RemitCity", Empty, "Maksunsaaja: postitoimipaikka");
            setDisplayName(channel, "RemitCountry", Empty, "Maksunsaaja: maa");
            setDisplayName(channel, "RemitHouseNumber", Empty, "Maksunsaaja: talonumero");
            setDisplayName(channel, "RemitRegion", Empty, "Maksusaaja: alue");
            setDisplayName(channel, "RemitStreet", Empty, "Maksunsaaja: katuosoite");
            setDisplayName(channel, "RemitZIP", Empty, "Maksunsaaja: postinumero");
            setDisplayName(channel, "ShipCity", Empty, "Toimitusosoite: kaupunki");
            setDisplayName(channel, "ShipCountry", Empty, "Toimitusosoite: maa");
            setDisplayName(channel, "ShipHouseNumber", Empty, "Toimitusosoite: talonumero");
            setDisplayName(channel, "ShipRegion", Empty, "Toimitusosoite: alue");
            setDisplayName(channel, "ShipStreet", Empty, "Toimitusosoite: katu");
            setDisplayName(channel, "ShipZIP", Empty, "Toimitusosoite: postinumero");
            setDisplayName(channel, "ListPO", Empty, "Ostotilausnumeroluettelo");
            setDisplayName(channel, "ListDN", Empty, "Lähetyslistanumeroluettelo");
            // The Debet/Kredit text is identical to the Danish strategy's label for the same
            // column.
            setDisplayName(channel, "InvoiceItems", "ItemSignFlag", "Debet/Kredit");
        }
    }
}

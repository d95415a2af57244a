/*
 * Sets up Portuguese invoice handling. The constructor fixes the country and culture list, and
 * setCountrySpecifics adjusts a given channel. That method hides two QR code fields and then
 * relabels header fields, item subfields, list fields, and vendor and recipient fields by name.
 * Unlike the Polish strategy, it installs no delivery date practice and makes no field visible. It
 * creates no fields; each call addresses a name the channel is expected to carry already.
 */
using System;
using DalmeVia.Common;


namespace DalmeVia.Common
{
    /// <summary>
    /// Portuguese invoice strategy; hides the QR code fields and sets Portuguese display labels.
    /// </summary>
    [Serializable]
    public class PT_InvoiceStrategy : InvoiceDocumentTypeStrategy
    {

        /// <summary>
        /// The base constructor runs first, so the Country and Cultures assignments below replace
        /// whatever it sets.
        /// </summary>
        public PT_InvoiceStrategy()
            : base()
        {
            // The country is taken from "pt-PT", which is also first in its Cultures list.
            this.Country = DalmeVia.Common.Country.GetCountry("pt-PT");
            // Eighteen space-separated culture names. Unlike the Polish list it omits pl-PL, and
            // like that list it has no ko-KR or th-TH.
            Cultures = "pt-PT de-AT fr-BE de-CH de-DE da-DK es-ES fi-FI fr-FR en-GB it-IT nl-NL nl-BE nb-NO nn-NO sv-SE en-US ja-JP";
        }

        /// <summary>
        /// Visibility and labels are set on fields already on the channel; a name must match the
        /// field name exactly to be found.
        /// </summary>
        public override void setCountrySpecifics(OutputChannel channel)
        {
            // Both QR code fields are hidden yet still given labels below, so the labels apply if
            // they are shown later.
            channel.setOutputFieldVisible("PortugueseQRCode", false);
            // The ATCUD field is hidden as a top-level field by its own name, not as a subfield of
            // PortugueseQRCode.
            channel.setOutputFieldVisible("PortugueseQRCodeATCUD", false);
            setDisplayName(channel, "PortugueseQRCode", "", "QR-Code");
            setDisplayName(channel, "PortugueseQRCodeATCUD", "", "QR-Code ATCUD");

            // An empty subfield argument labels the top-level field or group itself.
            setDisplayName(channel, "InvoiceItems", "", "Items da fatura");
            // Only the label text is touched here. No control type or lookup setting of
            // CompanyCode changes.
            setDisplayName(channel, "CompanyCode", "", "Código da empresa");
            setDisplayName(channel, "ESRReferenceNumber", "", "Número ESR");
            setDisplayName(channel, "InvoiceCreditMemo", "", "Nota de crédito");
            setDisplayName(channel, "InvoiceCurrency", "", "Moeda");
            setDisplayName(channel, "InvoiceDate", "", "Data do documento");
            setDisplayName(channel, "InvoiceDeliveryDate", "", "Data do fornecimento");
            setDisplayName(channel, "InvoiceDeliveryNote", "", "Número da nota de entrega");
            setDisplayName(channel, "InvoiceFreightAmount", "", "Montante do frete");
            // This label is not in Portuguese, unlike the labels around it.
            setDisplayName(channel, "InvoiceHandlingCharges", "", "Abwicklungsgebühr");
            setDisplayName(channel, "InvoiceNumber", "", "Número de referência");
            setDisplayName(channel, "InvoiceOrderNumber", "", "Nº do pedido de compra");
            setDisplayName(channel, "InvoiceRequesterEmail", "", "Email do solicitante");
            setDisplayName(channel, "InvoiceNetAmount", "", "Montante líquido");
            setDisplayName(channel, "InvoiceTotalAmount", "", "Montante bruto");
            setDisplayName(channel, "InvoiceTotalTaxAmount", "", "Montante total do imposto");
            // The VAT amount and rate labels run 1 to 4, matching InvoiceVatAmount1-4 and
            // InvoiceVatRate1-4, while the VAT ID series below runs 1 to 5.
            setDisplayName(channel, "InvoiceVatAmount", "", "Montante do IVA");
            setDisplayName(channel, "InvoiceVatAmount1", "", "Montante do IVA 1");
            setDisplayName(channel, "InvoiceVatAmount2", "", "Montante do IVA 2");
            setDisplayName(channel, "InvoiceVatAmount3", "", "Montante do IVA 3");
            setDisplayName(channel, "InvoiceVatAmount4", "", "Montante do IVA 4");
            setDisplayName(channel, "InvoiceVatID", "", "Número do IVA do fornecedor");
            // InvoiceVatID1 is worded differently from InvoiceVatID. IDs 2 to 5 reuse the
            // InvoiceVatID1 text with their number appended.
            setDisplayName(channel, "InvoiceVatID1", "", "Nº de identificação fiscal");
            setDisplayName(channel, "InvoiceVatID2", "", "Nº de identificação fiscal 2");
            setDisplayName(channel, "InvoiceVatID3", "", "Nº de identificação fiscal 3");
            setDisplayName(channel, "InvoiceVatID4", "", "Nº de identificação fiscal 4");
            setDisplayName(channel, "InvoiceVatID5", "", "Nº de identificação fiscal 5");
            // The same text is also the ItemVatRate subfield label below. The two are separate
            // literals, so editing one leaves the other as it is.
            setDisplayName(channel, "InvoiceVatRate", "", "Taxa do imposto");
            setDisplayName(channel, "InvoiceVatRate1", "", "Taxa do imposto 1");
            setDisplayName(channel, "InvoiceVatRate2", "", "Taxa do imposto 2");
            setDisplayName(channel, "InvoiceVatRate3", "", "Taxa do imposto 3");
            setDisplayName(channel, "InvoiceVatRate4", "", "Taxa do imposto 4");
            setDisplayName(channel, "InvoiceVendorName", "", "Nome do fornecedor");
            setDisplayName(channel, "InvoiceVendorNumber", "", "Número do fornecedor");
            // These calls label the subfields inside the InvoiceItems group by their subfield
            // names.
            setDisplayName(channel, "InvoiceItems", "ItemAmount", "Montante");
            // Each item call names both the group and the subfield, so a subfield name that is
            // misspelled or not in InvoiceItems gets no label.
            setDisplayName(channel, "InvoiceItems", "ItemDeliveryNote", "Nº guia rem.");
            setDisplayName(channel, "InvoiceItems", "ItemDescription", "Descrição do item");
            setDisplayName(channel, "InvoiceItems", "ItemPOLineNumber", "Linha ped. compra");
            setDisplayName(channel, "InvoiceItems", "ItemOrderNumber", "Nº ped. compra");
            setDisplayName(channel, "InvoiceItems", "ItemQuantity", "Quantidade");
            setDisplayName(channel, "InvoiceItems", "ItemUnit", "Unidade do pedido");
            setDisplayName(channel, "InvoiceItems", "ItemUnitPrice", "Preço unitário");
            setDisplayName(channel, "InvoiceItems", "ItemVatAmount", "Montante do imposto");
            setDisplayName(channel, "InvoiceItems", "ItemVatRate", "Taxa do imposto");
            // Remit and Ship labels each cover six address parts and differ only in para remessa
            // versus para entrega.
            setDisplayName(channel, "RemitCity", "", "Cidade para remessa");
            setDisplayName(channel, "RemitCountry", "", "País para remessa");
            setDisplayName(channel, "RemitHouseNumber", "", "N° da residência para remessa");
            setDisplayName(channel, "RemitRegion", "", "Região para remessa");
            setDisplayName(channel, "RemitStreet", "", "Endereço para remessa");
            setDisplayName(channel, "RemitZIP", "", "Cód.Postal para remessa");
            setDisplayName(channel, "ShipCity", "", "Cidade para entrega");
            setDisplayName(channel, "ShipCountry", "", "País para entrega");
            setDisplayName(channel, "ShipHouseNumber", "", "N° da residência para entrega");
            setDisplayName(channel, "ShipRegion", "", "Região para entrega");
            setDisplayName(channel, "ShipStreet", "", "Endereço para entrega");
            // This label ends with a trailing space, which is kept as part of the display text.
            setDisplayName(channel, "ShipZIP", "", "Cód.Postal para entrega ");
            // The list fields are addressed by their own top-level names. The ItemSignFlag call
            // that follows goes back to the InvoiceItems group.
            setDisplayName(channel, "ListPO", "", "Lista de números de PC");
            setDisplayName(channel, "ListDN", "", "Lista de números de notas de entrega");
            setDisplayName(channel, "InvoiceItems", "ItemSignFlag", "Débito/Crédito");

            // The vendor and recipient fields use the overload without a subfield argument.
            setDisplayName(channel, "InvoiceRecipientName", "Destinatário da fatura");
            // The recipient VAT ID label uses the abbreviation VAT, while the header VAT ID and
            // amount labels above use IVA.
            setDisplayName(channel, "InvoiceRecipientName2", "Destinatário da fatura 2");
            setDisplayName(channel, "InvoiceRecipientVatID", "Destinatário da fatura ID VAT");
            setDisplayName(channel, "InvoiceVendorBankAccount", "Número da conta bancária do fornecedor");
            setDisplayName(channel, "InvoiceVendorBankName", "Nome da conta bancária do fornecedor");
            setDisplayName(channel, "InvoiceVendorBankNumber", "Nome do banco do fornecedor");
            setDisplayName(channel, "InvoiceVendorCity", "Cidade do fornecedor");
            setDisplayName(channel, "InvoiceVendorIBAN", "IBAN do fornecedor");
            setDisplayName(channel, "InvoiceVendorName2", "Nome do fornecedor 2");
            setDisplayName(channel, "InvoiceVendorPOBOX", "Caixa postal do fornecedor");
            // CEP is used for the vendor postal code labels, while the remit and ship labels above
            // use Cód.Postal.
            setDisplayName(channel, "InvoiceVendorPOBOXZIP", "CEP da caixa postal do fornecedor");
            setDisplayName(channel, "InvoiceVendorState", "Estado do fornecedor");
            setDisplayName(channel, "InvoiceVendorStreet", "Rua do fornecedor");
            setDisplayName(channel, "InvoiceVendorSWIFT", "Número SWIFT do fornecedor");
            setDisplayName(channel, "InvoiceVendorZIP", "CEP do fornecedor");



        }

    }
}

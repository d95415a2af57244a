/*
 * Sets up Brazilian invoice output. The constructor picks the country by culture code, sets the
 * cultures the strategy serves, and turns on the special category flag. When setCountrySpecifics
 * is given an output channel with an editable data source, it adds a category dropdown with three
 * Portuguese choices. It then relabels the channel's invoice fields in Portuguese, covering
 * top-level fields, line-item subfields of the "InvoiceItems" group, and the remit, ship, vendor
 * and recipient fields.
 */
using System;

namespace DalmeVia.Common
{
    /// <summary>
    /// Brazilian invoice setup: adds a category dropdown and gives the fields Portuguese labels.
    /// </summary>
    [Serializable]
    public class BR_InvoiceStrategy : InvoiceDocumentTypeStrategy
    {
        /// <summary>
        /// The constructor sets only the strategy's settings; no fields are created until
        /// setCountrySpecifics runs with a channel.
        /// </summary>
        public BR_InvoiceStrategy()
		{
            // The country is looked up by the same "pt-BR" code that opens the Cultures list
            // below.
            Country = Common.Country.GetCountry("pt-BR");
            // One space-separated string of 19 culture codes, with pt-BR first and pt-PT second,
            // followed by other European codes plus en-US and ja-JP.
            Cultures = "pt-BR pt-PT de-AT fr-BE de-CH de-DE da-DK es-ES fi-FI fr-FR en-GB it-IT nl-NL nl-BE nb-NO nn-NO sv-SE en-US ja-JP";
            // Tells the base strategy that this country uses its own invoice category field.
            useSpecialInvoiceCategory = true;
		}

        /// <summary>
        /// This override does not call the base method. It adds one field, fills that field's
        /// dropdown list, and then sets display names, in that order.
        /// </summary>
        public override void setCountrySpecifics(OutputChannel channel)
        {
            // The data source must implement IEditableDataSource; otherwise the cast throws before
            // any field is added.
            IEditableDataSource ds = (IEditableDataSource)channel.DataSource;
            // Order value 4 places the category near the top of the field list.
            OutputField field = this.AddField(channel, ds, "InvoiceCategory", "Categoria de faturas", "InvoiceCategory", true, false, 4);
            // As a ComboBox, the field offers the entries that the loop below appends to
            // ComboBoxSettings.List.
            field.PresentationProperties.ControlType = ControlType.ComboBox;

            // The English keys only name each choice; only the Portuguese values become dropdown
            // items, so the stored value is the translated text.
            System.Collections.Generic.Dictionary<string, string> dict = new System.Collections.Generic.Dictionary<string,string>();
            // Dictionary.Add throws on a duplicate key, so every choice needs a distinct English
            // name.
            dict.Add("Down payment", "Adiantamento");
            // The longest choice; its full Portuguese name becomes the stored category text when
            // picked.
            dict.Add("Service invoice", "Nota fiscal de serviços eletrônica");
            // With three entries, the loop below appends three ComboBoxItem objects to the list.
            dict.Add("Other", "Outro");

            // Items appear in the dictionary's enumeration order.
            foreach (String key in dict.Keys)
            {
                // Each item wraps only the Portuguese value looked up by its English key, so the
                // keys themselves never reach the list.
                field.PresentationProperties.ComboBoxSettings.List.Add(new ComboBoxItem(dict[key]));
            }

            // Labels are applied after the category field is added, but they target only base
            // fields, so the order of these steps does not matter.
            setDisplayName(channel, "InvoiceItems", "", "Items da fatura");
            // These labels cover codes, dates, reference numbers and amounts; each call targets a
            // top-level field named in the second argument.
            setDisplayName(channel, "CompanyCode", "", "Código da empresa");
            setDisplayName(channel, "ESRReferenceNumber", "", "Número ESR");
            setDisplayName(channel, "InvoiceCreditMemo", "", "Nota de crédito");
            setDisplayName(channel, "InvoiceCurrency", "", "Moeda");
            setDisplayName(channel, "InvoiceDate", "", "Data do documento");
            setDisplayName(channel, "InvoiceDeliveryDate", "", "Data do fornecimento");
            setDisplayName(channel, "InvoiceDeliveryNote", "", "Número da nota de entrega");
            setDisplayName(channel, "InvoiceFreightAmount", "", "Montante do frete");
            setDisplayName(channel, "InvoiceHandlingCharges", "", "Abwicklungsgebühr");
            setDisplayName(channel, "InvoiceNumber", "", "Número de referência");
            setDisplayName(channel, "InvoiceOrderNumber", "", "Nº do pedido de compra");
            setDisplayName(channel, "InvoiceRequesterEmail", "", "Email do solicitante");
            setDisplayName(channel, "InvoiceNetAmount", "", "Montante líquido");
            setDisplayName(channel, "InvoiceTotalAmount", "", "Montante bruto");
            setDisplayName(channel, "InvoiceTotalTaxAmount", "", "Montante total do imposto");
            setDisplayName(channel, "InvoiceVatAmount", "", "Montante do IVA");
            // The numbered VAT amounts 1 to 4 each get a label ending in the same number, matching
            // their field names.
            setDisplayName(channel, "InvoiceVatAmount1", "", "Montante do IVA 1");
            setDisplayName(channel, "InvoiceVatAmount2", "", "Montante do IVA 2");
            setDisplayName(channel, "InvoiceVatAmount3", "", "Montante do IVA 3");
            setDisplayName(channel, "InvoiceVatAmount4", "", "Montante do IVA 4");
            setDisplayName(channel, "InvoiceVatID", "", "Número do IVA do fornecedor");
            // VAT IDs 1 to 5 are labelled as tax identification numbers, while the unnumbered
            // InvoiceVatID above is labelled as the vendor's VAT number.
            setDisplayName(channel, "InvoiceVatID1", "", "Nº de identificação fiscal");
            setDisplayName(channel, "InvoiceVatID2", "", "Nº de identificação fiscal 2");
            setDisplayName(channel, "InvoiceVatID3", "", "Nº de identificação fiscal 3");
            setDisplayName(channel, "InvoiceVatID4", "", "Nº de identificação fiscal 4");
            setDisplayName(channel, "InvoiceVatID5", "", "Nº de identificação fiscal 5");
            // Rates follow the same numbering as the amounts: the unnumbered rate, then rates 1 to
            // 4.
            setDisplayName(channel, "InvoiceVatRate", "", "Taxa do imposto");
            setDisplayName(channel, "InvoiceVatRate1", "", "Taxa do imposto 1");
            setDisplayName(channel, "InvoiceVatRate2", "", "Taxa do imposto 2");
            setDisplayName(channel, "InvoiceVatRate3", "", "Taxa do imposto 3");
            setDisplayName(channel, "InvoiceVatRate4", "", "Taxa do imposto 4");
            setDisplayName(channel, "InvoiceVendorName", "", "Nome do fornecedor");
            setDisplayName(channel, "InvoiceVendorNumber", "", "Número do fornecedor");
            // Line item labels need the "InvoiceItems" group name to reach the subfields.
            setDisplayName(channel, "InvoiceItems", "ItemAmount", "Montante");
            // Item labels use short abbreviated forms such as "Nº guia rem.", which keeps the
            // column headings brief.
            setDisplayName(channel, "InvoiceItems", "ItemDeliveryNote", "Nº guia rem.");
            setDisplayName(channel, "InvoiceItems", "ItemDescription", "Descrição do item");
            setDisplayName(channel, "InvoiceItems", "ItemPOLineNumber", "Linha ped. compra");
            setDisplayName(channel, "InvoiceItems", "ItemOrderNumber", "Nº ped. compra");
            setDisplayName(channel, "InvoiceItems", "ItemQuantity", "Quantidade");
            setDisplayName(channel, "InvoiceItems", "ItemUnit", "Unidade do pedido");
            setDisplayName(channel, "InvoiceItems", "ItemUnitPrice", "Preço unitário");
            setDisplayName(channel, "InvoiceItems", "ItemVatAmount", "Montante do imposto");
            setDisplayName(channel, "InvoiceItems", "ItemVatRate", "Taxa do imposto");
            // Remit address labels all end in "para remessa", and the ship address labels from
            // ShipCity on end in "para entrega", so the two addresses can be told apart.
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
            setDisplayName(channel, "ShipZIP", "", "Cód.Postal para entrega ");
            // ListPO and ListDN are top-level fields, so they use the same form as the other
            // top-level labels.
            setDisplayName(channel, "ListPO", "", "Lista de números de PC");
            setDisplayName(channel, "ListDN", "", "Lista de números de notas de entrega");
            // The sign flag is relabelled here after the list fields, using the same
            // group-plus-subfield form as the earlier item labels.
            setDisplayName(channel, "InvoiceItems", "ItemSignFlag", "Débito/Crédito");
            // This overload takes field and label only, for top-level fields.
            setDisplayName(channel, "InvoiceRecipientName", "Destinatário da fatura");
            setDisplayName(channel, "InvoiceRecipientName2", "Destinatário da fatura 2");
            setDisplayName(channel, "InvoiceRecipientVatID", "Destinatário da fatura ID VAT");
            // The vendor bank labels name the account number, the account name and the bank
            // separately.
            setDisplayName(channel, "InvoiceVendorBankAccount", "Número da conta bancária do fornecedor");
            setDisplayName(channel, "InvoiceVendorBankName", "Nome da conta bancária do fornecedor");
            setDisplayName(channel, "InvoiceVendorBankNumber", "Nome do banco do fornecedor");
            setDisplayName(channel, "InvoiceVendorCity", "Cidade do fornecedor");
            setDisplayName(channel, "InvoiceVendorIBAN", "IBAN do fornecedor");
            setDisplayName(channel, "InvoiceVendorName2", "Nome do fornecedor 2");
            setDisplayName(channel, "InvoiceVendorPOBOX", "Caixa postal do fornecedor");
            // Both ZIP labels use "CEP", while the remit and ship labels use "Cód.Postal".
            setDisplayName(channel, "InvoiceVendorPOBOXZIP", "CEP da caixa postal do fornecedor");
            setDisplayName(channel, "InvoiceVendorState", "Estado do fornecedor");
            setDisplayName(channel, "InvoiceVendorStreet", "Rua do fornecedor");
            setDisplayName(channel, "InvoiceVendorSWIFT", "Número SWIFT do fornecedor");
            // The last label; after the category field, this method only changes display names and
            // adds no further fields.
            setDisplayName(channel, "InvoiceVendorZIP", "CEP do fornecedor");
        }

    }
}

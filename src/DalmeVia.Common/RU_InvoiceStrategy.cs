/*
 * Defines the Russian invoice output: the constructor fixes the country to ru-RU, offers Russian,
 * British English and German cultures, and turns on the base class's special invoice category
 * flag. setCountrySpecifics then changes an output channel in three steps. It enables the delivery
 * date. It adds Russian-specific header fields, including an invoice category combo box, fields
 * that point back to an original or revised invoice, and consignor, consignee and payer fields,
 * plus three customs columns on the invoice items. Last, it relabels the standard header fields
 * and item columns with Russian display names.
 */
using System;
using System.Collections.Generic;
using DrabeTix.Diagnostics.Tracing;

namespace DalmeVia.Common
{
    /// <summary>
    ///     Class to define the Invoice output for RU (Russia)
    /// </summary>
    [Serializable]
    public class RU_InvoiceStrategy : InvoiceDocumentTypeStrategy
    {
        public RU_InvoiceStrategy()
        {
            Country = Country.GetCountry("ru-RU");
            // A space-separated list of culture codes, in the same form the other strategies use.
            Cultures = "ru-RU en-GB de-DE";
            // Among the strategies shown, only this one sets the base-class
            // useSpecialInvoiceCategory flag.
            useSpecialInvoiceCategory = true;
        }

        /// <summary>
        /// Works only through base-class helpers on the given channel. It adds fields before it
        /// renames the standard ones, so the added fields get their Russian labels directly from
        /// AddField rather than from setDisplayName.
        /// </summary>
        public override void setCountrySpecifics(OutputChannel channel)
        {
            InstallDeliveryDatePractice(channel, false);
            // This runs after InstallDeliveryDatePractice, so this call decides the delivery date
            // field's final visibility.
            channel.setOutputFieldVisible(RDA_Names.deliveryDateFieldName, true);

            // A direct cast: if the channel's DataSource does not implement IEditableDataSource,
            // an InvalidCastException is thrown before any field is added.
            var ods = (IEditableDataSource) channel.DataSource;
            // The returned field is kept so that the following lines can make it a combo box and
            // fill in its choices.
            var field = AddField(channel, ods, "InvoiceCategory", "Тип счета-фактуры", "InvoiceCategory", true, false, 4);

            field.PresentationProperties.ControlType = ControlType.ComboBox;
            // Dictionary.Add throws ArgumentException on a repeated key, so every category key
            // below must stay unique.
            var list = new Dictionary<string, string>();
            // Only the first and last entries have a Russian value; the others use the English key
            // unchanged as the value.
            list.Add("Down payment","Авансовый платеж");
            list.Add("VAT invoice goods","VAT invoice goods");
            list.Add("VAT invoice services", "VAT invoice services");
            list.Add("Revision invoice goods", "Revision invoice goods");
            list.Add("Revision invoice services","Revision invoice services");
            list.Add("Correction invoice (goods)", "Correction invoice (goods)");
            list.Add("Revision of correction invoice (goods)", "Revision of correction invoice (goods)");
            list.Add("TORG12 (goods)", "TORG12 (goods)");
            list.Add("Acceptance ACT (services)", "Acceptance ACT (services)");
            list.Add("Proforma invoice", "Proforma invoice");
            list.Add("Import invoice", "Import invoice");
            list.Add("Combination of VAT invoice goods + TORG 12", "Combination of VAT invoice goods + TORG 12");
            list.Add("Combination of VAT invoice services + AccACT", "Combination of VAT invoice services + AccACT");
            list.Add("Other", "Другой");
            // Only the dictionary values become combo box items; the keys serve just to look up
            // each value.
            foreach (var key in list.Keys)
            {
                field.PresentationProperties.ComboBoxSettings.List.Add(new ComboBoxItem(list[key]));
            }

            // These three fields give the date and number of the original invoice and the contract
            // number. Each passes its own name again as the third argument.
            AddField(channel, ods, "InvoiceDateOriginalInvoice", "Дата исходного счета-фактуры", "InvoiceDateOriginalInvoice", true, false, 191);
            AddField(channel, ods, "InvoiceNumberOriginalInvoice", "Номер исходного счета-фактуры", "InvoiceNumberOriginalInvoice", true, false, 181);
            AddField(channel, ods, "InvoiceContractNo", "Номер договора", "InvoiceContractNo", true, false, 179);
            // Unlike the fields above, the four revision fields all pass "ART" as the third
            // argument.
            AddField(channel, ods, "InvoiceRevisionNumber", "Номер ревизии", "ART", true, false, 195);
            AddField(channel, ods, "InvoiceRevisionDate", "Дата ревизии", "ART", true, false, 196);
            AddField(channel, ods, "InvoiceRevisionNumberOfCorrectionInvoice", "Номер ревизии  корректировочного счета-фактуры", "ART", true, false, 197);
            AddField(channel, ods, "InvoiceRevisionDateOfCorrectionInvoice", "Дата ревизии корректировочного счета-фактуры", "ART", true, false, 198);
            // Adds three customs-related columns as sub-fields of the InvoiceItems group, not as
            // header fields; their final arguments are 91 to 93.
            AddSubField(channel, ods, "ItemCountryOfOriginDigitalCode", "Цифровой код страны происхождения", "InvoiceItems_ItemCountryOfOriginDigitalCode", "InvoiceItems", false, 91);
            AddSubField(channel, ods, "ItemCountryOfOrigin", "Страна происхождения", "InvoiceItems_ItemCountryOfOrigin", "InvoiceItems", false, 92);
            AddSubField(channel, ods, "ItemCustomsDeclarationNumber", "Таможенная декларация номер", "InvoiceItems_ItemCustomsDeclarationNumber", "InvoiceItems", false, 93);

            // The consignor, consignee and payer fields take the consecutive numbers 151 to 155.
            AddField(channel, ods, "InvoiceConsignorName", "Отправитель счета-фактуры", "InvoiceConsignorName", true, false, 151);
            AddField(channel, ods, "InvoiceConsignorAddress", "Адрес отправителя счета-фактуры", "InvoiceConsignorAddress", true, false, 152);
            AddField(channel, ods, "InvoiceConsigneeName", "Aдресат счета-фактуры", "InvoiceConsigneeName", true, false, 153);
            AddField(channel, ods, "InvoiceConsigneeAddress", "Адрес aдресат счета-фактуры", "InvoiceConsigneeAddress", true, false, 154);
            AddField(channel, ods, "InvoicePayerAddress", "Адрес плательщик счета-фактуры", "InvoicePayerAddress", true, false, 155);

            // An empty second argument relabels a top-level field. A name in that position, as
            // used from the InvoiceItems rows further down, relabels that sub-field inside the
            // group.
            setDisplayName(channel, "InvoiceItems", "", "Позиции счета");
            setDisplayName(channel, "CompanyCode", "", "Код компании");
            setDisplayName(channel, "InvoiceCreditMemo", "", "Кредитовое авизо");
            setDisplayName(channel, "InvoiceCurrency", "", "Валюта");
            setDisplayName(channel, "InvoiceDate", "", "Дата документа");
            setDisplayName(channel, "InvoiceDeliveryDate", "", "Дата поставки");
            setDisplayName(channel, "InvoiceDeliveryNote", "", "Номер накладной");
            setDisplayName(channel, "InvoiceFreightAmount", "", "Объем груза");
            setDisplayName(channel, "InvoiceHandlingCharges", "", "Плата за обработку груза");
            setDisplayName(channel, "InvoiceNumber", "", "Ссылочный номер");
            setDisplayName(channel, "InvoiceOrderNumber", "", "Номер заказа на поставку");
            setDisplayName(channel, "InvoiceRequesterEmail", "", "Адрес эл. почты заказчика");
            setDisplayName(channel, "InvoiceNetAmount", "", "Чистая сумма");
            setDisplayName(channel, "InvoiceTotalAmount", "", "Сумма брутто");
            setDisplayName(channel, "InvoiceTotalTaxAmount", "", "Общая сумма налогов");

            // The numbered VAT amounts 1 to 4 and VAT rates 1 to 4 are renamed one by one; each
            // has its own display name with a numeric prefix.
            setDisplayName(channel, "InvoiceVatAmount", "", "Сумма НДС");
            setDisplayName(channel, "InvoiceVatAmount1", "", "1. Сумма НДС");
            setDisplayName(channel, "InvoiceVatAmount2", "", "2. Сумма НДС");
            setDisplayName(channel, "InvoiceVatAmount3", "", "3. Сумма НДС");
            setDisplayName(channel, "InvoiceVatAmount4", "", "4. Сумма НДС");
            setDisplayName(channel, "InvoiceVatID", "", "Номер поставщика для НДС");

            // VAT IDs 1 to 5 are renamed, which is one more than the four numbered rates and
            // amounts.
            setDisplayName(channel, "InvoiceVatID1", "", "Налоговый номер поставщика");
            setDisplayName(channel, "InvoiceVatID2", "", "Налоговый номер поставщика 2");
            setDisplayName(channel, "InvoiceVatID3", "", "Налоговый номер поставщика 3");
            setDisplayName(channel, "InvoiceVatID4", "", "Налоговый номер поставщика 4");
            setDisplayName(channel, "InvoiceVatID5", "", "Налоговый номер поставщика 5");
            setDisplayName(channel, "InvoiceVatRate", "", "Ставка налога");
            setDisplayName(channel, "InvoiceVatRate1", "", "1. Ставка налога");
            setDisplayName(channel, "InvoiceVatRate2", "", "2. Ставка налога");
            setDisplayName(channel, "InvoiceVatRate3", "", "3. Ставка налога");
            setDisplayName(channel, "InvoiceVatRate4", "", "4. Ставка налога");
            setDisplayName(channel, "InvoiceVendorName", "", "Имя поставщика");
            setDisplayName(channel, "InvoiceVendorNumber", "", "Номер поставщика");
            // From here, the second argument names a column of the InvoiceItems group.
            setDisplayName(channel, "InvoiceItems", "ItemAmount", "Сумма");
            setDisplayName(channel, "InvoiceItems", "ItemDeliveryNote", "Номер накладной");
            setDisplayName(channel, "InvoiceItems", "ItemDescription", "Описание позиции");
            setDisplayName(channel, "InvoiceItems", "ItemPOLineNumber", "Номер строки заказа на поставку");
            setDisplayName(channel, "InvoiceItems", "ItemOrderNumber", "Номер заказа на поставку");
            setDisplayName(channel, "InvoiceItems", "ItemQuantity", "Количество");
            setDisplayName(channel, "InvoiceItems", "ItemUnit", "Единица измерения заказа");
            setDisplayName(channel, "InvoiceItems", "ItemUnitPrice", "Цена за единицу");
            setDisplayName(channel, "InvoiceItems", "ItemVatAmount", "Сумма налога");
            setDisplayName(channel, "InvoiceItems", "ItemVatRate", "Ставка налога");
            setDisplayName(channel, "RemitCity", "", "Перечислить для города");
            setDisplayName(channel, "RemitCountry", "", "Перечислить для страны");
            setDisplayName(channel, "RemitHouseNumber", "", "Перечислить для № дома");
            setDisplayName(channel, "RemitRegion", "", "Перечислить для области");
            setDisplayName(channel, "RemitStreet", "", "Перечислить для улицы");
            setDisplayName(channel, "RemitZIP", "", "Перечислить для почтового индекса");
            setDisplayName(channel, "ShipCity", "", "Доставить для города");
            setDisplayName(channel, "ShipCountry", "", "Доставить для страны");
            setDisplayName(channel, "ShipHouseNumber", "", "Доставить для номера дома");
            setDisplayName(channel, "ShipRegion", "", "Доставить для области");
            setDisplayName(channel, "ShipStreet", "", "Доставить для улицы");
            setDisplayName(channel, "ShipZIP", "", "Доставить для почтового индекса");
            setDisplayName(channel, "ListPO", "", "Список номеров накладных");
            setDisplayName(channel, "ListDN", "", "Номер накладной в списке");
            setDisplayName(channel, "InvoiceItems", "ItemSignFlag", "Дебет/кредит");
            // These calls use a setDisplayName overload with no sub-field argument, and it takes
            // only the field name and the display text.
            setDisplayName(channel, "InvoiceRecipientName", "Получатель счета");
            setDisplayName(channel, "InvoiceRecipientName2", "2. Получатель счета");
            setDisplayName(channel, "InvoiceRecipientVatID", "ID получателя счета за НДС");
            setDisplayName(channel, "InvoiceVendorBankAccount", "Номер банковского счета поставщика");
            setDisplayName(channel, "InvoiceVendorBankName", "Название банковского счета поставщика");
            setDisplayName(channel, "InvoiceVendorBankNumber", "Название банка поставщика");
            setDisplayName(channel, "InvoiceVendorCity", "Город поставщика");
            setDisplayName(channel, "InvoiceVendorIBAN", "Международный номер банковского счета поставщика");
            setDisplayName(channel, "InvoiceVendorName2", "2. Имя поставщика");
            setDisplayName(channel, "InvoiceVendorPOBOX", "Абонентский ящик поставщика");
            setDisplayName(channel, "InvoiceVendorPOBOXZIP", "Индекс абонентского ящика поставщика");
            setDisplayName(channel, "InvoiceVendorState", "Область поставщика");
            setDisplayName(channel, "InvoiceVendorStreet", "Улица поставщика");
            setDisplayName(channel, "InvoiceVendorSWIFT", "Номер SWIFT поставщика");
            setDisplayName(channel, "InvoiceVendorZIP", "Индекс поставщика");
        }
    }
}

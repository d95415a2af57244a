/*
 * Declares two enums: ProfileFieldTypeEnum, the kinds of field a profile can hold, which the
 * scenario field lists and tables pick from, and ETextProcessingMode, a four-valued processing
 * mode.
 */
namespace GarviRio
{
    // Represents the type used for field fetched from the IEE Server
    public enum ProfileFieldTypeEnum
    {
        @string,
        amount,
        barcode,
        business_entity,
        @class,
        currency,
        date,
        @decimal,
        amount_block,
        string_list,
        invoice_partners,
        table,
        document_separation,
        swiss_qr_code,
        india_qr_code,
        portuguese_qr_code,
        page_number,
        itemqualifier,
        unit,
        description,
        snapmatch,
        entityextractor,
        entitymatcher,
        strong_indicator_extractor,
        entity_linker,
        entityattributes,
        address,
        list,
        unitamount,
        sentiment,
        subjectivity,
        namedentityrecognition,
        organisationnames,
        personnames,
        geopoliticallocations,
        geophysicalnames,
        trademarks,
        lifesciences,
        events,
        currencies,
        url,
        email,
        ipaddress,
        twitter,
        hashtag,
        filename,
        pii,
        contentsummery,
        internationalpresstelecommunicationscouncil,
        industryclassificationbenchmark,
        libraryofcongressthesaurusforgraphicmaterial,
        energytechnologydataexchangeandinternationalnuclearinformationsystem,
        ggapci
    }

    /// <summary>
    /// Values are set explicitly, so reordering these members leaves each numeric value unchanged.
    /// </summary>
    public enum ETextProcessingMode
    {
        ETextOnly = 0,
        OcrOnly = 1,
        Vote = 2,
        ETextOrOcr = 3
    }
}

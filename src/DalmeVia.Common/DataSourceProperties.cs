using System;

namespace DalmeVia.Common
{
    /// <summary>
    /// A list of all data source which are available in BOB.
    /// </summary>
    public enum DataSourceType
    {
        /// <summary>
        /// Numbering follows declaration order, so default(DataSourceType) is SharePoint, not None.
        /// </summary>
        SharePoint,
        FileSystem,
        Alchemy,
        RightFax,
        Ftp,
        Email,
        Sap,
        None,
        Profile,
        Database,
        SapModernPrint,
        BOB,
        ExternalOutput
    }

    /// <summary>
    /// A list of the data types a value can have.
    /// </summary>
    public enum DataType
    {
        /// <summary>
        /// The value is a String.
        /// </summary>
        String,
        /// <summary>
        /// The value is a Decimal
        /// </summary>
        Decimal,
        /// <summary>
        /// The value is a Date.
        /// </summary>
        Date,
        /// <summary>
        /// The value is an Amount.
        /// </summary>
        Amount,
        /// <summary>
        /// The value is a function.
        /// </summary>
        Function,
        /// <summary>
        /// The ItemQualifier of a ProviderItem.
        /// </summary>
        ItemQualifier,
        Number,
        IntegerOrText,
        // the amount grid's check-box columns (another version's name)
        Boolean
    }
}

namespace AlraVia.Customization.Model.Project
{
    /// <summary>
    /// Defines the value data types of custom connector property types.
    /// </summary>
    public enum DocuLinkDataType
    {
        /// <summary>
        /// Numbering starts at 1, so zero is not a valid data type.
        /// </summary>
        String = 1,
        Boolean = 2,
        Integer = 3,
        Decimal = 4,
        Date = 5,
        Time = 6,
        DateTime = 7
    }
}

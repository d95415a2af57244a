namespace Nordaza.Scan.Extension.Livelink
{
    /// <summary>
    /// The data type (ATTRTYPE) of a system attribute record of the low-level API, with the same
    /// numbers as the session's LL_ATTR_DATATYPE_* constants.
    /// </summary>
    public enum EAttributeExtendedType
    {
        EAET_STRING = 1,
        EAET_TEXT = 2,
        EAET_INTEGER = 3,
        EAET_DATE = 5
    }

    /// <summary>
    /// The type of an attribute definition in a REST answer, with the numbers the REST attribute
    /// info reads ("type" of a definition).
    /// </summary>
    public enum LLAttrDefType
    {
        String = -1,
        Integer = 2,
        Bool = 5,
        DateTime = -7
    }

    /// <summary>
    /// The trace categories of the attribute infos, in the "level.LOGSEV" form the other traces
    /// of the extension write.
    /// </summary>
    public static class LOGSEV
    {
        public const string WARN = "3.LOGSEV";
        public const string INFO = "6.LOGSEV";
    }
}

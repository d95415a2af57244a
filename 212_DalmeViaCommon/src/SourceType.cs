namespace DalmeVia.Common
{
    /// <summary>
    /// Kinds of data source.
    /// </summary>
    public enum SourceType
    {
        Database, CSV, ISAM,
        // the validation client's name for a lookup table read from a file
        File = CSV
    }
}

/*
 * Three kinds of data source: database, CSV or ISAM.
 */
namespace DalmeVia.Common
{
    public enum SourceType
    {
        Database, CSV, ISAM
    }
}

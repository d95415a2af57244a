/*
 * Holds three public string fields naming a header field, table and column; each is null until
 * set.
 */
namespace DalmeVia.Common
{
    public class CheckSumField
    {
        public string HeaderField;
        public string TableName;
        public string ColumnName;
    }
}

/*
 * Wraps a NormOps instance owned by each object and forwards pattern setup, extract source
 * selection, field ordering and key lookups to it. The constructors set the key pattern first and
 * then pick the source: either a path, or a SQL connection with a table. A separate three-string
 * setup only records Key1, Key2 and Value, and once any of these is set, a later SQL source is
 * kept here but not passed on.
 */
using System.Data.OleDb;
using System.Data.SqlClient;
using CymeVio;
using DrabeTix.Data.Xml;
namespace InvoiceCENTER.Data
{
    public class IcDBaccess
    {

        public string Value { get; set; }
        public string Key2 { get; set; }
        public string Key1 { get; set; }
        /// <summary>
        /// Each IcDBaccess holds its own NormOps, so lookups, header and size read only what this
        /// instance's setup calls configured.
        /// </summary>
        private NormOps DBNormOps = new NormOps();

        public IcDBaccess()
        {

        }
        public IcDBaccess(string KeyPat, string KeyRep, string DBpath)
        {
            setupDbExtract(KeyPat, KeyRep);
            setDbExtractPath(DBpath);
        }
        public IcDBaccess(string KeyPat, string KeyRep, SqlConnection Connection, string Table)
        {
            this.Connection = Connection;
            this.Table = Table;
            setupDbExtract(KeyPat, KeyRep);
            setDbExtractPath(Connection, Table);
        }
        public SqlConnection Connection { get; set; }
        public string Table { get; set; }
        public void setupDbExtract(string pattern, string replace, string valPat, string valRep)
        {
            DBNormOps.setupDbExtract(pattern, replace, valPat, valRep);
        }
        public void setupDbExtract(string pattern, string replace)
        {
            DBNormOps.setupDbExtract(pattern, replace);
        }
        public void setDbExtractPath(string path)
        {
            DBNormOps.setDbExtractPath(path);
        }
        public void setDbExtractPath(SqlConnection Connection, string Table)
        {
            this.Connection = Connection;
            this.Table = Table;
            // Forwarding happens only while Key1, Key2 and Value are all null; after
            // setupDbExtract(key1, key2, value), the connection and table are stored here but
            // NormOps keeps its earlier source.
            if (Key1 == null && Key2 == null && Value == null)
                DBNormOps.setDbExtractPath(Connection, Table);
        }
        public void setFieldSequence(string[] FieldSequence)
        {
            DBNormOps.setFieldSequence(FieldSequence);
        }
        public DataState lookupDbExtract(string Key, out string val)
        {
            return DBNormOps.lookupDbExtract(Key, out val);
        }
        public DataState lookupDbExtract(string Key, bool caseInsensitive, out string val)
        {
            return DBNormOps.lookupDbExtract(Key, caseInsensitive, out val);
        }

        /// <summary>
        /// Passing by ref lets NormOps replace the caller's array, not just fill it.
        /// </summary>
        public DataState lookupDbExtractAll(string Key, ref string[] list)
        {
            return DBNormOps.lookupDbExtractAll(Key, ref list);
        }

        public string getHeader()
        {
            return DBNormOps.getHeader();
        }

        public int TableSize
        {
            get
            {
                return DBNormOps.TableSize;
            }
        }

        public int StateOk
        {
            get
            {
                // Constant 1, whatever any lookup returned.
                return 1;
            }
        }
        /// <summary>
        /// Unlike the other overloads, this one does not call NormOps; it only sets the properties
        /// that block SQL forwarding in setDbExtractPath.
        /// </summary>
        public void setupDbExtract(string key1, string key2, string value)
        {
            Key1 = key1;
            Key2 = key2;
            Value = value;

        }

    }//IcDBaccess
}

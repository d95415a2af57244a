using System;
using System.Text.RegularExpressions;
using System.Drawing;
using DrabeTix.Data.Xml;
using System.Collections;
using DrabeTix.Diagnostics.Tracing;
using System.Xml;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace InvoiceCENTER.Data {
    public class IcFldListBase
    {
        public IcList Candidates;
        protected DataPool pool;
        protected void Init(DataPool pool, string name)
        {
            this.pool = pool;
            Candidates = new IcList(name, true, pool);
        }
        /// <summary>
        /// Returns the count of the Candidates in the list
        /// </summary>
        public int Count
        {
            get
            {
                return Candidates.GetCount();
            }
        }
        public Field GetField(int i, string FieldName)
        {
            return Candidates[i].CreateField(pool, FieldName);
        }
        /// <summary>
        /// adds the Candidate to the List (applies the Filters so it may be refused)
        /// </summary>
        /// <param name="field"></param>
        public void AddField(Field field)
        {
            Candidates.AddField(field);
        }
        /// <summary>
        /// adds the Candidate and all its alternatives to the List (applies the Filters so it may be refused)
        /// </summary>
        /// <param name="field"></param>
        public void AddFieldWithAlt(Field field)
        {
            Candidates.AddFieldWithAlt(field);
        }
    }
    public class IcRawStringList : IcFldListBase
    {
        private static readonly ITrace trace = TraceManager.GetTracer(typeof(IcRawStringList));
        private Rectangle Zone;

        /// <summary>
        /// Accepts a word only when its box contains the zone's top-left corner.
        /// </summary>
        private bool RawStringFilt(CompactField cf, out CompactField ocf)
        {
            ocf = cf;
            return cf.Rect.Contains(Zone.Location);
        }

        private string name = "RawStringList";

        public IcRawStringList(DataPool pool) 
        {
            Init(pool, name);
        }

        public IcRawStringList(XmlDocument config, Rectangle zone)
        {
            // This list is local and not stored in Candidates, so Count and GetField on this
            // instance fail; only the shared filter is registered.
            IcList candidadates = new IcList(name, true);
            candidadates.setFilter(new IcList.Filter(RawStringFilt));
            Zone = zone;
        }
    }

    public class IcDSPOlist : IcPOlist
    {
        private static readonly ITrace trace = TraceManager.GetTracer(typeof(IcDSPOlist));
        private const string name = "DSPOlist";

        public IcDSPOlist(DataPool pool, XmlDocument config) : base(pool, "DSPOlist")
        {
            //set specific sequence of actions (read from config)
            Init2(config, name);
        }
    }

    public class IcARTPOlist : IcPOlist
    {
        private static readonly ITrace trace = TraceManager.GetTracer(typeof(IcARTPOlist));
        private const string name = "ARTPOlist";

        public IcARTPOlist(DataPool pool, XmlDocument config) : base(pool, "ARTPOlist")
        {
            //set specific sequence of actions (read from config)
            Init2(config, name);
        }
    }


    /// <summary>
    /// List of Pre POs
    /// </summary>
    public class IcPrePOlist : IcPOlist
    {
        private static readonly ITrace trace = TraceManager.GetTracer(typeof(IcPrePOlist));
        private const string name = "PrePOlist";
        /// <summary>
        /// constructor
        /// </summary>
        public IcPrePOlist(DataPool pool) : base(pool, "PrePOlist")
        {
            Candidates.setFilter(new IcList.Filter(PrePOFilt));
        }
        private bool PrePOFilt(CompactField cf, out CompactField ocf)
        {
            ocf = cf;
            return true;
        }
    }
    
    public class IcPOlist : IcFldListBase
    {
        private static readonly ITrace trace = TraceManager.GetTracer(typeof(IcPOlist));

        private static Regex isNumeric = new Regex(@"^[0-9]+$", RegexOptions.Compiled);
        private static Regex leftWord = new Regex(@"\W*(\w*)", RegexOptions.Compiled);
        /// <summary>
        /// holds the action sequence for the extraction (preHandling, filtering, postHandling)
        /// </summary>
        protected IcActionSeq actSeq;
        protected XmlNode normInfoNode;
        protected IcList POlist;

        private const string name = "POlist";
        /// <summary>
        /// constructor
        /// </summary>
        public IcPOlist(DataPool pool)
        {
            Init(pool, name);
        }

        public IcPOlist(DataPool pool, string name)
        {
            Init(pool, name);
        }

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="config">config xml document</param>
        public IcPOlist(XmlDocument config)
        {
            Init2(config, name);
        }
        protected void Init2(XmlDocument config, string name)
        {
            //get config (NormField of type IcPOlist)
            normInfoNode = config.SelectSingleNode("//component[@name='ListPO']/setting[@name='Extraction']/NormField[@name='PreVote']");

            //set specific sequence of actions (read from config)
            actSeq = new IcActionSeq(normInfoNode);

            // Replaces the list made by the base constructor so that the name maps to the PO
            // filter.
            Candidates = new IcList(name, true);
            Candidates.setFilter(new IcList.Filter(POlistFilt));
        }
        /// <summary>
        /// applies the action sequence on each candidate and decides if it is accepted in the list or not
        /// </summary>
        protected bool POlistFilt(CompactField cf, out CompactField ocf)
        {
            ocf = cf;
            // Candidates need more than three characters after the action sequence and must still
            // be filled.
            if (actSeq.interpreteActionSequence(cf, out ocf) && ocf.Value.Length > 3 && ocf.State == DataState.filled)
            {
                // extract only the leftmost numeric sequence in order to support things like "D81CO4511 BLACHF"
                ocf.Value = leftWord.Match(ocf.Value).Groups[1].Value;
                // prepend with 10 zeros!
                if (isNumeric.IsMatch(ocf.Value))
                {
                    // Only all-digit values are padded, e.g. "4511" becomes "0000004511"; longer
                    // values are left as is.
                    ocf.Value = ocf.Value.PadLeft(10, '0');
                }
                return true;
            }
            ocf.State = DataState.incollection; //set state to discard
            return false;
        }
        /// <summary>
        /// Applies the NormActionSequence to all Candidates
        /// </summary>
        /// <param name="DBconnection">The connection to the Table, where the values are looked up</param>
        /// <param name="PositionsTable">The PositionsTable</param>
        /// <returns>
        /// The normalized candidates that were looked up in the Table
        /// </returns>
        public Field[] lookUpPOnumbersAnnot(SqlConnection DBconnection, string PositionsTable, string[,] par)
        {
            return lookUpCandidates(DBconnection, PositionsTable, par, "OrderNumber", "", true);
        }

        /// <summary>
        /// Applies the NormActionSequence to all Candidates
        /// </summary>
        /// <param name="DBconnection">The connection to the Table, where the values are looked up</param>
        /// <param name="PositionsTable">The PositionsTable</param>
        /// <returns>
        /// The normalized candidates that were looked up in the Table
        /// </returns>
        public Field[] lookUpPOnumbers(SqlConnection DBconnection, string PositionsTable, string[,] par)
        {
            return lookUpCandidates(DBconnection, PositionsTable, par, "OrderNumber", "", false);
        }

        /// <summary>
        /// transform all candidates to mixed fields
        /// </summary>
        /// <param name="FieldName"></param>
        /// <returns></returns>
        public ArrayList lookUpSyntax(string FieldName)
        {
            ArrayList NumbersAndValues = new ArrayList();
            {
                for (int i = 0; i < Candidates.GetCount(); i++)
                {
                    if (Candidates[i].State == DataState.filled)
                    {
                        Field fld;
                        CompactField cfld = Candidates[i];
                        fld = cfld.CreateField(pool, FieldName);
                        // The source is chosen by page index, so SourceList must hold the page of
                        // every candidate.
                        DataNode S4Pool = (DataNode)pool.ImportNode(IcList.Source(Candidates[i]));
                        fld.Sources.Add(S4Pool);
                        fld.Annotations.Add(new Annotation(pool, "Page", Candidates[i].Page.ToString()));

                        fld.Rename(FieldName);
                        if (isNumeric.IsMatch(fld.Value))
                        {
                            fld.Value = fld.Value.PadLeft(10, '0');
                        }
                        NumbersAndValues.Add(fld);
                    }
                }
            }
            return NumbersAndValues;
        }

        /// <summary>
        /// real normalization, handles both lookup normalization and normalization of PrePoklSeq
        /// </summary>
        /// <param name="DBconnection">the DB connection object</param>
        /// <param name="Table">The table for lookup</param>
        /// <param name="par">additiional parameters for the SQL query for lookup</param>
        /// <returns></returns>
        private Field[] lookUpCandidates(SqlConnection DBconnection, string Table, string[,] par, string FieldName, string Pad, bool Annot)
        {
            ArrayList NumbersAndValues = new ArrayList();
            // With WorkWithoutDB set, no query runs and an empty array is returned.
            if (!(bool)IcWorkbench.GetSlot("WorkWithoutDB").Contents)
            {
                IcFld.waitUntilOpen(DBconnection);
                // look up each number value in PO list
                for (int i = 0; i < Candidates.GetCount(); i++)
                {
                    if (Candidates[i].State == DataState.filled)
                    {
                        CompactField Num = Candidates[i];
                        lookUpSingleVal(DBconnection, Table, par, FieldName, NumbersAndValues, Num, Annot);
                    }
                }
            }
            return (Field[])NumbersAndValues.ToArray(typeof(Field));
        }

        public void lookUpSingleVal(SqlConnection DBconnection, string Table, string[,] par, string FieldName, ArrayList NumbersAndValues, CompactField Num, bool Annot)
        {
            // value to lookup
            SqlCommand myCommand = prepSQLcommand(DBconnection, Table, par);
            //strip away:  after whitespace, some suffix (e.g. D81CO4511 BLACHF) like
            myCommand.Parameters.AddWithValue("@CV1", leftWord.Match(Num.Value).Groups[1].Value);
            execSQLcommand(par, FieldName, NumbersAndValues, Num, Annot, myCommand);
        }

        private SqlCommand prepSQLcommand(SqlConnection DBconnection, string Table, string[,] par)
        {
            // par row 0 names the column compared to the candidate, row 1 the selected column
            // list; rows from 2 on add equality conditions bound to @CV2 and up.
            string cmd = "SELECT " + quoteIdentifierList(par[1, 0]) +
                " FROM " + scb.QuoteIdentifier(Table) + " WHERE (" + scb.QuoteIdentifier(par[0, 0]) + " = @CV1)";
            for (int i = 2; i<par.GetLength(0); i++)
            {
                // Column names are quoted and values passed as parameters, so par values never
                // become SQL text.
                cmd = cmd + String.Format(" AND (" + scb.QuoteIdentifier(par[i, 0]) + " = @CV{0})", i);
            }
            trace.WriteFinest("lookUpValues SQL: " + cmd);
            SqlCommand myCommand = new SqlCommand(cmd, DBconnection);
            return myCommand;
        }

        private SqlCommandBuilder scb = new SqlCommandBuilder();

        private void execSQLcommand(string[,] par, string FieldName, ArrayList NumbersAndValues, CompactField Num, bool Annot, SqlCommand myCommand)
        {
            for (int i = 2; i < par.GetLength(0); i++)
            {
                myCommand.Parameters.AddWithValue(String.Format("@CV{0}", i), par[i, 1]);
            }
            using (SqlDataReader reader = myCommand.ExecuteReader())
            {
                // Only the first matching row is used; a candidate without a match adds nothing.
                if (reader.HasRows)
                {
                    reader.Read();
                    // The first selected column must be non-null text or GetString throws.
                    string sqlValue = reader.GetString(0);
                    //we have a solution for each found number
                    Field fld = Num.CreateField(pool, FieldName);
                    DataNode S4Pool = (DataNode)pool.ImportNode(IcList.Source(Num));

                    fld.Sources.Add(S4Pool);
                    fld.Annotations.Add(new Annotation(pool, "Page", Num.Page.ToString()));

                    if (Annot) fld.Annotations.Add(new Annotation(pool, "Value", sqlValue));
                    NumbersAndValues.Add(fld);
                }
            }
        }

        private string quoteIdentifierList(string list)
        {
            // Splits on the exact " + '@' + " separator, quotes each column and joins them again,
            // so concatenated columns are selected as one string.
            string[] listArray = list.Split(new string[] { " + '@' + " }, StringSplitOptions.None);
            for (int i = 0; i<listArray.Length; i++)
            {
                listArray[i] = scb.QuoteIdentifier(listArray[i]);
            }
            return string.Join(" + '@' + ", listArray);
        }

        private Field CreateField(CompactField fld)
        {
            return new Field(pool, name, fld.Value, new Rectangle(fld.x, fld.y, fld.width, fld.height), DataState.filled);
        }


    }
    /// <summary>
    /// List of Pre DNs
    /// </summary>
    public class IcPreDNlist : IcDNlist
    {
        private static readonly ITrace trace = TraceManager.GetTracer(typeof(IcPreDNlist));
        private const string name = "PreDNlist";
        /// <summary>
        /// constructor
        /// </summary>
        public IcPreDNlist(DataPool pool) : base(pool, "PreDNlist")
        {
            Candidates.setFilter(new IcList.Filter(PreDNFilt));
        }
        private bool PreDNFilt(CompactField cf, out CompactField ocf)
        {
            ocf = cf;
            return true;
        }
    }
}

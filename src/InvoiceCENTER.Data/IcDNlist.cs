/*
 * Matches delivery-note candidates found on a document against database tables and returns the
 * confirmed ones as new fields. Candidates is an IcList built from the pool under the list name,
 * which is "DeliveryNote" unless another is given. lookUp checks each edited candidate first as
 * read and then in a cleaned, left-padded form. lookUpWithPO keeps the candidates that appear as
 * deliveries for given order numbers. Both paths add hits through AddFld, which copies the
 * candidate's source node and page into a field named after the list.
 */
using System;
using System.Linq;
using System.Text;
using DrabeTix.Data.Xml;
using System.Xml;
using System.Text.RegularExpressions;
using DrabeTix.Diagnostics.Tracing;
using System.Data.SqlClient;
using System.Data;

namespace InvoiceCENTER.Data
{
    public class IcDNlist : IcFldListBase
    {
        static readonly ITrace trace = TraceManager.GetTracer(typeof(IcDNlist));

        private IcActionSeq actSeq;
        private SqlCommandBuilder scb = new SqlCommandBuilder();
        /// <summary>
        /// Used by pad: each match keeps its word characters and drops the non-word run after them,
        /// so "12-34/5" becomes "12345".
        /// </summary>
        static Regex reg = new Regex(@"(\w*)\W*", RegexOptions.Compiled);
        static Regex preCheckDN = new Regex(@".*[0-9].*", RegexOptions.Compiled);

        /// <summary>
        /// Name given to the candidate list and to every field AddFld creates.
        /// </summary>
        private string name = "DeliveryNote";
        public IcDNlist(DataPool pool)
        {
            this.pool = pool;
            Candidates = new IcList(name, true, pool);
        }

        public IcDNlist(DataPool pool, string name)
        {
            this.pool = pool;
            this.name = name;
            Candidates = new IcList(name, true, pool);
        }

        /// <summary>
        /// Filter delegate that hands each candidate to the action sequence read from config; that
        /// sequence decides both acceptance and the output field.
        /// </summary>
        private bool DNlistFilt(CompactField cf, out CompactField ocf)
        {
            bool res = actSeq.interpreteActionSequence(cf, out ocf);
            return res;
        }
        public IcDNlist(XmlDocument config)
        {
            // Reads the PreVote NormField of the Extraction setting of the ListDN component; that
            // node drives actSeq and so DNlistFilt.
            XmlNode vote = config.SelectSingleNode("//component[@name='ListDN']/setting[@name='Extraction']/NormField[@name='PreVote']");
            actSeq = new IcActionSeq(vote);
            IcList myCandidates = new IcList(name, true);
            myCandidates.setFilter(DNlistFilt);
        }

        // and/or look up DN with PO present
        public System.Collections.ArrayList lookUpWithPO(SqlConnection DBconnection, string Table, string VendorNumber, string CompanyCode, string System, System.Collections.ArrayList ONumbers)
        {
            System.Collections.ArrayList Numbers = new System.Collections.ArrayList();
            // Each element of ONumbers is cast to Field, and only its Value is used as the order
            // id.
            foreach (string PO in ONumbers.Cast<Field>().Select(o => o.Value))
            {
                // The table name is quoted as an identifier and every filter value is a parameter;
                // the query lists distinct deliveries for one order, longest first.
                SqlCommand comm = new SqlCommand(
                    @"SELECT [t1].[DELIVERY]
FROM (
    SELECT DISTINCT [t0].[DELIVERY]
    FROM " + scb.QuoteIdentifier(Table) + @"  AS [t0]
    WHERE ([t0].[COMPANYCODE] = @p0) AND ([t0].[VENDORID] = @p1) AND ([t0].[SYSTEM] = @p2) AND ([t0].[ORDERID] = @p3)
    ) AS [t1]
ORDER BY LEN([t1].[DELIVERY]) DESC",
                   DBconnection);

                comm.Parameters.AddWithValue("@p0", CompanyCode);
                comm.Parameters.AddWithValue("@p1", VendorNumber);
                comm.Parameters.AddWithValue("@p2", System);
                comm.Parameters.AddWithValue("@p3", PO);

                using (SqlDataReader reader = comm.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // Every candidate whose value equals the delivery is added, so one
                        // candidate can be added once per order that returns it.
                        for (int i = 0; i < Candidates.GetCount(); i++)
                        {
                            if (Candidates[i].Value == reader.GetString(0))
                            {
                                AddFld(Numbers, Candidates[i]);
                            }
                        }
                    }
                }
            }
            return Numbers;
        }
        public System.Collections.ArrayList lookUp(SqlConnection DBconnection, string Table, string[,] par, string Pad)
        {
            System.Collections.ArrayList Numbers = new System.Collections.ArrayList();
            IcFld.waitUntilOpen(DBconnection);
            for (int i = 0; i < Candidates.GetCount(); i++)
            {
                // Only candidates in the Edited state are looked up.
                if (Candidates[i].State != DataState.Edited)
                    continue;
                // A hit on the value as read skips the padded retry.
                if (CheckInDB(DBconnection, Table, par, Numbers, Candidates[i]))
                    continue;
                CompactField pCand = pad(Pad, Candidates[i]);
                CheckInDB(DBconnection, Table, par, Numbers, pCand);
            }
            return Numbers;
        }

        private bool CheckInDB(SqlConnection DBconnection, string Table, string[,] par, System.Collections.ArrayList Numbers, CompactField Candidate)
        {
            bool res = false;
            // par[0,0] names the column compared with the candidate, and each further row gives a
            // column in [i,0] and its value in [i,1], so par {{"DN",..},{"VENDOR","123"}} yields
            // WHERE ([DN] = @CV0) AND ([VENDOR] = @CV1) with @CV1 = "123".
            string sqlString = "SELECT * FROM " + scb.QuoteIdentifier(Table) + " WHERE (" + scb.QuoteIdentifier(par[0, 0]) + " = @CV0)";
            for (int i = 1; i < par.GetLength(0); i++)
            {
                sqlString = sqlString + string.Format(" AND (" + scb.QuoteIdentifier(par[i, 0]) + " = @CV{0})", i);
            }
            trace.WriteFinest("lookUpValues SQL: " + sqlString);
            SqlCommand comm = new SqlCommand(sqlString, DBconnection);
            comm.Parameters.AddWithValue("@CV0", Candidate.Value);
            for (int i = 1; i < par.GetLength(0); i++)
            {
                comm.Parameters.AddWithValue(String.Format("@CV{0}", i), par[i, 1]);
            }
            using (SqlDataReader reader = comm.ExecuteReader())
            {
                // Any returned row counts as a match; the row contents are not read.
                if (reader.HasRows)
                {
                    Candidate = AddFld(Numbers, Candidate);
                    res = true;
                }
            }
            return res;
        }

        /// <summary>
        /// Builds the output field from the candidate under the list name, imports the candidate's
        /// source node into the pool, records its page as a "Page" annotation and appends the field
        /// to Numbers.
        /// </summary>
        private CompactField AddFld(System.Collections.ArrayList Numbers, CompactField Candidate)
        {
            Field KNR = Candidate.CreateField(pool, name);
            DataNode src = (DataNode)pool.ImportNode(IcList.Source(Candidate));
            KNR.Sources.Add(src);
            KNR.Annotations.Add(new Annotation(pool, "Page", Candidate.Page.ToString()));
            Numbers.Add(KNR);
            return Candidate;
        }
        private CompactField pad(string Pad, CompactField Num)
        {
            CompactField pCan = Num;
            // Strips non-word characters, then left-pads to Pad's length with Pad's first
            // character: with Pad "0000000000", "12-345" becomes "0000012345". An empty Pad leaves
            // the stripped value, and a value already that long is not shortened.
            pCan.Value = reg.Replace(Num.Value, "$1");
            if (Pad.Length > 0)
                pCan.Value = pCan.Value.PadLeft(Pad.Length, Pad[0]);
            return pCan;
        }
    }
}

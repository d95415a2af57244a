/*
 * Builds candidate lists from database rows and filters vendor and company-code tables. Tables are
 * treated as pairs of rows. The first row of each pair holds the key columns, and the following
 * row is copied along with it. generateFromDB fills SubFields from the first result row and builds
 * a parallel set of empty revert fields, which getRevert looks up and saveData writes next to
 * SubFields. VendorComparer lets LINQ Distinct collapse row pairs whose chosen columns carry equal
 * values.
 */
using System.Collections;
using System.Xml;
using DrabeTix.Data.Xml;
using System.Data;
using System.Data.SqlClient;
using DrabeTix.Diagnostics.Tracing;
using System.Text;
using System.Collections.Generic;
using System.Linq;

namespace InvoiceCENTER.Data {
    public abstract class IcFuzzyDB : IcFld
    {
        /// <summary>
        /// Holds one empty, defaultValue field per result column, as built by generateFromDB. It
        /// stays null until a query returns rows.
        /// </summary>
        protected IcFld[] RevertreadingResults;

        public IcFuzzyDB()
        {
        }
        public IcFuzzyDB(Field field) : base(field) { }
        public IcFuzzyDB(Field field, string Xpath)
            : base(field, Xpath)
        { }

        public IcFuzzyDB(DataPool pool, string Name)
            : base(null)
        {
        }


        public IcFuzzyDB(XmlNode Root, DataPool pool)
            : base(Root, pool)
        {
        }

        /// <summary>
        /// Searches linearly by field Name and returns the first match, or null when no field has
        /// that name.
        /// </summary>
        public IcFld getRevert(string index)
        {
            foreach (IcFld fld in RevertreadingResults)
            {
                if (fld.Name == index)
                {
                    return fld;
                }
            }
            return null;
        }

        /// <summary>
        /// SubFields always go in slot 0. The revert fields are added as slot 1 only after a
        /// successful generateFromDB, so the table has one or two field groups.
        /// </summary>
        public void saveData(Field Root, string Name)
        {
            IcFld[][] arr;
            if (RevertreadingResults == null) arr = new IcFld[1][];
            else
            {
                arr = new IcFld[2][];
                arr[1] = RevertreadingResults;
            }
            arr[0] = SubFields;
            saveDataAsTable(Root, arr, Name);
        }

        private static readonly ITrace trace = TraceManager.GetTracer(typeof(IcFuzzyDB));

        /// <summary>
        /// The result table shares the source's data pool and name. The source rows are cloned into
        /// it and are not moved.
        /// </summary>
        public static Table filterCC_SYS(string ID, Table field, string CompanyCode, string System)
        {
            Table newTab = new Table(field.OwnerDataPool, field.Name);
            filterCC_SYS(ID, field, CompanyCode, System, newTab);
            return newTab;
        }

        /// <summary>
        /// Only the exact ID "VENDORID" takes the vendor path. Every other ID is filtered by the
        /// company-code display columns.
        /// </summary>
        protected static void filterCC_SYS(string ID, Table field, string CompanyCode, string System, Table newTab)
        {
            if (ID == "VENDORID")
            {
                filterCC_SYS_Vendor(ID, field, CompanyCode, System, newTab);
            }
            else
            {
                filterCC_SYS_CompanyCode(ID, field, CompanyCode, System, newTab);
            }
        }

        private static void filterCC_SYS_CompanyCode(string ID, Table field, string CompanyCode, string System, Table newTab)
        {
            // Integer division keeps only whole pairs. For example, 5 rows give the indexes 0 and
            // 2, and row 4 is never looked at.
            var indexes1 = new int[field.Rows.Count / 2];
            for (int i = 0; i < indexes1.Length; i++)
            {
                indexes1[i] = i * 2;
            }

            List<string> colNamesID = new List<string>(getColNames("CCDisplayFields"));


            // The filter tests COMPANYCODE and SYSTEM on the first row of each pair only. Distinct
            // keeps the first pair of each group, in table order.
            foreach (int index in indexes1.Where(i => ((Field)field.Rows[i].Fields["COMPANYCODE"]).Value == CompanyCode && ((Field)field.Rows[i].Fields["SYSTEM"]).Value == System).Distinct(new VendorComparer(ID, field, colNamesID)))
            {
                // Both rows of the pair are copied in order, so the result keeps the even/odd
                // pairing that later filtering relies on.
                newTab.Rows.Add((TableRow)field.Rows[index].Clone());
                newTab.Rows.Add((TableRow)field.Rows[index + 1].Clone());
            }

            // An empty result is marked defaultValue rather than filled, so callers can tell that
            // nothing matched.
            newTab.State = newTab.Rows.Count == 0 ? DataState.defaultValue : DataState.filled;
        }
        private static void filterCC_SYS_Vendor(string ID, Table field, string CompanyCode, string System, Table newTab)
        {
            var indexes1 = new int[field.Rows.Count / 2];
            for (int i = 0; i < indexes1.Length; i++)
            {
                indexes1[i] = i * 2;
            }

            List<string> colNamesID = new List<string>() { "VENDORID" };
            List<string> colNames = new List<string>(getColNames());

            IEnumerable<int> indexes;

            if (ID == "VENDORID")
            {
                // When the VendorShowDuplicate slot is false, pairs are first reduced to one per
                // VENDORID and then reduced again by the display columns. When it is true, only
                // the display columns decide. The cast throws if the slot holds no bool.
                if (!(bool)IcWorkbench.GetSlot("VendorShowDuplicate").Contents)
                    indexes = indexes1.Where(i => ((Field)field.Rows[i].Fields["COMPANYCODE"]).Value == CompanyCode && ((Field)field.Rows[i].Fields["SYSTEM"]).Value == System).Distinct(new VendorComparer(ID, field, colNamesID)).Distinct(new VendorComparer(ID, field, colNames)); //show only vendor numbers without duplicates and without regard to name
                else
                    indexes = indexes1.Where(i => ((Field)field.Rows[i].Fields["COMPANYCODE"]).Value == CompanyCode && ((Field)field.Rows[i].Fields["SYSTEM"]).Value == System).Distinct(new VendorComparer(ID, field, colNames)); //show only vendor numbers without duplicates
            }
            else
                indexes = indexes1.Where(i => ((Field)field.Rows[i].Fields["COMPANYCODE"]).Value == CompanyCode && ((Field)field.Rows[i].Fields["SYSTEM"]).Value == System).Distinct(new VendorComparer(ID, field, colNamesID));

            foreach (int index in indexes)
            {
                newTab.Rows.Add((TableRow)field.Rows[index].Clone());
                newTab.Rows.Add((TableRow)field.Rows[index + 1].Clone());
            }

            newTab.State = newTab.Rows.Count == 0 ? DataState.defaultValue : DataState.filled;
        }

        /// <summary>
        /// The slot must hold a string array. Any other content makes the cast throw.
        /// </summary>
        private static string[] getColNames(string slotName)
        {
            return (string[])IcWorkbench.GetSlot(slotName).Contents;
        }

        public static string[] getColNames()
        {
            return (string[])IcWorkbench.GetSlot("VendorDisplayFields").Contents;
        }

        /// <summary>
        /// Returns false when a row was read and true when the query returned nothing. In the empty
        /// case, the CompanyCode field is marked incollection. Only the first result row is used.
        /// </summary>
        protected bool generateFromDB(DataPool pool, SqlCommand sqlCom)
        {
            ArrayList FieldList = new ArrayList();
            ArrayList RevertFieldList = new ArrayList();
            field = new Field(pool, "CompanyCode", "", DataState.filled);
            using (SqlDataReader dr = sqlCom.ExecuteReader())
            {
                if (dr.HasRows)
                {
                    dr.Read();

                    // Starts at column 1, so the first column never becomes a field.
                    for (int i = 1; i < dr.FieldCount; i++)
                    {
                        string fname = dr.GetName(i);
                        // A column named Id gets no value field, but it still gets a revert entry
                        // below. Because of this, the two arrays can differ in length.
                        if (fname != "Id")
                        {
                            string content = dr.GetString(i);
                            FieldList.Add(new IcFld(new Field(pool, fname, content, DataState.filled)));
                        }
                        RevertFieldList.Add(new IcFld(new Field(pool, fname, "", DataState.defaultValue)));

                    }
                    SubFields = (IcFld[])FieldList.ToArray(typeof(IcFld));
                    RevertreadingResults = (IcFld[])RevertFieldList.ToArray(typeof(IcFld));
                    dr.Close();
                    return false;
                }
                else
                {
                    field.State = DataState.incollection;
                    dr.Close();
                    return true;
                }
            }
        }
    }
    /// <summary>
    /// Compares row indexes by the values of their cells in the given columns, so Distinct can work
    /// on index sequences instead of on rows.
    /// </summary>
    class VendorComparer : IEqualityComparer<int>
    {
        private string ID;
        private Table field;
        private List<string> colNames;
        public VendorComparer(string ID, Table field, List<string> colNames)
        {
            this.ID = ID;
            this.field = field;
            this.colNames = colNames;
        }
        public bool Equals(int x, int y)
        {
            if (ReferenceEquals(x, y)) return true;
            if (ReferenceEquals(x, null) || ReferenceEquals(y, null))
                return false;

            // A column that is missing in either row is skipped. Two rows count as equal when
            // every column that exists in both rows has the same value.
            foreach (string colName in colNames)
            {
                if (field.Rows[x].Fields[colName] != null && field.Rows[y].Fields[colName] != null &&
                    ((Field)field.Rows[x].Fields[colName]).Value != ((Field)field.Rows[y].Fields[colName]).Value)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// XOR of the value hashes of the columns that are present. The order of columns does not
        /// matter, and an empty column list gives 0.
        /// </summary>
        public int GetHashCode(int i)
        {
            int returnHashCode = 0;
            foreach (string colName in colNames)
            {
                if (field.Rows[i].Fields[colName] != null)
                    returnHashCode ^= ((Field)field.Rows[i].Fields[colName]).Value.GetHashCode();
            }
            return returnHashCode;
        }
    }
}

/*
 * Parses a table field after the base Init. The colnamessetup text is split on spaces into
 * configured column names, and each row child becomes a DTableRow. Each column child becomes a
 * plain DField, inserted into the column list ordered by the left edge of its zone. ColumnNames
 * merges the names of the columns found with the configured names that have no column: found
 * columns come first, left to right, then the rest in setup order.
 */
using System;
using Microsoft.VisualBasic;
using System.Xml;

namespace DrabeTix.Extraction.Result
{

    public class DFieldTable : DField
    {
        // rows
        private Microsoft.VisualBasic.Collection m_rows = new Microsoft.VisualBasic.Collection();
        // columns
        private Microsoft.VisualBasic.Collection m_columns = new Microsoft.VisualBasic.Collection();
        /// <summary>
        /// Stays null when there is no colnamessetup child; ColumnNames then lists only the columns
        /// found.
        /// </summary>
        private Microsoft.VisualBasic.Collection m_colNamesSetup;
        internal new void Init(XmlNode node, XmlNode ExtNode)
        {
            XmlNode nameNode = null;
            int colIndex = 0;
            base.Init(node, ExtNode);
            nameNode = m_node.SelectSingleNode("colnamessetup");
            if (nameNode != null)
            {
                m_colNamesSetup = DRCommon.SubstringsSeparatedBy(nameNode.InnerText, " ");
            }

            foreach (XmlNode i in m_node.SelectNodes("row"))
            {
                nameNode = i;
                var row = new DTableRow(nameNode, (XmlNode)null);
                m_rows.Add(row);
            }

            foreach (XmlNode c in m_node.SelectNodes("column"))
            {
                nameNode = c;
                DField column = new DField();
                column.Init(nameNode, null);
                colIndex = getColIndex(column);
                // getColIndex gives the position of the first stored column further right, or
                // Count + 1 if none is. Example: with left edges 100 and 300 stored, a left edge
                // of 200 gives 2 and is inserted before position 2. A left edge of 400 gives 3,
                // which exceeds Count 2, so it is appended.
                if (colIndex > m_columns.Count)
                {
                    m_columns.Add(column);
                }
                else
                {
                    m_columns.Add(column, null, colIndex);
                }
            }
        }

        private int getColIndex(DField column)
        {
            int i = 0;
            i = 1;
            foreach (DField c in m_columns)
            {
                // Strict comparison: a column with an equal left edge goes after the existing one,
                // so ties keep document order.
                if (column.Zone.Left < c.Zone.Left)
                {
                    break;
                }

                i += 1;
            }

            return i;
        }

        public int RowCount
        {
            get
            {
                return Convert.ToInt32(GetSubnode("rowcount"));
            }
        }

        public int ColumnCount
        {
            get
            {
                return Convert.ToInt32(GetSubnode("colcount"));
            }
        }

        public Microsoft.VisualBasic.Collection ColumnNamesSetup
        {
            get
            {
                return m_colNamesSetup;
            }
        }

        public Microsoft.VisualBasic.Collection Rows
        {
            get
            {
                return m_rows;
            }
        }

        public Microsoft.VisualBasic.Collection ColumnNames
        {
            get
            {
                var colName = new Microsoft.VisualBasic.Collection();
                string s = null;
                string s1 = null;
                bool breaked = false;

                // from rows and columns found
                foreach (DField c in m_columns)
                {
                    // Keyed by name, so two found columns with the same name make Add throw.
                    colName.Add(c.Name, c.Name);
                }

                // maybe there are columns, which were analyzed to have no entries
                if (m_colNamesSetup != null)
                {
                    foreach (string c1 in m_colNamesSetup)
                    {
                        s = c1;
                        breaked = false;
                        // Compares against every name already collected, including setup names
                        // added earlier, so each setup name appears at most once.
                        foreach (string c11 in colName)
                        {
                            s1 = c11;
                            if (s == s1)
                            {
                                breaked = true;
                                break;
                            }
                        }

                        if (!breaked)
                        {
                            colName.Add(s);
                        }
                    }
                }

                return colName;
            }
        }
    }
}

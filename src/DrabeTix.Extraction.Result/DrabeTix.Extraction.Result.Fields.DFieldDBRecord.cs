/*
 * Parses a record field. After the base Init, each dbcolumn child contributes its name and value
 * to two parallel collections keyed by column name. Each child of revertreadingresults that has a
 * state child becomes a field through DRCommon.CreateField. Columns and revert-reading fields can
 * be read by one-based position or by name. Out-of-range positions give an empty string or null,
 * while access by name relies on the VB Collection indexer.
 */
using System;
using Microsoft.VisualBasic;
using System.Xml;

namespace DrabeTix.Extraction.Result
{
    public class DFieldDBRecord : DField
    {
        /// <summary>
        /// m_dbColumnName and m_dbColumnValue are filled together, so position n in both belongs to
        /// the same column.
        /// </summary>
        private Microsoft.VisualBasic.Collection m_dbColumnName = new Microsoft.VisualBasic.Collection();
        private Microsoft.VisualBasic.Collection m_dbColumnValue = new Microsoft.VisualBasic.Collection();
        private Microsoft.VisualBasic.Collection m_RevertReadingFields = new Microsoft.VisualBasic.Collection();
        internal new void Init(XmlNode node, XmlNode ExtNode)
        {
            XmlNodeList collColumn = null;
            XmlNode RevertReadingResults = null;
            string sName = null;
            string sValue = null;
            DField fld = null;
            base.Init(node, ExtNode);
            collColumn = node.SelectNodes("dbcolumn");
            if (collColumn != null)
            {
                foreach (XmlNode i in collColumn)
                {
                    sName = i.SelectSingleNode("name").InnerText;
                    sValue = i.SelectSingleNode("value").InnerText;
                    // Both adds use the column name as key, so a second dbcolumn with the same
                    // name makes Collection.Add throw; each dbcolumn also needs name and value
                    // children.
                    m_dbColumnName.Add(sName, sName);
                    m_dbColumnValue.Add(sValue, sName);
                }
            }

            RevertReadingResults = node.SelectSingleNode("revertreadingresults");
            if (RevertReadingResults != null)
            {
                // *[state] selects only direct children that have a state child, so other elements
                // inside revertreadingresults are skipped.
                collColumn = RevertReadingResults.SelectNodes("*[state]");
                if (collColumn != null)
                {
                    foreach (XmlNode col in collColumn)
                    {
                        fld = DRCommon.CreateField(col, (XmlNode)null);
                        // A name already in use is added without a key, so duplicates stay
                        // reachable by position but only the first one by name.
                        if (m_RevertReadingFields.Contains(fld.Name))
                        {
                            m_RevertReadingFields.Add(fld);
                        }
                        else
                        {
                            m_RevertReadingFields.Add(fld, fld.Name);
                        }
                    }
                }
            }
        }

        public string DBIndex
        {
            get
            {
                return GetSubnode("dbindex");
            }
        }

        public int NofIndexes
        {
            get
            {
                return Convert.ToInt32(GetSubnode("nofindices"));
            }
        }

        public string GetDBColumnNameByIndex(int no)
        {
            string sRet;
            sRet = "";
            // Positions are one-based like the VB Collection: with three columns, 1 to 3 return a
            // name, while 0 or 4 return an empty string.
            if (no > 0 && no <= m_dbColumnName.Count)
            {
                sRet = m_dbColumnName[no].ToString();
            }

            return sRet;
        }

        public string GetDBColumnValueByIndex(int no)
        {
            string sRet;
            sRet = "";
            // Bounds are checked against the name collection, which always has the same count as
            // the value collection.
            if (no > 0 && no <= m_dbColumnName.Count)
            {
                sRet = m_dbColumnValue[no].ToString();
            }

            return sRet;
        }

        public string GetDBColumnValueByName(string name)
        {
            return m_dbColumnValue[name].ToString();
        }

        public int GetDBColumnCount()
        {
            return Conversion.Int(m_dbColumnName.Count);
        }

        public DField GetRevertReadingFieldByIndex(int no)
        {
            DField b = null;
            if (no > 0 && no <= m_RevertReadingFields.Count)
            {
                b = (DField)m_RevertReadingFields[no];
            }

            return b;
        }

        /// <summary>
        /// The fields are keyed by their name. An unknown name throws, because the VB Collection
        /// indexer throws for a key that is missing.
        /// </summary>
        public DField GetRevertReadingFieldByName(string name)
        {
            return (DField)m_RevertReadingFields[name];
        }

        public int GetRevertReadingFieldCount()
        {
            return m_RevertReadingFields.Count;
        }

        public Microsoft.VisualBasic.Collection GetRevertReadingFields
        {
            get
            {
                return m_RevertReadingFields;
            }
        }
    }
}

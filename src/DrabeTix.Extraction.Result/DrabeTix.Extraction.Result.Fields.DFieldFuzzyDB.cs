/*
 * Parses a fuzzy database field in three steps after the base Init. DBAlternatives is filled from
 * CreateFieldsForDBAlternatives, and every direct child that has a state child becomes a field in
 * Subfields. Every such child of revertreadingresults becomes a revert-reading field. All fields
 * come from DRCommon.CreateField, so their classes follow that factory. Subfields has no keys and
 * keeps document order, while revert-reading fields are keyed by name as in DFieldDBRecord.
 */
using System;
using Microsoft.VisualBasic;
using System.Xml;

namespace DrabeTix.Extraction.Result
{
    public class DFieldFuzzyDB : DField
    {
        private Microsoft.VisualBasic.Collection m_subFields = new Microsoft.VisualBasic.Collection();
        private Microsoft.VisualBasic.Collection m_RevertReadingFields = new Microsoft.VisualBasic.Collection();
        internal new void Init(XmlNode node, XmlNode ExtNode)
        {
            XmlNodeList subFields = null;
            XmlNode RevertReadingResults = null;
            base.Init(node, ExtNode);
            DBAlternatives = CreateFieldsForDBAlternatives(node);
            DField fld = null;
            // Only direct children match, so fields inside revertreadingresults reach Subfields
            // only if revertreadingresults itself has a state child.
            XmlNodeList collFields = m_node.SelectNodes("*[state]");
            if (collFields != null)
            {
                foreach (XmlNode i in collFields)
                {
                    fld = DRCommon.CreateField(i, (XmlNode)null);
                    m_subFields.Add(fld);
                }
            }

            RevertReadingResults = m_node.SelectSingleNode("revertreadingresults");
            if (RevertReadingResults != null)
            {
                subFields = RevertReadingResults.SelectNodes("*[state]");
                if (subFields != null)
                {
                    foreach (XmlNode f in subFields)
                    {
                        fld = DRCommon.CreateField(f, (XmlNode)null);
                        // A repeated name is stored unkeyed, so GetRevertReadingFieldByName finds
                        // only the first field with that name.
                        if (m_RevertReadingFields.Contains(fld.Name))
                            m_RevertReadingFields.Add(fld);
                        else
                            m_RevertReadingFields.Add(fld, fld.Name);
                    }
                }
            }
        }

        /// <summary>
        /// Releases only Subfields; afterwards Subfields returns null, while the revert-reading
        /// fields remain.
        /// </summary>
        internal void Terminate()
        {
            if (m_subFields != null)
            {
                m_subFields.Clear();
                m_subFields = null;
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

        public Microsoft.VisualBasic.Collection Subfields
        {
            get
            {
                return m_subFields;
            }
        }

        public DField GetRevertReadingFieldByIndex(int no)
        {
            DField b = null;
            // One-based; any position outside 1 to Count gives null.
            if (no > 0 && no <= m_RevertReadingFields.Count)
            {
                b = (DField)m_RevertReadingFields[no];
            }

            return b;
        }

        /// <summary>
        /// The fields are keyed by their name.
        /// </summary>
        public DField GetRevertReadingFieldByName(string name)
        {
            return (DField)m_RevertReadingFields[name];
        }

        public int GetRevertReadingFieldCount()
        {
            return m_RevertReadingFields.Count;
        }
    }
}

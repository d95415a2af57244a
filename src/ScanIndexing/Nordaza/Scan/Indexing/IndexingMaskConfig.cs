/*
 * Holds an indexing mask's settings: the fields, reference strings, per-field counts, a
 * display-sets flag, and fields removed since the last cleanup. Configure edits these settings
 * through a dialog and restores the field list on cancel. Serialize and Deserialize map them to a
 * config node using indexed keys ("Field0", "Reference0", ...) with count entries. RemoveRowCount
 * clears the stock attributes of removed fields and then empties the removed list.
 */
using System;
using System.Collections;
using System.Windows.Forms;

using Nordaza.Clients.ConfigManager;
using Nordaza.Scan.DocumentModel;

namespace Nordaza.Scan.Indexing
{
    public class IndexingMaskConfig
    {
        private ArrayList m_fields;
        private ArrayList m_references;
        private Hashtable m_fieldCount;
        private ArrayList m_removedFields;
        bool m_bDisplaySets = true;

        public IndexingMaskConfig()
        {
            m_fields = new ArrayList();
            m_references = new ArrayList();
            m_fieldCount = new Hashtable();
            m_removedFields = new ArrayList();
        }

        public void Configure(Control parent)
        {
            // This is a shallow snapshot holding the same Field objects. On cancel it restores
            // only list membership and order, and only for m_fields.
            ArrayList notChangedFields = new ArrayList(m_fields);

            FormConfigureMask configureMaskFrom = new FormConfigureMask(this);
            if (configureMaskFrom.ShowDialog(parent) != DialogResult.OK)
            {
                m_fields = notChangedFields;
            }
        }

        public void Serialize(IConfigNode node)
        {
            ConfigNodeOperations.Transform(node, this);

            if (m_fieldCount != null)
            {
                IConfigNode fieldCountNode = node.GetSubNode("OracleFieldCount");
                IDictionaryEnumerator enumerator = m_fieldCount.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    // Each value must be a boxed int, or the cast throws.
                    fieldCountNode.SetLong(enumerator.Key.ToString(), (int)enumerator.Value);
                }
            }

            for (int i = 0; i < m_fields.Count; i++)
            {
                (m_fields[i] as Field).Serialize(node.GetSubNode("Field" + i));
            }

            node.SetLong("FieldCount", m_fields.Count);

            for (int i = 0; i < m_references.Count; i++)
            {
                node.SetString("Reference" + i, m_references[i].ToString());
            }
            node.SetLong("ReferenceCount", m_references.Count);

            node.SetBool("DisplaySets", m_bDisplaySets);

            // The surplus of subnode names over the field count is removed as "Field<n>" entries,
            // counting down from the top. For example, with 3 fields and 5 subnode names,
            // iToDelete is 2, so Field4 and then Field3 are deleted.
            if (node.GetSubNodeNames().Length > m_fields.Count)
            {
                int iToDelete = node.GetSubNodeNames().Length - m_fields.Count;
                while (iToDelete > 0)
                {
                    iToDelete--;
                    node.DeleteSubNode("Field" + Convert.ToString(m_fields.Count + iToDelete));
                }
            }
        }

        public void Deserialize(IConfigNode node)
        {
            try
            {
                // DisplaySets is read in its own try block, so if it is missing the default true
                // is kept and the rest still loads.
                m_bDisplaySets = node.GetBool("DisplaySets");
            }
            catch (MissingValueException)
            {
            }

            try
            {
                // Loaded entries are appended to the existing lists without clearing them. A
                // missing FieldCount or ReferenceCount ends loading at that point, and entries
                // already added are kept.
                ConfigNodeOperations.Transform(this, node);

                long count = node.GetLong("FieldCount");
                for (int i = 0; i < count; i++)
                {
                    m_fields.Add(new Field(node.GetSubNode("Field" + i)));
                }

                count = node.GetLong("ReferenceCount");
                for (int i = 0; i < count; i++)
                {
                    m_references.Add(node.GetString("Reference" + i));
                }
            }
            catch (MissingValueException)
            {
                // nothing to do
            }
        }

        public ArrayList Fields
        {
            get { return m_fields; }
            set { m_fields = value; }
        }

        public Hashtable OracleFieldCount
        {
            get { return m_fieldCount; }
            set { m_fieldCount = value; }
        }

        public ArrayList References
        {
            get { return m_references; }
            set { m_references = value; }
        }

        public bool DisplaySets
        {
            get { return m_bDisplaySets; }
            set { m_bDisplaySets = value; }
        }

        public ArrayList RemovedFields
        {
            get { return m_removedFields; }
            set { m_removedFields = value; }
        }
        
        public void RemoveRowCount(IPersistentStock persistentStock)
        {
            // With no removed fields or no stock, nothing happens and the removed list is kept for
            // a later call.
            if (m_removedFields.Count > 0 && persistentStock != null)
            {
                using (new StockWriteLock(persistentStock))
                {
                    foreach (Field field in this.m_removedFields)
                    {
                        // The attribute key has the form "Indexing:<name>:count", so a field named
                        // Total maps to "Indexing:Total:count".
                        string attributeName = String.Format("{0}{1}:count", "Indexing:", field.Name);
                        persistentStock.Stock[attributeName] = null; // remove row count information
                        // For set-type fields, each row in Children is enumerated as Field
                        // objects, and each child's count attribute is cleared as well.
                        if (field.FieldType is Nordaza.Scan.Indexing.FieldTypes.FieldTypeSet)
                        {
                            for (int j = 0; j < field.Children.Count; j++)
                            {
                                foreach (Field aField in field.Children[j])
                                {
                                    string childAttributeName = String.Format("{0}{1}:count", "Indexing:", aField.Name);
                                    persistentStock.Stock[childAttributeName] = null; // remove row count information                                        
                                }
                            }
                        }
                    }
                }

                // The list is cleared after the write lock is released, so each removed field is
                // processed once.
                this.m_removedFields.Clear();
            }
        }        
    }
}

/*
 * Keeps indexing fields as numbered rows, each a list of Field objects, and mirrors that grid into
 * a config tree. Rows are built by Add, copied by Insert and dropped by RemoveAt, and after Insert
 * and RemoveAt, Refresh renumbers each field's RowIndex to match its row. Serialize writes rows as
 * sub-nodes named by row number, each holding sub-nodes Field0, Field1 and so on, and Deserialize
 * reads the same layout back through Add. Out-of-range reads return a fresh empty list rather than
 * failing.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Windows.Forms;
using Nordaza.Clients.ConfigManager;

namespace Nordaza.Scan.Indexing
{
    public class FieldCollection
    {
        /// <summary>
        /// The outer list gives the row order, and each inner list holds that row's fields in the
        /// order they were added.
        /// </summary>
        private List<List<Field>> m_fields;

        public FieldCollection()
        {
            m_fields = new List<List<Field>>();
        }

        public FieldCollection(ICollection collection) : this()
        {
        }

        #region List<List<Field>> members

        public int Count
        {
            get { return m_fields.Count; }
        }

        /// <summary>
        /// With no rows yet, the index is ignored and row 0 is created. Otherwise the field joins
        /// an existing row, starts a new row only when index equals Count, and is dropped when
        /// index is larger.
        /// </summary>
        public void Add(int index, Field field)
        {
            if (m_fields.Count == 0)
            {
                List<Field> l = new List<Field>();
                l.Add(field);
                m_fields.Add(l);
            }
            else
            {
                if (index < m_fields.Count)
                {
                    m_fields[index].Add(field);
                }
                else
                {
                    if (index == m_fields.Count)
                    {
                        List<Field> l = new List<Field>();
                        l.Add(field);
                        m_fields.Add(l);
                    }
                }
            }
        }

        /// <summary>
        /// The empty list returned for an out-of-range index is not stored, so adding to it leaves
        /// the collection unchanged.
        /// </summary>
        public List<Field> Get(int index)
        {
            if ((index >= 0) && (index < m_fields.Count))
            {
                return m_fields[index];
            }
            else
            {
                return new List<Field>();
            }
        }

        #endregion List<List<Field>> members

        public void Clear()
        {
            // Inner lists are emptied too, so any row list a caller got from Get or the indexer
            // also becomes empty.
            foreach (List<Field> list in m_fields)
            {
                list.Clear();
            }
            m_fields.Clear();
        }

        /// <summary>
        /// Copies row copyFromIndex into a new row at index. If there are no rows, or index is
        /// beyond Count, nothing is inserted.
        /// </summary>
        public void Insert(int index, int copyFromIndex)
        {
            if (m_fields.Count > 0)
            {
                List<Field> l = new List<Field>();
                foreach (Field field in m_fields[copyFromIndex])
                {
                    Field copy = field.Clone() as Field;
                    // Each copy gets a new field type instance, built from the original's type
                    // name, instead of sharing the original's.
                    copy.FieldType = FieldTypeManager.CreateFieldType(field.FieldType.ToString());
                    copy.RowIndex = index;
                    l.Add(copy);
                }
                if (index == m_fields.Count)
                {
                    m_fields.Add(l);
                    // Refresh renumbers RowIndex for every row, including rows shifted by an
                    // insert in the middle.
                    Refresh();
                }
                else
                {
                    if (index < m_fields.Count)
                    {
                        m_fields.Insert(index, l);
                        Refresh();
                    }
                }
            }
        }

        public FieldCollection Clone()
        {
            // Each row, an empty one too, is copied with clones of its fields.
            FieldCollection result = new FieldCollection();
            foreach (List<Field> row in m_fields)
                result.m_fields.Add(row.ConvertAll(field => field.Clone()));
            return result;
        }

        public void RemoveAt(int index)
        {
            if ((index >= 0) && (index < m_fields.Count))
            {
                m_fields.RemoveAt(index);
                Refresh();
            }
        }

        public void Serialize(IConfigNode node)
        {
            ConfigNodeOperations.Transform(node, this);

            // Row i goes to sub-node "i" and its field j to "Field{j}" under it, which is the
            // layout Deserialize reads.
            for (int i = 0; i < m_fields.Count; i++)
            {
                IConfigNode in1 = node.GetSubNode(Convert.ToString(i));
                for (int j = 0; j < m_fields[i].Count; j++)
                {
                    m_fields[i][j].Serialize(in1.GetSubNode("Field" + Convert.ToString(j)));
                }
                // Deletes sub-nodes left over from an earlier save that had more fields or rows
                // than are written now.
                RemoveNodes(m_fields[i].Count, in1, "Field");
            }
            RemoveNodes(m_fields.Count, node, String.Empty);
        }

        // remove surplus fields
        private void RemoveNodes(int count, IConfigNode configNode, string name)
        {
            if (configNode.GetSubNodeNames().Length > count)
            {
                // Counts down from the surplus: with count 2 and 4 sub-nodes, it deletes name+"3"
                // and then name+"2".
                int i = configNode.GetSubNodeNames().Length - count;
                while (i > 0)
                {
                    configNode.DeleteSubNode(name + Convert.ToString(count + --i));
                }
            }
        }

        /// <summary>
        /// Appends to whatever rows already exist rather than clearing them first.
        /// </summary>
        public void Deserialize(IConfigNode node)
        {
            int indices = node.GetSubNodeNames().Length;
            for (int i = 0; i < indices; i++)
            {
                IConfigNode in1 = node.GetSubNode(Convert.ToString(i));
                int count = in1.GetSubNodeNames().Length;
                // An empty row is added explicitly because Add never runs for it. The i == Count
                // check keeps later row numbers aligned.
                if ((count == 0) && (i == m_fields.Count))
                {
                    m_fields.Add(new List<Field>());
                }
                for (int j = 0; j < count; j++)
                {
                    Add(i, new Field(in1.GetSubNode("Field" + Convert.ToString(j))));
                }
            }
        }

        public void Refresh()
        {
            for (int i = 0; i < m_fields.Count; i++)
            {
                foreach (Field f in m_fields[i])
                {
                    // RowIndex is set to the position of the field's row in the outer list.
                    f.RowIndex = i;
                }
            }
        }

        public List<Field> this[int index]
        {
            get
            {
                if ((index >= 0) && (index < m_fields.Count))
                {
                    return m_fields[index];
                }
                return new List<Field>();
            }
        }

        public void UpdateFieldScript(Field field)
        {
            for (int i = 0; i < m_fields.Count; i++)
            {
                // Builds the name a field in row i must carry, compared case-insensitively. For
                // example, category A, set B, row 2 and display name X give "A:B:2:X".
                String fieldName =
                    String.Format("{0}:{1}:{2}:{3}", field.CategoryName, field.SetName, i, field.DisplayName);
                foreach (Field f in m_fields[i])
                {
                    if (String.Compare(f.Name, fieldName, true) == 0)
                    {
                        // update values
                        f.DisplayName = field.DisplayName;
                        f.Mandatory = field.Mandatory;
                        f.InitializationScript = field.InitializationScript;
                        f.InitScript = field.InitScript;
                        f.ValidationScript = field.ValidationScript;
                        f.UpdateScript = field.UpdateScript;
                        f.Count = field.Count;
                        f.CountUnlimited = field.CountUnlimited;
                        f.CountLocked = field.CountLocked;
                        f.CountMax = field.CountMax;
                        f.UserSystem = field.UserSystem;
                        f.Owner = field.Owner;
                        // Only the first match in each row is updated, and the following rows are
                        // still searched.
                        break;
                    }
                }
            }
        }
    }
}

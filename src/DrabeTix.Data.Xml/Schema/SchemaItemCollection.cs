/*
 * Keeps an ordered list of SchemaItem objects for one DataSchema and reports additions and
 * removals to it through OnItemAdded and OnItemRemoved. Lookups by name are linear and return the
 * first match. Changes made through the base List go through the CollectionBase hooks at the end
 * of the class, which set the schema's isDirty flag. Writes made through InnerList skip those
 * hooks. A null schema is allowed and turns off all notifications.
 */
using System;
using System.Collections;

namespace DrabeTix.Data.Xml.Schema
{
    /// <summary>
    /// Summary description for SchemaItemCollection.
    /// </summary>
    public class SchemaItemCollection : CollectionBase
    {
        private DataSchema container;

        public SchemaItemCollection(DataSchema schema)
        {
            container = schema;
        }

        public int Add(SchemaItem value)
        {
            // The duplicate check uses Equals on the stored items, so adding the same item a
            // second time returns -1 and notifies nobody.
            if (this.Contains(value))
            {
                return -1;
            }
            
            // Adding through List runs OnValidate and OnInsertComplete, so the dirty flag is
            // already set before the schema hears of the new item.
            int index = List.Add(value);
            if (container != null)
            {
                container.OnItemAdded(value);
            }
            return index;
        }

        public void Remove(SchemaItem value)
        {
            List.Remove(value);
            if (container != null)
            {
                container.OnItemRemoved(value);
            }
        }

        public SchemaItem this[int index]
        {
            get 
            {
                return (SchemaItem)InnerList[index];
            }
            set
            {
                // This writes through InnerList, so no type check runs, OnSetComplete is not
                // called, and the schema is neither marked dirty nor notified.
                InnerList[index] = value;
            }
        }

        public SchemaItem this[String name]
        {
            get
            {
                for (int indx = 0; indx < Count; indx++)
                {
                    // Names are compared with ordinal string equality and the first match wins; a
                    // null result means no item has this name.
                    if (this[indx].Name == name)
                    {
                        return this[indx];
                    }
                }

                return null;
            }
            set
            {
                for (int indx = 0; indx < Count; indx++)
                {
                    if (this[indx].Name == name)
                    {
                        this[indx] = value;
                        return;
                    }
                }

                // No item had this name, so the value is appended; if the value is already in the
                // list under a different name, Add returns -1 and nothing changes.
                this.Add(value);
            }
        }

        public bool Contains(SchemaItem value)
        {
            return(InnerList.Contains(value));
        }

        public int IndexOf(SchemaItem value)
        {
            return InnerList.IndexOf(value);
        }

        public void Insert(int index, SchemaItem value)
        {
            // Unlike Add, Insert makes no duplicate check.
            this.List.Insert(index, value);
            if (container != null)
            {
                container.OnItemAdded(value);
            }
        }

        public String GetUniqueName(String name)
        {
            int tries = 1;
            // Text before the first '#' becomes the prefix and text after it, up to any second
            // '#', becomes the suffix. For example, "Column#_x" gives "Column1_x", or "Column2_x"
            // if that name is taken. A name without '#' just gets the counter appended, as in
            // "Column1".
            String[] name_cut = name.Split('#');
            String start = name_cut != null && name_cut.Length > 0 ? name_cut[0] : name;
            String end = name_cut != null && name_cut.Length > 1 ? name_cut[1] : String.Empty;
            while (true) 
            {
                String n = String.Format("{0}{1}{2}", start, tries.ToString(), end);
                if (this[n] == null) 
                {
                    return n;
                }
                tries++;
            }
        }

        protected override void OnValidate(object value)
        {
            base.OnValidate (value);
            
            // This guards every change made through List, including add, insert, remove and set,
            // against objects that are not SchemaItem.
            if (!(value is SchemaItem)) 
            {
                throw new ArgumentException("Value must be of type SchemaItem.");
            }
        }

        protected override void OnInsertComplete(int index, object value)
        {
            if (container != null)
            {
                container.isDirty = true;
            }

            base.OnInsertComplete(index, value);
        }

        protected override void OnRemoveComplete(int index, object value)
        {
            if (container != null)
            {
                container.isDirty = true;
            }

            base.OnRemoveComplete(index, value);
        }

        protected override void OnClear()
        {
            // Clearing an empty list leaves the flag alone, and OnItemRemoved is not raised for
            // items removed by a clear.
            if ((Count > 0) && (container != null))
            {
                container.isDirty = true;
            }

            base.OnClear ();
        }

        protected override void OnSetComplete(int index, object oldValue, object newValue)
        {
            // This is a reference comparison, so assigning the same instance back to its slot does
            // not mark the schema dirty.
            if ((oldValue != newValue) && (container != null)) 
            {
                container.isDirty = true;
            }

            base.OnSetComplete (index, oldValue, newValue);
        }
    }
}

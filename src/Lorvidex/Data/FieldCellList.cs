/*
 * A combo-box cell that maps between field text and ComboBoxItem entries from the table's
 * listcolumns, keyed by field name. Lookups try an entry's Value and then its DisplayValue. Writes
 * convert a matching DisplayValue to its Value before storing it. Reading MySelectedValue can
 * itself write to the field when nothing matches.
 */
#region Using directives

using System;
using System.Collections.ObjectModel;
using DrabeTix.Data.Xml;
using DalmeVia.Common;
using System.Collections.Generic;

#endregion

namespace Lorvidex.Data
{
    public class FieldCellList : FieldCell
    {
        /// <summary>
        /// Stays null until the first MySelectedValue read finds a list for this field name.
        /// </summary>
        public ObservableCollection<ComboBoxItem> clist;

        public override bool emptycell
        {
            get { return true; }
        }

        public FieldCellList(IField field, FieldRow row, BusinessDataGrid table, bool pflichtfeld, List<string> lookuplist)
            : base(field, row, table, pflichtfeld)
        {
            clist = null;
        }

        public ComboBoxItem MySelectedValue
        {
            get
            {
                if (clist == null)
                {
                    // Without a list for the field, a fresh empty item is returned and the lookup
                    // is retried on the next read.
                    if (BusinessTable.listcolumns.ContainsKey(Field.Name))
                        clist = BusinessTable.listcolumns[Field.Name];
                    else
                        return new ComboBoxItem();
                }

                // Entries are checked in order, Value before DisplayValue for each, and the first
                // entry matching either one is returned.
                for (int i = 0; i < clist.Count; i++)
                {
                    if (MyValue == clist[i].Value)
                    {
                        return (clist[i]);
                    }
                    if (MyValue == clist[i].DisplayValue)
                    {
                        return (clist[i]);
                    }
                }
                ComboBoxItem retval = null;
                // When nothing matches and the table is not classic, the first entry's Value is
                // written through base.MyValue with all its side effects. For example, value "Z"
                // with entries [A, B] becomes A. Otherwise a blank item is returned and the field
                // is left alone.
                if (clist.Count > 0 && !BusinessTable.isInvoiceClassic)
                {
                    base.MyValue = clist[0].Value;
                    retval = clist[0];
                }
                else
                {
                    retval = new ComboBoxItem("");
                }
                return retval;
            }
            set
            {
                // A null selection leaves the value unchanged but still raises the notification.
                if (value != null)
                {
                    MyValue = value.Value;
                }
                SendPropertyChanged("MySelectedValue");
            }
        }

        public override string MyValue
        {
            get
            {
                return base.MyValue;
            }
            set
            {
                BusinessTable.trace.WriteFiner(value);
                String v = null;
                // With the list loaded, any Value match takes priority, and because the loops do
                // not break, the last matching entry wins. A DisplayValue is looked up only when
                // no Value matched, and with no match v stays null. Before the list is loaded, the
                // value passes through unchanged.
                if (clist != null)
                {
                    for (int i = 0; i < clist.Count; i++)
                        if (value == clist[i].Value)
                        {
                            v = clist[i].Value;
                        }

                    if (v == null)
                    {
                        for (int i = 0; i < clist.Count; i++)
                            if (value == clist[i].DisplayValue)
                            {
                                v = clist[i].Value;
                            }
                    }
                }
                else
                {
                    v = value;
                }

                base.MyValue = v;
                // Bindings re-read MySelectedValue after every write.
                SendPropertyChanged("MySelectedValue");
            }
        }

        public override ValueVerifyResult VerifyResult
        {
            get
            {
                return base.VerifyResult;
            }
            set
            {
                base.VerifyResult = value;
            }
        }

        private int _MySelectedIndex;
        public int MySelectedIndex
        {
            get
            {
                // Returns -1 when the list is null or nothing matches; a Value match takes
                // priority over a DisplayValue match. For example, with entries A/"Alpha" and
                // B/"Beta", MyValue "Beta" gives 1.
                int mySelectedIndex = -1;
                ObservableCollection<ComboBoxItem> l = BusinessTable.listcolumns[Field.Name];
                if (l != null)
                {
                    for (int i = 0; i < l.Count; i++)
                        if (MyValue == l[i].Value)
                        {
                            mySelectedIndex = i;
                            break;
                        }
                    if (mySelectedIndex == -1)
                    {
                        for (int i = 0; i < l.Count; i++)
                            if (MyValue == l[i].DisplayValue)
                            {
                                mySelectedIndex = i;
                                break;
                            }
                    }
                }

                return mySelectedIndex;
            }
            set { value = _MySelectedIndex; }
        }
    }
}

/*
 * Holds one attribute as a string id plus a list of values, which .NET callers use directly
 * through Values and COM clients reach only through GetValues and SetValues, which convert to and
 * from a SAFEARRAY of VARIANTs. The constructors and CreateDalmemexAttribute copy an incoming
 * array into a fresh list, while AddValue grows the list, or resets it, one value or one
 * collection at a time.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Linq;

namespace Dalmemex.Client.CSharp
{
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("F857A169-2DCA-4937-AE24-FC723D9FD630")]
    [ComVisible(true)]
    [ProgId("Dalmemex.Client.CSharp.DalmemexAttribute")]
    public class DalmemexAttribute : IDalmemexAttribute
    {
        string _id;
        public string Id
        {
            get { return _id; }
            private set { _id = value; }
        }

        List<object> _values;
        /// <summary>
        /// List&lt;object&gt; is kept out of the COM interface, so COM clients read and write the
        /// values through GetValues and SetValues instead.
        /// </summary>
        [ComVisible(false)]
        public  List<object> Values
        {
            get { return _values; }
            set
            {
                _values = value;
            }
        }

        [ComVisible(true)]
        [return: MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_VARIANT)]
        public object[] GetValues()
        {
            // A null list gives a null array, not an empty one; ToArray makes a copy, so changing
            // the returned array leaves Values unchanged.
            return (Values == null) ? null : Values.ToArray();
        }


        [ComVisible(true)]
        public void SetValues([MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_VARIANT)]  object[] values)
        {
            Values = (values == null) ? null : values.ToList();
        }

        public DalmemexAttribute()
        {
        }

        public DalmemexAttribute(string id, object[] values)
        {
            CreateDalmemexAttribute(id, values);
        }

        public DalmemexAttribute(string id)
        {
            this.Id = id;
            // Here there are no values at all (null), which differs from an empty list.
            this.Values = null;
        }

        public void CreateDalmemexAttribute(string id,  [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_VARIANT)]  object[] values)
        {
            this.Id = id;
            // The array is copied into a new list, so later changes to the caller's array do not
            // show up here.
            this.Values = (values == null) ? null : new List<object>(values);
        }  
    
        public object GetFirstValue()
        {
            // Null comes back for a null list, an empty list, or a first value that is itself
            // null.
            if (Values != null)
            {
                if (Values.Count() > 0)
                    return Values.First();

            }
            return null;
        }

        public void AddValue(object value, bool replace)
        {
            // The list is created even when value is null, so AddValue(null, true) leaves an empty
            // list rather than the old values or null.
            if (Values == null || replace)
            {
                Values = new List<object>();
            }
            if (value != null)
            {
                // Collections are flattened one level and their null elements skipped: an array
                // {1, null, 2} adds 1 and 2, while a string is not an ICollection and is added
                // whole.
                if (value is System.Collections.ICollection)
                {
                    foreach (object o in ((System.Collections.ICollection)value))
                    {
                        if (o != null)
                        {
                            Values.Add(o);
                        }
                    }
                }
                else
                {
                    Values.Add(value);
                }
            }

        }


    }
}

/*
 * Carries one read-only entity record: an id, name, description, object class, entry DN and its
 * list of attributes, all set once by the constructor through private setters. COM clients get the
 * attributes from GetAttributes as a SAFEARRAY of object references, since the List itself is kept
 * out of COM.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Linq;

namespace Dalmemex.Client.CSharp
{
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("CA5D7CC3-6EB3-4bcb-BC93-BBE03A969E12")]
    [ComVisible(true)]
    [ProgId("Dalmemex.Client.CSharp.DalmemexEntity")]
    public class DalmemexEntity : IDalmemexEntity
    {
        string _id;
        public string Id
        {
            get { return _id; }
            private set { _id = value; }
        }
        string _name;
        public string Name
        {
            get { return _name; }
            private set { _name = value; }

        }
        string _description;
        public string Description
        {
            get { return _description; }
            private set { _description = value; }
        }

        string _objclass;
        public string ObjectClass
        {
            get { return _objclass; }
            private set { _objclass = value; }
        }

        string _dn;
        public string EntryDN
        {
            get { return _dn; }
            private set { _dn = value; }
        }
        List<DalmemexAttribute> _attribs;
        [ComVisible(false)]
        public List<DalmemexAttribute>  Attributes
        {
            get { return _attribs; }
            private set { _attribs = value; }
        }
        [ComVisible(true)]
        [return: MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_UNKNOWN)]
        public object[] GetAttributes()
        {
           // Each call builds a new array from the current list, and a null list yields null
           // rather than an empty array.
           return (Attributes == null) ? null : Attributes.ToArray();
        }
        /// <summary>
        /// The parameter order puts objclass before dn. The attribs list is stored by reference,
        /// not copied, so later changes the caller makes to that list show up in Attributes and
        /// GetAttributes.
        /// </summary>
        public DalmemexEntity(string id, string name, string description, string objclass, string dn, List<DalmemexAttribute> attribs)
        {
            this.Id = id;
            this.Name = name;
            this.Description = description;
            this.EntryDN = dn;
            this.ObjectClass = objclass;
            this.Attributes = attribs;
        }
    }
}

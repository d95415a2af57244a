/*
 * Wraps an invoice line-item table and adds columns to it. The field candidates are merged into
 * one field plus alternatives, and the insert is handed to InvoiceItems together with the
 * enclosing document. The three InserFieldsAsColumn overloads only differ in how they collect the
 * candidate fields.
 */
using DrabeTix.Data.Xml;
using System.Collections;
using System.Xml;

namespace InvoiceCENTER.Data {
    public class IcItems : IcTable
    {
        /// <summary>
        /// Set only by the single-Field constructor. With the other constructors it stays null when
        /// passed on to InvoiceItems.
        /// </summary>
        private Document ParentDoc;

        public IcItems(Field field)
            : base(field)
        {
            // On the ancestor axis, [1] is the nearest enclosing element whose baseType is
            // documentType.
            ParentDoc = (Document)field.SelectSingleNode("ancestor::*[@baseType='documentType'][1]");
        }
        public IcItems(Field field, string Xpath)
            : base(field, Xpath)
        { }

        public IcItems(XmlNode Root, DataPool pool)
            : base(Root, pool)
        { }

        public IcItems(XmlNode Root, DataPool pool, string RowsXpath, string ColsXpath)
            : base(Root, pool, RowsXpath, ColsXpath)
        {
        }
        #region InsertColumns

        /// <summary>
        /// Takes a candidate when its string form is non-empty and its bool conversion is true. The
        /// first one taken becomes the main value, and later ones become its alternatives. For
        /// example, with "", "12" and "34", the value is "12" and "34" is its one alternative.
        /// </summary>
        private void InsertColumn(Table Items, IcFld[] ColFields, string ColName)
        {
            var CombinedResults = new Field(field.OwnerDataPool, "fld", "", DataState.defaultValue);
            foreach (IcFld fld in ColFields)
            {
                if ((string)fld != "" && (bool)fld)
                {
                    // The empty placeholder is detected by its defaultValue state. If the cloned
                    // first candidate itself has that state, the next candidate replaces it.
                    if (CombinedResults.State == DataState.defaultValue)
                    {
                        CombinedResults = (Field)((Field)fld).Clone();
                    }
                    else
                    {
                        CombinedResults.Alternatives.Add((Field)((Field)fld).Clone());
                    }
                }
            }
            new InvoiceItems().InsertColumn(ParentDoc, Items, CombinedResults, ColName);
        }
        public void InserFieldsAsColumn(IcFld[] ColFields, string ColName)
        {
            InsertColumn((Table)field, ColFields, ColName);


        }
        public void InserFieldsAsColumn(ArrayList ColFields, string ColName)
        {
            InsertColumn((Table)field, IcFld.Create(ColFields), ColName);
        }
        public void InserFieldsAsColumn(IcTable Tab, string ColName)
        {
            // Collects every descendant element named like the table itself. The name is spliced
            // directly into the XPath.
            IcFld[] ColFields = IcFld.Create((Field)Tab, ".//*[name()='" + Tab.Name + "']");
            InsertColumn((Table)field, ColFields, ColName);
        }
        #endregion
    }
}

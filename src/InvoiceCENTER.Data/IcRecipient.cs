/*
 * Represents an invoice recipient taken from a fuzzy database result: it keeps the COMPANYCODE
 * column of the first row as its own field and all field-type columns of that row as sub-fields.
 */
using DrabeTix.Data.Xml;

namespace InvoiceCENTER.Data
{
    public class IcRecipient : IcFuzzyDB
    {
        public IcRecipient() : base()
        {

        }

        public IcRecipient(Field field) : base(field)
        {
            //change name
			DataNode tmpField = (DataNode)field.SelectSingleNode("row[1]/*[name() = 'COMPANYCODE' and @baseType='fieldType']").Clone();
			this.field = (Field)tmpField;
			this.field.Rename(field.Name);

            SubFields = Create(field, "row[1]/*[@baseType='fieldType']");
        }
        
        #region Write data

        public void saveData(Field Root, string Name, string Schema)
        {
            // Writes only for the "Export" schema, and only when a CompanyCode sub-field exists
            // and is Edited; the column is then renamed to Buchungskreis before the table is
            // saved.
            if (Schema == "Export")
            {
                if (this["CompanyCode"] != null)
                {
                    if (this["CompanyCode"].State == DataState.Edited)
                    {
                        saveData(Root, "InvoiceRecipient");
                        IcTable icTable = new IcTable(Root, "InvoiceRecipient");
                        icTable.renameColumns("CompanyCode", "Buchungskreis");
                        icTable.saveData(Root);
                    }
                }
            }
        }
        #endregion
    }
}

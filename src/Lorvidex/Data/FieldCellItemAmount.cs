/*
 * An amount cell whose writes also drive the row's ItemSignFlag cell. The table's ItemSignflag
 * derives a sign from the field after the new value is stored and may rewrite Field.Value. The
 * possibly rewritten value then goes through the base setter, and the sign becomes the flag cell's
 * Credit.
 */
using System.Collections.Generic;
using DrabeTix.Data.Xml;

using DrabeTix.Diagnostics.Tracing;

using Lorvidex.Data.UI;

namespace Lorvidex.Data
{
    public class FieldCellItemAmount : FieldCell
    {

        public FieldCellItemAmount(IField field, FieldRow row, BusinessDataGrid table, bool pflichtfeld)
            : base(field, row, table, pflichtfeld)
        {

        }

        public override string MyValue
        {
            get
            {
                return base.MyValue;
            }
            set
            {
                // The indexer gives null when the row has no ItemSignFlag cell; a cell of another
                // type makes the cast throw.
                FieldCellFlag flagcell = (FieldCellFlag)this.FieldRow["ItemSignFlag"];
                if (this.BusinessTable.Belravel)
                {
                    // Belravel tables drop the field's Sign annotation before the new value is
                    // stored.
                    Annotation sign = Field.Annotations["Sign"];
                    if (sign != null)
                    {
                        Field.Annotations.Remove(sign);
                    }
                }
                Field.Value = value;
                bool signflag = this.BusinessTable.ItemSignflag(Field);
                // Field.Value is read back here because ItemSignflag may have changed it.
                base.MyValue = Field.Value;
                if (flagcell != null)
                {
                    flagcell.Credit = signflag;
                }
            }
        }
    }
}

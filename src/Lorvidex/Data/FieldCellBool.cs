/*
 * A checkbox cell that maps field text to a boolean: any non-blank value reads as true, and
 * writing true or false stores "X" or "" through the base MyValue setter.
 */
#region Using directives

using System;
using DrabeTix.Data.Xml;

#endregion

namespace Lorvidex.Data
{
    public class FieldCellBool : FieldCell
    {
        /// <summary>
        /// Always reports empty, so FieldRow.emptyrow ignores this cell.
        /// </summary>
        public override bool emptycell
        {
            get { return true; }
        }
        
        public FieldCellBool(IField field, FieldRow row, BusinessDataGrid table, bool pflichtfeld)
            : base(field, row, table, pflichtfeld)
        {

        }

        public bool MyBoolValue
        {
            get
            {
                if (!String.IsNullOrWhiteSpace(MyValue))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            set
            {
                MyValue = value ? "X" : "";
            }
        }
    }
}

/*
 * Describes a lookup list by id, table, column and display format, and can build a select-all
 * query for its table and copy itself.
 */
using System;

namespace DalmeVia.Common
{
    [Serializable]
    public class LookupListSettings : ICloneable
    {
        public string LookupID { get; set; } = "";

        public string Table { get; set; }

        public string Column { get; set; }

        public string DisplayFormat { get; set; }

        public bool ShowDuplicateIndex { get; set; }

        public string GetSelectStatement()
        {
            // Table is inserted as is; a null Table yields "select * from ".
            return string.Format("select * from {0}", Table);
        }

        /// <summary>
        /// MemberwiseClone copies each value; all are strings or a bool, so the copy shares no
        /// mutable state.
        /// </summary>
        public virtual object Clone()
        {
            return MemberwiseClone();
        }
    }
}

/*
 * Abstract description of a field source. Derived types supply the editor control, the field list
 * and single-field lookup, location handling and the supported mode. They may also override
 * capability flags, which by default allow editing names, fields and data types but not groups.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace DalmeVia.Common
{
    [Serializable]
    public abstract class DataSource
    {
        public abstract Control GetUi();
        public abstract DataSourceType Type { get; }
        public abstract object Settings { get; set; }

        public abstract List<DataSourceField> GetFields();

        public abstract DataSourceField GetField(string name);

        public abstract string GetLocation();

        public abstract void OpenLocation();

        public abstract Mode GetSupportedMode();

        protected List<DataSourceField> AvailableFields { get; set; }

        public virtual Type GetExportModule()
        {
            return null;
        }

        public virtual bool CanEditName()
        {
            return true;
        }

        public virtual bool CanAddRemoveFields()
        {
            return true;
        }

        public virtual bool CanEditDataType()
        {
            return true;
        }

        public virtual bool CanSupportGroup()
        {
            return false;
        }

        /// <summary>
        /// Discards the cached AvailableFields by setting it to null; an override that skips base
        /// keeps the old list.
        /// </summary>
        public virtual void Refresh()
        {
            AvailableFields = null;
        }

        /// <summary>
        /// Shows the name of the Type enum value.
        /// </summary>
        public override string ToString()
        {
            return Type.ToString();
        }

        /// <summary>
        /// The "N" format gives 32 hex digits without hyphens, so each id is "ID" plus 32
        /// characters, 34 in all.
        /// </summary>
        protected virtual string CreateUniqueId()
        {
            return "ID" + Guid.NewGuid().ToString("N");
        }
    }
}

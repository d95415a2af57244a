using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Net.Mime;
using System.IO;
using System.Xml.Serialization;
using ProjectBaseIEE;
using DrabeTix.Act.Engine;
using DrabeTix.Data.Xml;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Runtime;
using DrabeTix.Runtime.Configuration;
using Thread = System.Threading.Thread;

namespace DalmeVia.Common
{
    /// <summary>
    /// Table list whose names are unique, compared without regard to case.
    /// </summary>
    [Serializable]
    public class Tables : List<Table>
    {
        ITrace trace = TraceManager.GetTracer(typeof(Tables));

        public Tables() : base() { }

        /// <summary>
        /// Case-insensitive lookup. Returns null when no table matches.
        /// </summary>
        public Table GetTable(string name)
        {
            return Find(delegate (Table record)
            {
                if (string.Compare(record.Name, name, true) != 0)
                    return false;
                return true;
            });
        }


        /// <summary>
        /// Hides List.Add, so the duplicate check runs only when called through a Tables reference.
        /// Calls through List&lt;Table&gt; or AddRange skip it.
        /// </summary>
        public new void Add(Table t)
        {
            if (GetTable(t.Name) == null)
            {
                base.Add(t);
                trace.WriteFine(t.Name + " added");
            }
            else
            {
                // A duplicate name, even with different casing, is rejected rather than replaced.
                throw new Exception("Table '" + t.Name + "' already exists. Cannot add table to table collection. Please use the Reload button instead of the Import button.");
            }
        }
    }


    [Serializable]
    public class TableColumn
    {
        public TableColumn(Table table, string name)
        {
            Table = table;
            Name = name;
        }

        public Table Table { get; set; }
        public string Name { get; set; }

        public override String ToString()
        {
            // Throws if Table is null.
            return Table.Name + "." + Name;
        }
    }

    [Serializable]
    public class Table
    {
        private LookupTableFieldsMapping fieldsMapping = new LookupTableFieldsMapping();
        private string csvSource = string.Empty;

        public Table() { }

        public Table(string name) { Name = name; }

        public string Name { get; set; }
        private SourceType source;
        public bool Export { get; set; } = true;
        public ImportSettings ImportSettings { get; set; } = new ImportSettings();
        public bool Modified { get; set; } = true;

        public SourceType Source
        {
            get { return this.source; }
            set { this.source = value; }
        }

        /// <summary>
        /// Columns are read from the live database on each call, not cached, so the result follows
        /// the current table schema.
        /// </summary>
        public List<TableColumn> GetColumns()
        {
            List<TableColumn> result = new List<TableColumn>();
            foreach (string column in ProjectManager.Instance.DatabaseManager.GetTableColumns(this.Name))
            {
                result.Add(new TableColumn(this, column));
            }
            return result;
        }
        public bool Intern { get; set; }
        public List<TableColumn> GetColumnsFromRealDatabaseTable(bool includeIDColumn)
        {
            List<TableColumn> result = new List<TableColumn>();
            foreach (string column in ProjectManager.Instance.DatabaseManager.GetTableColumns(this.Name))
            {
                // The id column is matched without regard to case, so "ID" and "Id" are also
                // dropped.
                if (includeIDColumn || column.ToLower() != "id")
                    result.Add(new TableColumn(this, column));
            }
            return result;
        }

    }

    [Serializable]
    public class PropertyItem
    {
        public PropertyItem() { }

        public PropertyItem(string id, object value)
        {
            this.Id = id;
            this.Value = value;
        }

        public string Id { get; set; }
        public object Value { get; set; }

        public override String ToString()
        {
            return Id;
        }
    }
}

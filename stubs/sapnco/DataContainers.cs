// Stand-in for the data containers of the SAP .NET connector (SAP.Middleware.Connector):
// functions, structures and tables whose fields are named values, as the stand-in system file
// (see Connector.cs) declares them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

namespace SAP.Middleware.Connector
{
    public enum RfcDataType { CHAR, NUM, BCD, INT1, INT2, INT4, FLOAT, DATE, TIME, BYTE, STRING, XSTRING, STRUCTURE, TABLE }

    public class RfcFieldMetadata
    {
        internal RfcFieldMetadata(string name) { Name = name; }
        public string Name { get; private set; }
        public RfcDataType DataType { get { return RfcDataType.CHAR; } }
    }

    public class RfcElementMetadata : RfcFieldMetadata
    {
        internal RfcElementMetadata(string name) : base(name) { }
    }

    /// <summary>
    /// The names of a container's fields, in order; new names are added as they are set.
    /// </summary>
    public class RfcStructureMetadata
    {
        internal readonly List<string> names = new List<string>();

        internal RfcStructureMetadata(string name) { Name = name; }

        public string Name { get; private set; }
        public int FieldCount { get { return names.Count; } }
        public RfcFieldMetadata this[int index] { get { return new RfcFieldMetadata(names[index]); } }
        public RfcFieldMetadata this[string name] { get { return new RfcFieldMetadata(name); } }
        public int TryNameToIndex(string name) { return names.IndexOf(name); }
        internal int Add(string name)
        {
            int index = names.IndexOf(name);
            if (index < 0) { names.Add(name); index = names.Count - 1; }
            return index;
        }
        public IRfcStructure CreateStructure() { return new RfcContainer(this); }
    }

    public class RfcFunctionMetadata : RfcStructureMetadata
    {
        internal RfcFunctionMetadata(string name) : base(name) { }
        public RfcElementMetadata GetElementMetadata(string name) { return TryNameToIndex(name) < 0 ? null : new RfcElementMetadata(name); }
        public int ParameterCount { get { return FieldCount; } }
    }

    public class RfcTableMetadata
    {
        internal RfcTableMetadata(RfcStructureMetadata lineType) { LineType = lineType; }
        public RfcStructureMetadata LineType { get; private set; }
        public string Name { get { return LineType.Name; } }
        public int TryNameToIndex(string name) { return LineType.TryNameToIndex(name); }
    }

    public interface IRfcField
    {
        void SetValue(object value);
        string GetString();
        object GetValue();
        int GetInt();
        byte[] GetByteArray();
        IRfcTable GetTable();
    }

    public interface IRfcElement : IRfcField
    {
        RfcElementMetadata Metadata { get; }
    }

    public interface IRfcDataContainer
    {
        IRfcElement this[int index] { get; }
        IRfcElement this[string name] { get; }
        void SetValue(string name, object value);
        void SetValue(int index, object value);
        object GetValue(string name);
        string GetString(string name);
        string GetString(int index);
        int GetInt(string name);
        short GetShort(string name);
        decimal GetDecimal(string name);
        char GetChar(string name);
        byte[] GetByteArray(string name);
        IRfcTable GetTable(string name);
        IRfcStructure GetStructure(string name);
        RfcElementMetadata GetElementMetadata(string name);
        RfcElementMetadata GetElementMetadata(int index);
        int Count { get; }
    }

    public interface IRfcStructure : IRfcDataContainer, IEnumerable<IRfcField>
    {
        RfcStructureMetadata Metadata { get; }
    }

    public interface IRfcTable : IRfcDataContainer, IEnumerable<IRfcStructure>
    {
        RfcTableMetadata Metadata { get; }
        int RowCount { get; }
        int CurrentIndex { get; set; }
        IRfcStructure CurrentRow { get; }
        void Append();
        void Append(int lines);
        void Append(IRfcStructure row);
        void Clear();
        new IRfcStructure this[int index] { get; }
    }

    public interface IRfcFunction : IRfcDataContainer
    {
        RfcFunctionMetadata Metadata { get; }
        void Invoke(RfcDestination destination);
    }

    internal class RfcElement : IRfcElement
    {
        private readonly RfcContainer owner;
        private readonly string name;
        internal RfcElement(RfcContainer owner, string name) { this.owner = owner; this.name = name; }
        public RfcElementMetadata Metadata { get { return new RfcElementMetadata(name); } }
        public void SetValue(object value) { owner.SetValue(name, value); }
        public string GetString() { return owner.GetString(name); }
        public object GetValue() { return owner.GetValue(name); }
        public int GetInt() { return owner.GetInt(name); }
        public byte[] GetByteArray() { return owner.GetByteArray(name); }
        public IRfcTable GetTable() { return owner.GetTable(name); }
    }

    /// <summary>
    /// A structure (and the base of function and table): named values; a name never set reads as
    /// empty, a table or structure is created on first use.
    /// </summary>
    internal class RfcContainer : IRfcStructure
    {
        protected readonly RfcStructureMetadata metadata;
        protected readonly Dictionary<string, object> values = new Dictionary<string, object>();

        internal RfcContainer(RfcStructureMetadata metadata) { this.metadata = metadata; }

        public RfcStructureMetadata Metadata { get { return metadata; } }
        public virtual int Count { get { return metadata.FieldCount; } }
        public virtual IRfcElement this[int index] { get { return new RfcElement(this, metadata.names[index]); } }
        public IRfcElement this[string name] { get { return new RfcElement(this, name); } }

        public virtual void SetValue(string name, object value) { metadata.Add(name); values[name] = value; }
        public void SetValue(int index, object value) { SetValue(metadata.names[index], value); }
        public virtual object GetValue(string name) { object value; return values.TryGetValue(name, out value) ? value : null; }
        public string GetString(string name)
        {
            object value = GetValue(name);
            return value == null ? "" : Convert.ToString(value, CultureInfo.InvariantCulture);
        }
        public string GetString(int index) { return GetString(metadata.names[index]); }
        public int GetInt(string name) { string s = GetString(name); return s.Length == 0 ? 0 : int.Parse(s, CultureInfo.InvariantCulture); }
        public short GetShort(string name) { return (short)GetInt(name); }
        public decimal GetDecimal(string name) { string s = GetString(name); return s.Length == 0 ? 0 : decimal.Parse(s, CultureInfo.InvariantCulture); }
        public char GetChar(string name) { string s = GetString(name); return s.Length == 0 ? ' ' : s[0]; }
        public byte[] GetByteArray(string name)
        {
            object value = GetValue(name);
            return value is byte[] ? (byte[])value : value == null ? new byte[0] : Convert.FromBase64String(value.ToString());
        }
        public IRfcTable GetTable(string name)
        {
            if (!(GetValue(name) is IRfcTable)) { metadata.Add(name); values[name] = new RfcTable(new RfcStructureMetadata(name)); }
            return (IRfcTable)values[name];
        }
        public IRfcStructure GetStructure(string name)
        {
            if (!(GetValue(name) is IRfcStructure)) { metadata.Add(name); values[name] = new RfcContainer(new RfcStructureMetadata(name)); }
            return (IRfcStructure)values[name];
        }
        public RfcElementMetadata GetElementMetadata(string name) { return metadata.TryNameToIndex(name) < 0 ? null : new RfcElementMetadata(name); }
        public RfcElementMetadata GetElementMetadata(int index) { return new RfcElementMetadata(metadata.names[index]); }

        IEnumerator<IRfcField> IEnumerable<IRfcField>.GetEnumerator()
        {
            foreach (string name in metadata.names) yield return new RfcElement(this, name);
        }
        IEnumerator IEnumerable.GetEnumerator() { return ((IEnumerable<IRfcField>)this).GetEnumerator(); }
    }

    /// <summary>
    /// A table: rows of one line type; the values of the table itself are those of its current row.
    /// </summary>
    internal class RfcTable : RfcContainer, IRfcTable
    {
        private readonly List<IRfcStructure> rows = new List<IRfcStructure>();

        internal RfcTable(RfcStructureMetadata lineType) : base(lineType) { CurrentIndex = -1; }

        RfcTableMetadata IRfcTable.Metadata { get { return new RfcTableMetadata(metadata); } }
        public RfcTableMetadata Metadata { get { return new RfcTableMetadata(metadata); } }
        public int RowCount { get { return rows.Count; } }
        public override int Count { get { return rows.Count; } }
        public int CurrentIndex { get; set; }
        public IRfcStructure CurrentRow { get { return rows[CurrentIndex]; } }
        public void Append() { Append(1); }
        public void Append(int lines) { for (int i = 0; i < lines; i++) Append(metadata.CreateStructure()); }
        public void Append(IRfcStructure row) { rows.Add(row); CurrentIndex = rows.Count - 1; }
        public void Clear() { rows.Clear(); CurrentIndex = -1; }
        IRfcStructure IRfcTable.this[int index] { get { return rows[index]; } }
        public override IRfcElement this[int index] { get { return CurrentRow[index]; } }
        public override void SetValue(string name, object value) { metadata.Add(name); CurrentRow.SetValue(name, value); }
        public override object GetValue(string name) { return CurrentRow.GetValue(name); }
        public new IEnumerator<IRfcStructure> GetEnumerator() { return rows.GetEnumerator(); }
        IEnumerator<IRfcStructure> IEnumerable<IRfcStructure>.GetEnumerator() { return rows.GetEnumerator(); }
    }

    /// <summary>
    /// A function module of the stand-in system: its parameters are those its definition names;
    /// a call hands back the definition's results and table rows.
    /// </summary>
    internal class RfcFunction : RfcContainer, IRfcFunction
    {
        private readonly XmlElement definition;

        internal RfcFunction(string name, XmlElement definition) : base(new RfcFunctionMetadata(name))
        {
            this.definition = definition;
            foreach (XmlElement element in definition.ChildNodes.OfType())
            {
                if (element.Name == "call")
                    continue;
                metadata.Add(element.GetAttribute(element.HasAttribute("field") ? "field" : "name"));
                // fields="A,B": the columns of the table, known before a call.
                // type="S": the name of the table's line type.
                if (element.Name == "table" && element.HasAttribute("type"))
                    values[element.GetAttribute("name")] = new RfcTable(new RfcStructureMetadata(element.GetAttribute("type")));
                if (element.Name == "table" && element.HasAttribute("fields"))
                    foreach (string field in element.GetAttribute("fields").Split(','))
                        ((RfcContainer)GetTable(element.GetAttribute("name"))).Metadata.Add(field.Trim());
            }
        }

        /// <summary>
        /// The system keeps what the caller hands in: a call element under the function with the
        /// values set and the rows of the tables.
        /// </summary>
        private void Record(XmlElement function)
        {
            XmlElement call = function.OwnerDocument.CreateElement("call");
            foreach (KeyValuePair<string, object> value in values)
            {
                IRfcTable table = value.Value as IRfcTable;
                if (table == null)
                {
                    if (!(value.Value is IRfcStructure) && value.Value != null)
                        call.SetAttribute(XmlConvert.EncodeLocalName(value.Key), Convert.ToString(value.Value, CultureInfo.InvariantCulture));
                    continue;
                }
                if (table.RowCount == 0)
                    continue;
                XmlElement tableElement = (XmlElement)call.AppendChild(function.OwnerDocument.CreateElement("table"));
                tableElement.SetAttribute("name", value.Key);
                foreach (IRfcStructure row in table)
                {
                    XmlElement rowElement = (XmlElement)tableElement.AppendChild(function.OwnerDocument.CreateElement("row"));
                    foreach (string field in row.Metadata.names)
                        if (row.GetValue(field) != null && !(row.GetValue(field) is byte[]))
                            rowElement.SetAttribute(XmlConvert.EncodeLocalName(field), row.GetString(field));
                }
            }
            function.AppendChild(call);
        }

        public new RfcFunctionMetadata Metadata { get { return (RfcFunctionMetadata)metadata; } }

        public void Invoke(RfcDestination destination)
        {
            RfcRepository repository = destination.Repository;
            XmlElement current = repository.Function(Metadata.Name);
            Record(current);
            repository.Save();
            foreach (XmlElement element in current.ChildNodes.OfType())
            {
                // when="FIELD=value": only for a call whose FIELD the caller set to that value.
                string when = element.GetAttribute("when");
                if (when.Length > 0 && GetString(when.Substring(0, when.IndexOf('='))) != when.Substring(when.IndexOf('=') + 1))
                    continue;
                if (element.Name == "call")
                    continue;
                if (element.Name == "result")
                    SetValue(element.GetAttribute("field"), element.GetAttribute("value"));
                else if (element.Name == "table")
                {
                    IRfcTable table = GetTable(element.GetAttribute("name"));
                    foreach (string field in element.GetAttribute("fields").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                        ((RfcContainer)table).Metadata.Add(field.Trim());
                    foreach (XmlElement row in element.ChildNodes.OfType())
                    {
                        table.Append();
                        foreach (XmlAttribute field in row.Attributes)
                            table.SetValue(field.Name, field.Value);
                    }
                }
            }
        }
    }

    internal static class XmlNodes
    {
        internal static IEnumerable<XmlElement> OfType(this XmlNodeList nodes)
        {
            foreach (XmlNode node in nodes)
                if (node is XmlElement) yield return (XmlElement)node;
        }
    }

    public class RfcBaseException : Exception
    {
        public RfcBaseException(string message) : base(message) { }
        public string Key { get; protected set; }
    }
    public class RfcCommunicationException : RfcBaseException { public RfcCommunicationException(string message) : base(message) { } }
    public class RfcLogonException : RfcBaseException { public RfcLogonException(string message) : base(message) { } }
    public class RfcInvalidParameterException : RfcBaseException { public RfcInvalidParameterException(string message) : base(message) { } }
    public class RfcInvalidStateException : RfcBaseException { public RfcInvalidStateException(string message) : base(message) { } }
    public class RfcAbapException : RfcBaseException { public RfcAbapException(string message) : base(message) { } }
    public class RfcAbapRuntimeException : RfcBaseException
    {
        public RfcAbapRuntimeException(string message) : base(message) { }
        public string AbapMessageClass { get; set; }
        public string AbapMessageNumber { get; set; }
        public string[] AbapMessageParameters { get; set; }
        public string AbapMessageType { get; set; }
        public string PlainText { get { return Message; } }
    }
}

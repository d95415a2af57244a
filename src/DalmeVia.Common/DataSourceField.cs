/*
 * A named, typed field of a DataSource, with a separate Id and NativeId, optional norm field XML
 * and custom/Bob flags. DataSourceGroup extends it with a list of child fields. Name and DataType
 * raise PropertyChanged only when the new value differs from the old.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;
using System.Xml.Serialization;

namespace DalmeVia.Common
{
    [Serializable]
    public class DataSourceField : INotifyPropertyChanged
    {
        private string name;
        private DataType dataType;

        public DataSourceField() { }
        /// <summary>
        /// Writes the name field directly, so construction raises no event. NativeId starts equal
        /// to id, but the two can be changed independently afterwards.
        /// </summary>
        public DataSourceField(string id, string name, DataSource dataSource)
        {
            this.name = name;
            Id = id;
            NativeId = id;
            DataSource = dataSource;
        }
        
        /// <summary>
        /// Excluded from XML, so a deserialized field has a null DataSource until one is assigned.
        /// </summary>
        [XmlIgnore]
        public DataSource DataSource { get; set; }

        public string Id { get; set; } = string.Empty;

        public string Name { get => name; 
            set{
                // String != is an ordinal comparison, so a change in letter case alone still
                // raises the event.
                if (value != name)
                {
                    name = value;
                    OnPropertyChanged("Name");
                }
            } 
        }

        public string NativeId { get; set; } = string.Empty;

        public XmlDocument NormFieldComponents { get; set; }

        public bool IsCustomField { get; set; }

        public bool IsBobField { get; set; }

        public DataType DataType { get => dataType; 
            set{
                if (value != dataType)
                {
                    dataType = value;
                    OnPropertyChanged("DataType");
                }
            } 
        }

        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// NonSerialized keeps listeners out of binary serialization.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

    [Serializable]
    public class DataSourceGroup : DataSourceField
    {
        public DataSourceGroup(){}
        public DataSourceGroup(string id, string name, DataSource dataSource) : base(id, name, dataSource){}

        /// <summary>
        /// Starts as an empty list, so a new group never has null Fields.
        /// </summary>
        public List<DataSourceField> Fields { get; set; } = new List<DataSourceField>();
    }
}

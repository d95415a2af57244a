namespace AlraVia.WSService
{
    /*
     * Base class for Dynamically bound object that carries informattion for properties
     * Call FillWSPropertiesMap() to populate the map - otherwise implementation should do it for you
     * 
     * isNew field indicates if the object is just created and not yet synchronized with the server.
     * 
     * modelItem property is a reference back to the Model object
     * identifier property holds the ID of the object
     */
    [System.Serializable]
    [System.CodeDom.Compiler.GeneratedCode("System.Xml", "4.0.30319.17929")]
    [System.Xml.Serialization.XmlInclude(typeof(WSFolder))]
    [System.Xml.Serialization.XmlInclude(typeof(WSRelationType))]
    [System.Xml.Serialization.XmlInclude(typeof(WSPrimitiveType))]
    [System.Xml.Serialization.XmlInclude(typeof(WSEntityType))]
    [System.Xml.Serialization.XmlInclude(typeof(WSQueryResult))]
    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.DesignerCategory("code")]
    [System.Xml.Serialization.XmlType(Namespace = "urn:bol.services.ecm.alravia.com")]
    [System.Xml.Serialization.XmlInclude(typeof(WSType))]
    [System.Xml.Serialization.XmlInclude(typeof(WSServerInfo))]
    [System.Xml.Serialization.XmlInclude(typeof(WSPropertyMapping))]
    [System.Xml.Serialization.XmlInclude(typeof(WSIndexPropertyDescriptor))]
    [System.Xml.Serialization.XmlInclude(typeof(WSIndexDefinition))]
    [System.Xml.Serialization.XmlInclude(typeof(WSPropertyDescriptor))]
    [System.Xml.Serialization.XmlInclude(typeof(WSRelationDescriptor))]
    [System.Xml.Serialization.XmlInclude(typeof(WSPrimitiveDescriptor))]
    [System.Xml.Serialization.XmlInclude(typeof(WSLocalizedString))]
    [System.Xml.Serialization.XmlInclude(typeof(WSComponent))]
    [System.Xml.Serialization.XmlInclude(typeof(WSRendition))]
    [System.Xml.Serialization.XmlInclude(typeof(WSAccessControl))]
    [System.Xml.Serialization.XmlInclude(typeof(WSIdentifier))]
    [System.Xml.Serialization.XmlInclude(typeof(WSRecord))]
    [System.Xml.Serialization.XmlInclude(typeof(WSEntity))]
    public class WSPropertySet : System.ComponentModel.INotifyPropertyChanged
    {
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public string identifier;
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool isNew;
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public AlraVia.Cafe.Model.IModelItem modelItem;
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public System.Collections.Generic.IDictionary<string, WSProperty> wsPropertiesMap;

        private WSProperty[] wsPropertiesField;

        /**
         * Populates wsPropertiesMap with wsProperties
         */
        public virtual void FillWSPropertiesMap()
        {
            if (wsPropertiesMap == null) wsPropertiesMap = new System.Collections.Generic.Dictionary<string, WSProperty>();
            else wsPropertiesMap.Clear();

            if (wsProperties != null)
            {
                foreach (var property in wsProperties)
                {
                    wsPropertiesMap[property.id] = property;
                }
            }
        }

        /**
         * Accessor method for wsPropertiesMap
         * If the property map is not populated yet it gets populiated first 
         */
        public System.Collections.Generic.IDictionary<string, WSProperty> WSPropertiesMap
        {
            get
            {
                if (wsPropertiesMap == null) FillWSPropertiesMap();
                return wsPropertiesMap;
            }
        }

        /**
         * Returns value of the string property for the property id
         */
        public string GetStringPropertyValue(string identifier)
        {
            string value = null;
            WSProperty property;
            if (WSPropertiesMap.TryGetValue(identifier, out property))
            {
                var simpleProperty = property as WSSimpleProperty;
                if (simpleProperty != null)
                {
                    value = simpleProperty.value;
                }
            }
            return value;
        }

        [System.Xml.Serialization.XmlElementAttribute("wsProperties", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true, Order = 0)]
        public WSProperty[] wsProperties
        {
            get
            {
                return wsPropertiesField;
            }
            set
            {
                wsPropertiesField = value;
                RaisePropertyChanged("wsProperties");
            }
        }

        #region INotifyPropertyChanged Members

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged; 

        protected void RaisePropertyChanged(string propertyName)
        {
            System.ComponentModel.PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
    }
}

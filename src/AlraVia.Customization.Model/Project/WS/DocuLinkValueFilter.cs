/*
 * Models one DocuLink value filter, an XML "valuefilter" element that names a folder property
 * type, an operator and one or two comparison values. The read and write overrides translate
 * between the stored form and the model form. Operators are stored as ids such as EQ or BETWEEN
 * and shown as symbols. Values are stored as text and converted using the referenced property's
 * DocuLink data type. Identifier is composed from the other attributes on read and never written.
 * Because the value conversions use DocuLinkFolderPropertyType, that reference has to resolve
 * before Value or Value2 is read or written.
 */
using System;
using System.Xml;
using AlraVia.Cafe.Model;
using AlraVia.Cafe.Model.Xml;
using AlraVia.Customization.Model.DataDict;
using AlraVia.Customization.Model.WS;

namespace AlraVia.Customization.Model.Project.WS {
    /// <summary>
    /// This class represents a value filter of DocuLink connector for Context Model.
    /// </summary>
    public class DocuLinkValueFilter : XmlModelItem, IDocuLinkValueFilter {
        #region Constructors
        /// <since>PD4 SP2</since>
        public DocuLinkValueFilter ()
            : base ("valuefilter") {

        }

        /// <since>PD4 SP2</since>
        public DocuLinkValueFilter (XmlNode node)
            : base ("valuefilter", node) {

        }
        #endregion Constructors

        #region Initialization
        /// <since>PD4 SP2</since>
        protected override void OnInitAttributes (AttributeCollection attributeCollection) {
            base.OnInitAttributes (attributeCollection);

            // Identifier is not persisted; its value comes from the Identifier case in
            // OnReadAttributeValueFromSource.
            AbstractAttribute attr = this.AddAttribute (attributeCollection, "Identifier", true);
            attr.InitialValue = null;
            attr.IsPersistent = false;

            // The reference is looked up through the grandparent's AllPropertyTypes, one level
            // higher than for a sort order, because the filter's direct parent is the collection
            // used in HashKey.
            attr = this.AddXmlModelItemRefAttribute (attributeCollection, "DocuLinkFolderPropertyType", "property", typeof (IDocuLinkFolderPropertyType), "ParentItem.ParentItem.AllPropertyTypes.GetItemByIdentifier({0})");
            attr.IsPersistent = true;

            attr = this.AddXmlAttribute (attributeCollection, "Operator", "operator");
            attr.IsPersistent = true;

            // Values are typed as object because their real type depends on the referenced
            // property's DocuLink data type.
            attr = this.AddXmlAttribute (attributeCollection, "Value", "value", true, true);
            attr.Type = typeof (object);
            attr.IsPersistent = true;
            attr.InitialValue = null;

            attr = this.AddXmlAttribute (attributeCollection, "Value2", "value2", true, true);
            attr.Type = typeof (object);
            attr.IsPersistent = true;
            attr.InitialValue = null;
        }

        /// <since>PD4 SP2</since>
        public override string HashKey {
            get {
                // The hash key is the filter's position in its parent collection. It therefore
                // changes whenever filters before it are added, removed or reordered, and the
                // parent must be an IModelItemCollection.
                IModelItemCollection itemCollection = this.ParentItem as IModelItemCollection;
                return itemCollection.IndexOf(this).ToString();
            }
        }
        #endregion Initialization

        #region Special Reading/Writing
        /// <since>PD4 SP2</since>
        protected override object OnReadAttributeValueFromSource (IModelItemAttribute modelItemAttribute, IModelItemCollection modelItemCollection, ReadAttributeValueMode readAttributeValueMode) {
            object retVal = null;
            switch (modelItemAttribute.SourceName) {
                case "Identifier":
                    // The identifier text joins the property identifier, the operator symbol and
                    // the converted values with spaces. Example: property Amount, operator
                    // "between" and values converting to "10" and "20" give "Amount between 10
                    // 20"; a single value converting to "10" with ">=" gives "Amount >= 10".
                    string valueAsString = DocuLinkDataTypeUtil.ConvertToString(this.Value, this.DocuLinkFolderPropertyType.DocuLinkDataType);
                    string value2AsString = null;
                    if (this.Value2 != null) {
                        value2AsString = DocuLinkDataTypeUtil.ConvertToString (this.Value2, this.DocuLinkFolderPropertyType.DocuLinkDataType);
                    }
                    string value_comp = "";
                    // Value2 is appended only after a non-null first value; with no first value,
                    // the identifier ends in the operator followed by a trailing space.
                    if (valueAsString != null) {
                        value_comp += valueAsString;
                        if (value2AsString != null) {
                            value_comp = value_comp + " " + value2AsString;
                        }
                    }
                    retVal = "" + this.DocuLinkFolderPropertyType.Identifier + " " + this.Operator + " " + value_comp;
                    break;
                case "operator":
                    // Stored ids are turned into display symbols, for example "GE" reads as ">=";
                    // unknown or missing ids read as "=".
                    retVal = GetOperatorString (base.OnReadAttributeValueFromSource (modelItemAttribute, modelItemCollection, readAttributeValueMode) as string);
                    break;
                case "value":
                    retVal = base.OnReadAttributeValueFromSource (modelItemAttribute, modelItemCollection, readAttributeValueMode);
                    // Only text read from the XML is converted; a value that is already an object
                    // is passed through unchanged.
                    if (retVal is string) {
                        retVal = DocuLinkDataTypeUtil.ConvertToObject (retVal as string, this.DocuLinkFolderPropertyType.DocuLinkDataType);
                    }
                    break;
                case "value2":
                    retVal = base.OnReadAttributeValueFromSource(modelItemAttribute, modelItemCollection, readAttributeValueMode) as string;
                    retVal = DocuLinkDataTypeUtil.ConvertToObject (retVal as string, this.DocuLinkFolderPropertyType.DocuLinkDataType);
                    break;
                default:
                    retVal = base.OnReadAttributeValueFromSource(modelItemAttribute, modelItemCollection, readAttributeValueMode);
                    break;
            }
            return retVal;
        }

        /// <since>PD4 SP2</since>
        protected override void OnWriteAttributeValueToSource(IModelItemAttribute modelItemAttribute, object value) {
            // Identifier is computed on read, so nothing is written for it.
            if (modelItemAttribute.SourceName.Equals("Identifier")) {
                // do nothing
            } else if (modelItemAttribute.SourceName.Equals("operator")) {
                // Operator symbols are turned back into stored ids, the reverse of the mapping
                // used on read; for example, ">=" becomes "GE".
                base.OnWriteAttributeValueToSource(
                    modelItemAttribute,
                    this.GetOperatorDCId(value as string));
            } else if (modelItemAttribute.SourceName.Equals("value")) {
                // Both values are written as text in the format of the referenced property's data
                // type, matching the conversion on read.
                base.OnWriteAttributeValueToSource(
                    modelItemAttribute,
                    DocuLinkDataTypeUtil.ConvertToString(
                        value,
                        this.DocuLinkFolderPropertyType.DocuLinkDataType));
            } else if (modelItemAttribute.SourceName.Equals("value2")) {
                base.OnWriteAttributeValueToSource(
                    modelItemAttribute,
                    DocuLinkDataTypeUtil.ConvertToString(
                        value,
                        this.DocuLinkFolderPropertyType.DocuLinkDataType));
            } else {
                base.OnWriteAttributeValueToSource(modelItemAttribute, value);
            }
        }
        #endregion Special Reading/Writing

        /// <since>PD4 SP2</since>
        public IDocuLinkFolderPropertyType DocuLinkFolderPropertyType {
            get {
                return this.GetAttributeValue("DocuLinkFolderPropertyType") as IDocuLinkFolderPropertyType;
            }

            set {
                this.SetAttributeValue("DocuLinkFolderPropertyType", value);
            }
        }

        /// <since>PD4 SP2</since>
        public string Operator {
            get {
                return this.GetAttributeValue("Operator") as string;
            }
            set {
                this.SetAttributeValue("Operator", value);
            }
        }

        /// <since>PD4 SP2</since>
        public object Value {
            get {
                return this.GetAttributeValue("Value");
            }

            set {
                this.SetAttributeValue("Value", value);
            }
        }

        /// <since>PD4 SP2</since>
        public object Value2 {
            get {
                return this.GetAttributeValue("Value2");
            }

            set {
                this.SetAttributeValue("Value2", value);
            }
        }

        /// <since>PD4 SP2</since>
        public override string TypeText {
            get {
                return DorraTecWS.GetString("DisplayType.DocuLinkValueFilter");
            }

        }

        /// <since>PD4 SP2</since>
        private string GetOperatorString (string dcOperatorId) {
            // Eight ids are mapped; anything else, including null, yields "=", so an unset
            // operator reads as equality.
            switch (dcOperatorId) {
                case "EQ":
                    return "=";
                case "NE":
                    return "<>";
                case "GT":
                    return ">";
                case "GE":
                    return ">=";
                case "LT":
                    return "<";
                case "LE":
                    return "<=";
                case "BETWEEN":
                    return "between";
                case "LIKE":
                    return "like";
                default:
                    return "=";
            }
        }

        /// <since>PD4 SP2</since>
        private string GetOperatorDCId (string operatorString) {
            // Reverses GetOperatorString for the same eight operators.
            switch (operatorString) {
                case "=":
                    return "EQ";
                case "<>":
                    return "NE";
                case ">":
                    return "GT";
                case ">=":
                    return "GE";
                case "<":
                    return "LT";
                case "<=":
                    return "LE";
                case "between":
                    return "BETWEEN";
                case "like":
                    return "LIKE";
                default:
                    return "=";
            }
        }

        /// <since>PD4 SP2</since>
        public override string ToString() {
            string retVal = "<error>";
            // Both the property type and a first value are needed; otherwise the text is
            // "<error>". Example: property Amount, operator "<" and value 5 give "[Amount] < 5",
            // with Value2 appended after a space when it is set.
            if (this.DocuLinkFolderPropertyType != null && this.Value != null) {
                retVal = "[" + this.DocuLinkFolderPropertyType.Identifier + "] " + this.Operator + " " + this.Value + (this.Value2 == null ? "" : " " + this.Value2);
            }
            return retVal;
        }
    }
}

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Xml;
using AlraVia.Cafe.Model;
using AlraVia.Customization.Lib.Util;
using AlraVia.Customization.Model.DataDict;
using AlraVia.Customization.Model.Project.Xml.Main;

namespace AlraVia.Customization.Model.Project.Xml.QualifierTypes
{
    public class TypeInternal : XmlNodeProjectPart, XMLSerializable
    {
        /// <summary>
        /// Holds every property except the IdValues pseudo-key. A null value is represented by the
        /// key being absent.
        /// </summary>
        private Hashtable _propertySet;

        private IEntityType entityType;

        /// <summary>
        /// Creates no model, so XML access returns null and every state flag reads false.
        /// </summary>
        protected TypeInternal()
        {
            this._propertySet = new Hashtable();
        }

        protected internal TypeInternal(IIdoModel idoModel, ProjectObjectInfo projectObjectInfo, IBaseProjectObject projectXml, object[] idValues) : this(idoModel, projectObjectInfo, projectXml)
        {
            this.IdValues = idValues;
            this.IsNewlyCreated = true;
            this.SetXmlNode(this.toDOM(this.ProjectXml.XmlDocument));
            this.IsModified = false;
        }


        protected internal TypeInternal(IIdoModel idoModel, ProjectObjectInfo projectObjectInfo, IBaseProjectObject projectXml, XmlNode xmlNode) : this(idoModel, projectObjectInfo, projectXml)
        {
            this.SetXmlNode(xmlNode);
            this.IsModified = false;
        }


        protected TypeInternal(IIdoModel idoModel, ProjectObjectInfo projectObjectInfo, IBaseProjectObject projectXml) : base(idoModel, projectObjectInfo, projectXml)
        {
            this._propertySet = new Hashtable();
        }


        /// <summary>
        /// Both identifier keys read the same stored entry, "nordaza.dms:Id". A localized name that
        /// is missing is created empty and stored without marking the item modified, so a read
        /// never returns null for those three keys.
        /// </summary>
        public override object getProperty(string key)
        {
            // IdValues lives outside the hashtable.
            if (ImplConstants.PrjPtIdValues.Equals(key))
            {
                return this.IdValues;
            }
            if ("nordaza.dms:Identifier".Equals(key))
            {
                key = "nordaza.dms:Id";
            }
            else if (ImplConstants.XmlAttIdentifier.Equals(key))
            {
                key = "nordaza.dms:Id";
            }
            else if (key.Equals("Description") || key.Equals("ShortDisplayName") || key.Equals("LongDisplayName"))
            {
                // A stored value that is not a LocalizedString reads as null here and is replaced.
                // The private setter runs with modify false, so no event fires and IsModified is
                // untouched, but DoSetProperty may still write the element into the XML node.
                LocalizedString localizedString = this._propertySet[key] as LocalizedString;
                if (localizedString == null)
                {
                    localizedString = new LocalizedString();
                    this.setProperty(key, localizedString, false);
                }
                return localizedString;
            }
            return this._propertySet[key];
        }


        /// <summary>
        /// Both identifier aliases are stored under "nordaza.dms:Id", so a change made through
        /// either alias is visible through the other.
        /// </summary>
        public override void setProperty(string key, object val)
        {
            // Writes IdValues directly, with no event and no modified flag.
            if (ImplConstants.PrjPtIdValues.Equals(key))
            {
                this.IdValues = (object[])val;
                return;
            }
            if ("nordaza.dms:Identifier".Equals(key))
            {
                key = "nordaza.dms:Id";
            }
            else if (ImplConstants.XmlAttIdentifier.Equals(key))
            {
                key = "nordaza.dms:Id";
            }
            this.setProperty(key, val, true);
        }


        /// <summary>
        /// Does nothing when EqualsSave judges the values equal. Otherwise it stores the value,
        /// then fires an event with the old value, plus a PrjPtIdValues event for an id change.
        /// Example: changing the id from "A" to "B" fires a "nordaza.dms:Id" event with old value
        /// "A", then a PrjPtIdValues event carrying { "A" }.
        /// </summary>
        private void setProperty(string key, object val, bool modify)
        {
            object obj = this._propertySet[key];
            if (!PropertyHandler.EqualsSave(val, obj))
            {
                this.DoSetProperty(key, val, modify);
                try
                {
                    if (modify)
                    {
                        this.FirePropertyChangedEvent(this, key, obj);
                        if (key.Equals("nordaza.dms:Id"))
                        {
                            this.FirePropertyChangedEvent(this, ImplConstants.PrjPtIdValues, new object[]
                            {
                                obj
                            });
                        }
                    }
                }
                catch (ArgumentException e)
                {
                    // Rolls back after a listener rejects the value. If the old value was null,
                    // DoSetProperty removes the new entry, so the key is absent again. Events
                    // already fired are not undone.
                    this.DoSetProperty(key, obj, modify);
                    throw e;
                }
            }
        }


        /// <summary>
        /// Non-null values are stored, and for the id and the localized names they are also written
        /// to the node. Other keys live only in the hashtable.
        /// </summary>
        private void DoSetProperty(string key, object val, bool modify)
        {
            if (val != null)
            {
                this._propertySet[key] = val;
                if (modify)
                {
                    this.IsModified = true;
                }
                if (this.GetXmlNode() != null && "nordaza.dms:Id".Equals(key))
                {
                    // The id is mirrored as the identifier attribute of the node.
                    XmlUtil.SetAttributeValue(this.GetXmlNode(), ImplConstants.XmlAttIdentifier, val);
                    return;
                }
                if (this.GetXmlNode() != null && (key.Equals("Description") || key.Equals("ShortDisplayName") || key.Equals("LongDisplayName")))
                {
                    XMLFactory.addPropertyToElement(key, val, false, this.GetXmlNode() as XmlElement);
                    return;
                }
            }
            else if (this._propertySet.ContainsKey(key))
            {
                this._propertySet.Remove(key);
                if (modify)
                {
                    this.IsModified = true;
                }
                if ((key.Equals("Description") || key.Equals("ShortDisplayName") || key.Equals("LongDisplayName")) && this.GetXmlNode() != null)
                {
                    // Removing a localized name also removes its child element from the node.
                    XmlNode nodeNamed = XMLFactory.getNodeNamed(this.GetXmlNode(), key);
                    this.GetXmlNode().RemoveChild(nodeNamed);
                }
            }
        }


        public virtual string getEntityId()
        {
            return (string)this.getProperty("nordaza.dms:Id");
        }


        public virtual string getId()
        {
            return this.getEntityId();
        }


        public virtual void setEntityId(string str)
        {
            this.setProperty("nordaza.dms:Id", str);
        }


        /// <summary>
        /// The unboxing cast needs a boxed long. A missing entry throws NullReferenceException, and
        /// another type throws InvalidCastException.
        /// </summary>
        public virtual long getOwnerId()
        {
            return (long)this.getProperty("nordaza.dms:OwnerId");
        }


        /// <summary>
        /// With no model, this reads false and ignores writes. That is why the constructors'
        /// IsModified = false resets matter only when a model is present.
        /// </summary>
        public override bool IsNewlyCreated
        {
            get
            {
                return this.IdoModel != null && base.IsNewlyCreated;
            }
            set
            {
                if (this.IdoModel != null)
                {
                    base.IsNewlyCreated = value;
                }
            }
        }


        public override bool IsModified
        {
            get
            {
                return this.IdoModel != null && base.IsModified;
            }
            set
            {
                if (this.IdoModel != null)
                {
                    base.IsModified = value;
                }
            }
        }


        public override bool isMarkedForDisposal()
        {
            return this.IdoModel != null && base.isMarkedForDisposal();
        }


        public override bool isDisposed()
        {
            return this.IdoModel != null && base.isDisposed();
        }


        /// <summary>
        /// Stores et, then sets three properties through the modifying setter, which fires events
        /// and marks the object modified. A null et clears only the field.
        /// </summary>
        protected internal virtual void setEntityType(IEntityType et)
        {
            this.entityType = et;
            if (et != null)
            {
                this.setProperty("EntityType", et);
                this.setProperty("EntityTypeIdentifier", et.Identifier);
                string value = "";
                bool isFirst = true;
                // Builds the dotted path from the root super type down. Example: C with super B,
                // whose super is A: "C", then "B.C", then "A.B.C".
                while (et != null)
                {
                    value = et.Identifier + (isFirst ? "" : ("." + value));
                    et = et.SuperEntityType;
                    isFirst = false;
                }
                this.setProperty("EntityTypeString", value);
            }
        }


        public virtual IEntityType getEntityType()
        {
            return this.entityType;
        }


        /// <summary>
        /// Reads through the alias, so this is the value stored under "nordaza.dms:Id".
        /// </summary>
        public virtual string getIdentifier()
        {
            return (string)this.getProperty("nordaza.dms:Identifier");
        }


        public virtual void setIdentifier(string str)
        {
            this.setProperty("nordaza.dms:Identifier", str);
        }


        /// <summary>
        /// The getter never returns null, because getProperty creates an empty LocalizedString on
        /// first read.
        /// </summary>
        public virtual LocalizedString ShortDisplayNameEx
        {
            get
            {
                return (LocalizedString)this.getProperty("ShortDisplayName");
            }
            set
            {
                this.setProperty("ShortDisplayName", value);
            }
        }


        public virtual LocalizedString LongDisplayNameEx
        {
            get
            {
                return (LocalizedString)this.getProperty("LongDisplayName");
            }
            set
            {
                this.setProperty("LongDisplayName", value);
            }
        }


        public virtual LocalizedString DescriptionEx
        {
            get
            {
                return (LocalizedString)this.getProperty("Description");
            }
            set
            {
                this.setProperty("Description", value);
            }
        }


        /// <summary>
        /// Read-only views of the same entries as the Ex properties, with the same create-on-read
        /// behavior.
        /// </summary>
        public virtual LocalizedString ShortDisplayName
        {
            get
            {
                return (LocalizedString)this.getProperty("ShortDisplayName");
            }
        }


        public virtual LocalizedString LongDisplayName
        {
            get
            {
                return (LocalizedString)this.getProperty("LongDisplayName");
            }
        }


        public virtual LocalizedString Description
        {
            get
            {
                return (LocalizedString)this.getProperty("Description");
            }
        }


        /// <summary>
        /// The rights members keep no state: getRights returns null, getRight returns None, and
        /// isValid and userHasRight return true.
        /// </summary>
        public virtual void addRight(long principalId, AccessRights accessRights)
        {
        }


        public virtual void clearRights()
        {
        }


        public virtual void disposeRight(long principalId)
        {
        }


        public virtual IDictionary getRights()
        {
            return null;
        }


        public virtual AccessRights getRight(long principalId)
        {
            return AccessRights.None;
        }


        public virtual void setRight(long principalId, AccessRights accessRights)
        {
        }


        public virtual bool isValid()
        {
            return true;
        }


        public virtual bool userHasRight(AccessRights accessRights)
        {
            return true;
        }

        /// <summary>
        /// Example output:
        /// "…EntityContainerTypeInternal:Foo{nordaza.dms:Id=Foo;Type=EntityContainerType}
        /// EntityType=Bar". The pairs follow Hashtable enumeration order, which is not insertion
        /// order.
        /// </summary>
        public override string ToString()
        {
            StringBuilder stringBuilder = new StringBuilder(base.GetType().FullName + ":");
            stringBuilder.Append(this.getIdentifier());
            stringBuilder.Append("{");
            IEnumerator enumerator = this._propertySet.Keys.GetEnumerator();
            bool isFirst = true;
            while (enumerator.MoveNext())
            {
                string text = (string)enumerator.Current;
                stringBuilder.Append((isFirst ? "" : ";") + text);
                stringBuilder.Append("=" + this._propertySet[text]);
                isFirst = false;
            }
            stringBuilder.Append("}");
            stringBuilder.Append(" EntityType=" + ((this.entityType == null) ? null : this.entityType.Identifier));
            return new string(stringBuilder.ToString().ToCharArray());
        }
        /// <summary>
        /// Any TypeInternal, including a subclass, with an ordinally equal identifier is equal. The
        /// argument's identifier must be non-null, or the call throws.
        /// </summary>
        public override bool Equals(object toWhat)
        {
            bool result = false;
            if (toWhat is TypeInternal)
            {
                TypeInternal type = (TypeInternal)toWhat;
                result = type.getIdentifier().Equals(this.getIdentifier());
            }
            return result;
        }
        /// <summary>
        /// Matches Equals by hashing the identifier only, which must be non-null here.
        /// </summary>
        public override int GetHashCode()
        {
            return this.getIdentifier().GetHashCode();
        }


        /// <summary>
        /// Returning null here turns off all XML mirroring in DoSetProperty for objects without a
        /// model.
        /// </summary>
        public override XmlNode GetXmlNode()
        {
            if (this.IdoModel != null)
            {
                return base.GetXmlNode();
            }
            return null;
        }


        public override void SetXmlNode(XmlNode xmlNode)
        {
            base.SetXmlNode(xmlNode);
            // Parsing right after storing means the node's values are written back through the
            // modifying setter, so callers reset IsModified afterwards.
            this.parseDOM(xmlNode);
        }


        /// <summary>
        /// The element is named after the entity type's identifier, or "UNKNOWN" when there is
        /// none. Reading the three localized names here creates empty entries for any that are
        /// missing.
        /// </summary>
        public virtual XmlElement toDOM(XmlDocument document)
        {
            XmlElement xmlElement = document.CreateElement((this.getEntityType() == null) ? "UNKNOWN" : this.getEntityType().Identifier);
            XMLFactory.addPropertyToElement("Identifier", this.getIdentifier(), true, xmlElement);
            XMLFactory.addPropertyToElement("Creator", this.getProperty("nordaza.dms:Creator"), true, xmlElement);
            XMLFactory.addPropertyToElement("CreationTime", this.getProperty("nordaza.dms:CreatedAt"), true, xmlElement);
            XMLFactory.addPropertyToElement("Modifier", this.getProperty("nordaza.dms:Modifier"), true, xmlElement);
            XMLFactory.addPropertyToElement("ModificationTime", this.getProperty("nordaza.dms:LastModifiedAt"), true, xmlElement);
            XMLFactory.addPropertyToElement("DisplayName", this.getProperty("nordaza.dms:DisplayName"), false, xmlElement);
            XMLFactory.addPropertyToElement("ShortDisplayName", this.getProperty("ShortDisplayName"), false, xmlElement);
            XMLFactory.addPropertyToElement("LongDisplayName", this.getProperty("LongDisplayName"), false, xmlElement);
            XMLFactory.addPropertyToElement("Description", this.getProperty("Description"), false, xmlElement);
            return xmlElement;
        }


        public virtual void parseDOM(XmlNode node)
        {
            object obj = null;
            // If node has a child element named after the entity type, that child is read instead
            // of node itself.
            XmlElement childElement = XmlUtil.GetChildElement(node, (this.getEntityType() == null) ? "UNKNOWN" : this.getEntityType().Identifier);
            if (childElement != null)
            {
                node = childElement;
            }
            if (this.IdoModel != null)
            {
                // The identifier is picked up only when a model is present. Properties absent from
                // the node keep their current values.
                obj = XMLFactory.extractPropertyFromNode(ImplConstants.XmlAttIdentifier, node, "java.lang.String");
                if (obj != null)
                {
                    this.setIdentifier((string)obj);
                }
            }
            obj = XMLFactory.extractPropertyFromNode("ShortDisplayName", node, "AlraVia.Cafe.Model.LocalizedString");
            if (obj != null)
            {
                this.setProperty("ShortDisplayName", obj);
            }
            obj = XMLFactory.extractPropertyFromNode("LongDisplayName", node, "AlraVia.Cafe.Model.LocalizedString");
            if (obj != null)
            {
                this.setProperty("LongDisplayName", obj);
            }
            obj = XMLFactory.extractPropertyFromNode("Description", node, "AlraVia.Cafe.Model.LocalizedString");
            if (obj != null)
            {
                this.setProperty("Description", obj);
            }
        }
        private static Hashtable _propertyTemplates = new Hashtable();
    }
}

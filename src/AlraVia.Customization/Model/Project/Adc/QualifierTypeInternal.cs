using System;
using System.Collections;
using System.Text;
using System.Xml;
using AlraVia.adc.ido.util;
using AlraVia.Cafe.Model;
using AlraVia.Customization.Lib;
using AlraVia.Customization.Lib.Impl;
using AlraVia.Customization.Lib.Util;
using AlraVia.Customization.Model.DataDict;
using AlraVia.Customization.Model.DataDict.Adc;
using AlraVia.Customization.Model.Project;

using System.Collections.Generic;

namespace AlraVia.Customization.Model.Project.Adc
{
    /*
     * QualifierType in project DataDict.
     */
    public class QualifierTypeInternal : TypeInternal, IQualifierTypeInternal
    {
        /// <summary>
        /// Root of the where-qualifier tree; it may be null until set or parsed, and the renamers
        /// change its nodes in place rather than replacing it.
        /// </summary>
        private IQualifierItemInternal _qualifierItem = null;
        /// <summary>
        /// Optional full-text qualifier, kept apart from the where tree and written as its own
        /// child of the query element.
        /// </summary>
        private QualifierItemFullTextInternal _ftQualifierItem = null;
        private bool hasError = false;

        protected internal QualifierTypeInternal(ProjectInternal project, ProjectObjectInfo projectObjectInfo,
                                        IBaseProjectObject projectXml, object[] idValues)
            : this(project, projectObjectInfo, projectXml)
        {
            IdValues = idValues;
            IsNewlyCreated = true;
            this.SetXmlNode(toDOM(ProjectXml.XmlDocument));
            IsModified = false;
        }

        /// <summary>
        /// Wraps an object already stored in XML by adopting the property set's existing node, with
        /// no parsing in this constructor; IsModified is then cleared.
        /// </summary>
        protected internal QualifierTypeInternal(ProjectInternal project, ProjectObjectInfo projectObjectInfo, IBaseProjectObject projectXml, XmlPropertySet xmlPropertySet)
            :this(project,projectObjectInfo,projectXml)
        {
            this.SetXmlNode(xmlPropertySet.XmlNode);
            IsModified = false;
        }

        /// <summary>
        /// Stays empty until parseDOM finds an external record type reference or
        /// setExternalRecordTypeIdentifier writes one.
        /// </summary>
        private String _externalRecordTypeIdentifier =
            "";

        /// <summary>
        /// Shared construction step used by both other constructors: applies the static entity type
        /// and sets the Type property.
        /// </summary>
        protected QualifierTypeInternal(ProjectInternal project, ProjectObjectInfo projectObjectInfo, IBaseProjectObject projectXml)
            : base(project, projectObjectInfo, projectXml)
        {
            this.setEntityType(myEntityType);
            this.setProperty("Type", "QualifierType");
        }

        public override string Identifier
        {
            get
            {
                return getIdentifier();
            }
            set
            {
                setIdentifier(value);
            }
        }

        public virtual IEntityType EntityType
        {
            get
            {
                return getEntityType();
            }
        }

        /// <summary>
        /// Returns the shared static myEntityType, so every instance reports the same entity type.
        /// </summary>
        public override IEntityType getEntityType()
        {
            return myEntityType;
        }

        /// <summary>
        /// Reacts to Id renames of other project objects; changes raised by this object itself
        /// return early. Only a changed nordaza.dms:Id with a non-null old value triggers work: a
        /// property type rename runs PropertyAndParamsRenamer and an entity type rename runs
        /// EntityTypeRenamer.
        /// </summary>
        protected override void ProjectChangedHandler(IPropertySetInternal propertySet, string propName, object oldValue)
        {
            base.ProjectChangedHandler(propertySet, propName, oldValue);
            if (propertySet == this)
                return;

            if (propertySet is IPropertyType && oldValue != null) 
            {
                if ("nordaza.dms:Id".Equals(propName)) 
                {
                    string @string = (string) propertySet.getProperty(propName);
                    if (!oldValue.Equals(@string)) 
                    {
                        Modifier modifier =
                            new PropertyAndParamsRenamer((string) oldValue, @string);
                        TraverseAndModify(_qualifierItem, modifier);
                        // The items were changed in place, so passing the same root back to
                        // setQualifier re-serializes them into the where element and fires one
                        // change event; nothing is written when no name matched.
                        if (modifier.Modified) 
                            setQualifier(_qualifierItem);
                        
                    }
                }
            } 
            else if (propertySet is IEntityType && oldValue != null) 
            {
                if ("nordaza.dms:Id".Equals(propName)) 
                {
                    string str = (string) propertySet.getProperty(propName);
                    if (!oldValue.Equals(str)) 
                    {
                        Modifier modifier =
                            new EntityTypeRenamer((string) oldValue, str);
                        TraverseAndModify(_qualifierItem, modifier);
                        if (modifier.Modified) 
                            setQualifier(_qualifierItem);
                    }
                }
            }

        }

        /// <summary>
        /// Depth-first walk over the qualifier tree. The modifier sees each node first; if it
        /// reports the node handled, the walk does not descend. Otherwise And and Or nodes recurse
        /// into each list entry and Not recurses into its single child, while any other kind ends
        /// the walk at that node.
        /// </summary>
        private void TraverseAndModify(Object qi, Modifier modifier) 
        {
            if (modifier.Modify(qi)) 
                return;
            if (qi is QualifierItemAndInternal) 
            {
                QualifierItemAndInternal itemAndInternal = qi as QualifierItemAndInternal;
                foreach (Object o in itemAndInternal.getQualifierList()) 
                {
                    TraverseAndModify(o, modifier);
                }
            } 
            else if (qi is QualifierItemOrInternal) 
            {
                QualifierItemOrInternal internal2 = qi as QualifierItemOrInternal;
                foreach (Object o in internal2.getQualifierList()) 
                {
                    TraverseAndModify(o, modifier);
                }
            } 
            else if (qi is QualifierItemNotInternal) 
            {
                QualifierItemNotInternal internal3 = qi as QualifierItemNotInternal;
                TraverseAndModify(internal3.getQualifier(), modifier);
            }

        }

        public virtual IQualifierItemInternal getQualifier()
        {
            return (IQualifierItemInternal)_qualifierItem;
        }

        /// <summary>
        /// Replaces the where-qualifier and rewrites its XML: finds or creates query and its where
        /// child, clears the where element, then appends the new item's serialization if it is
        /// XMLSerializable. With no XML node only the field and the Subtype property change. In
        /// every case the object is marked modified and a change event carries the new item.
        /// </summary>
        public virtual void setQualifier(IQualifierItemInternal val)
        {
            _qualifierItem = val;
            setProperty("Subtype", "Qualifier");
            XmlNode node = GetXmlNode();
            if (node != null)
            {
                XmlDocument doc = node.OwnerDocument;
                XmlNode elements = XmlUtil.GetCreateChildElement(node, ImplConstants.XmlTagQuery);
                XmlNode child = XmlUtil.GetCreateChildElement(elements, ImplConstants.XmlTagWhere);
                //remove existing Qualifier:
                child.RemoveAll();

                if (_qualifierItem is XMLSerializable) 
                {
                    XmlNode e2 = ((XMLSerializable)_qualifierItem).toDOM(doc);
                    child.AppendChild(e2);
                }
            }

            IsModified = true;
            FirePropertyChangedEvent(this, ImplConstants.PrjPtObjectChanged, _qualifierItem);
        }

        public virtual QualifierItemFullTextInternal getFulltextQualifier()
        {
            return (QualifierItemFullTextInternal)_ftQualifierItem;
        }

        /// <summary>
        /// Sets or clears the full-text qualifier. A non-null item replaces any existing fulltext
        /// child of query, creating query if needed; null removes the fulltext child when query
        /// exists. The where part is never touched here, and the object is marked modified with a
        /// change event either way.
        /// </summary>
        public virtual void setFulltextQualifier(QualifierItemFullTextInternal val)
        {
            _ftQualifierItem = val;

            XmlNode baseNode = GetXmlNode();
            if (_ftQualifierItem != null)
            {
                XmlNode queryElement = XmlUtil.GetCreateChildElement(baseNode, ImplConstants.XmlTagQuery);
                XmlUtil.RemoveChildElement(queryElement, ImplConstants.XmlTagFulltext);
                XmlDocument doc = baseNode.OwnerDocument;
                XmlNode e = ((XMLSerializable)_ftQualifierItem).toDOM(doc);
                queryElement.AppendChild(e);
            }
            else
            {
                XmlNode queryElement = XmlUtil.GetChildElement(baseNode, ImplConstants.XmlTagQuery);
                if (queryElement != null)
                {
                    XmlUtil.RemoveChildElement(queryElement, ImplConstants.XmlTagFulltext);
                }
            }

            IsModified = true;
            FirePropertyChangedEvent(this, ImplConstants.PrjPtObjectChanged, _ftQualifierItem);
        }

        public String getExternalRecordTypeIdentifier()
        {
            return _externalRecordTypeIdentifier;
        }

        /// <summary>
        ///      This will set the external record type identifier.
        /// </summary>
        /// @param externalRecordTypeIdentifier
        public void setExternalRecordTypeIdentifier(string externalRecordTypeIdentifier)
        {
            // Only a different value does anything. The attribute is written on a found-or-created
            // external record type reference child, and the field and IsModified change only when
            // an XML node exists; with no node the old value stays. No change event is fired,
            // unlike the qualifier setters.
            if (_externalRecordTypeIdentifier != externalRecordTypeIdentifier)
            {
                XmlNode baseNode = GetXmlNode();
                if (baseNode != null)
                {
                    XmlDocument doc = baseNode.OwnerDocument;
                    XmlNode externalRecordTypeRefNode =
                        XmlUtil.GetCreateChildElement(baseNode, ImplConstants.XmlExternalRecordTypeRef);
                    XmlUtil.SetAttributeValue(externalRecordTypeRefNode, ImplConstants.XmlAttIdentifier,
                                              externalRecordTypeIdentifier);


                    _externalRecordTypeIdentifier = externalRecordTypeIdentifier;
                    IsModified = true;
                }
            }
        }

        //method to set if a type definition has an error
        public bool HasError
        {
            // Plain flag; nothing in this class reads it apart from this getter.
            get { return hasError; }
            set { hasError = value; }
        }

        /// <summary>
        /// Delegates to the where-qualifier's own normalization; the full-text qualifier is not
        /// included.
        /// </summary>
        public virtual IQualifierItemInternal getNormalizedQualifier()
        {
            return _qualifierItem.getNormalizedQualifier();
        }

        /// <summary>
        /// Builds a new list each call with the where-qualifier's parameters first, then the
        /// full-text qualifier's, skipping whichever is null; duplicates are kept.
        /// </summary>
        public virtual IList getParameters()
        {
            ArrayList res = new ArrayList();
            if (_qualifierItem != null)
                res.AddRange(_qualifierItem.getParameters());
            if (_ftQualifierItem != null) 
                res.AddRange(_ftQualifierItem.getParameters());
            return res;
        }

        /// <summary>
        /// Same order and null handling as getParameters, applied to properties.
        /// </summary>
        public virtual IList getProperties()
        {
            ArrayList ret = new ArrayList();
            if (_qualifierItem != null) 
                ret.AddRange(_qualifierItem.getProperties());
            if (_ftQualifierItem != null)
                ret.AddRange(_ftQualifierItem.getProperties());
            return ret;
        }

        /// <summary>
        /// Only the where-qualifier contributes compare qualifiers.
        /// </summary>
        public virtual IList getCompareQualifiers()
        {
            IList qiList = _qualifierItem.getCompareQualifiers();
            return qiList;
        }

        /// <summary>
        /// Evaluates only the where-qualifier against the given mappings; the full-text qualifier
        /// plays no part in the result.
        /// </summary>
        public virtual bool eval(IDictionary mappings)
        {
            bool ret = _qualifierItem.eval(mappings);
            return ret;
        }

        /// <summary>
        /// Lists parameters and properties with semicolons between entries: with parameters p and q
        /// and no properties the text ends in " Variables={p;q} Properties={}".
        /// </summary>
        public override String ToString()
        {
            StringBuilder sb = new StringBuilder(base.ToString());
            sb.Append(" Variables={");
            IEnumerator iter = getParameters().GetEnumerator();
            bool first = true;
            while (iter.MoveNext())
            {
                sb.Append((first ? "" : ";") + iter.Current);
                first = false;
            }
            sb.Append("}");
            sb.Append(" Properties={");
            iter = getProperties().GetEnumerator();
            first = true;
            while (iter.MoveNext())
            {
                sb.Append((first ? "" : ";") + iter.Current);
                first = false;
            }
            sb.Append("}");
            char[] vals = sb.ToString().ToCharArray();
            return new String( vals);
        }

        /// <summary>
        /// Builds a fresh element rather than touching the stored node. Restores the static entity
        /// type if unset, lets the base write common content, then always appends a query element;
        /// a where child appears only when a where-qualifier exists, the fulltext element goes
        /// directly under query, and items that serialize to null are left out.
        /// </summary>
        public override XmlElement toDOM(XmlDocument document)
        {
            if (getEntityType() == null) {
                setEntityType(myEntityType);
            }

            XmlElement elem = base.toDOM(document);
            XmlElement query = document.CreateElement("query");
            elem.AppendChild(query);

            if (_qualifierItem != null) {
                XmlElement whereElem = document.CreateElement("where");
                query.AppendChild(whereElem);
                XmlElement e = ((XMLSerializable)_qualifierItem).toDOM(document);

                if (e != null) {
                    whereElem.AppendChild(e);
                }
            }

            if (_ftQualifierItem != null) {
                XmlElement ftElem = ((XMLSerializable)_ftQualifierItem).toDOM(document);
                if (ftElem != null) {
                    query.AppendChild(ftElem);
                }
            }
            return elem;
        }

        /// <summary>
        /// Reads the identifier attribute, then scans direct children: Hints is skipped, query
        /// yields the where and fulltext qualifiers, and an external record type reference yields
        /// its identifier. Existing qualifiers are replaced only by non-null parsed ones, so XML
        /// without a query keeps what was already set. Entity type, identifier and the type and
        /// subtype properties are applied at the end.
        /// </summary>
        public override void parseDOM(XmlNode node)
        {

            base.parseDOM(node);

            XmlUtil.DumpXmlNode("Qualifier", node);
            XmlNamedNodeMap map = node.Attributes;
            XmlNode node2 = map.GetNamedItem(ImplConstants.XmlAttIdentifier);
            string identifier = node2.Value;

            IQualifierItemInternal qi = null;
            QualifierItemFullTextInternal ftq = null;
            XmlNodeList nodeList = node.ChildNodes;
            for (int i = 0; i < nodeList.Count; i++)
            {
                if (("Hints".Equals(nodeList.Item(i).Name)))
                    continue;
                if (("query".Equals(nodeList.Item(i).Name)))
                {

                    qi =
                        parseWhereDOM(
                            XMLFactory.getNodeNamed(nodeList.Item(i), ImplConstants.XmlTagWhere));

                    ftq =
                        parseFulltextDOM(
                            XMLFactory.getNodeNamed(nodeList.Item(i), ImplConstants.XmlTagFulltext));

                }
                else if (ImplConstants.XmlExternalRecordTypeRef.Equals(nodeList.Item(i).Name))
                {
                    XmlNode externalRecordTypeRefNode = nodeList.Item(i);
                    _externalRecordTypeIdentifier =
                        XmlUtil.GetAttributeValue(externalRecordTypeRefNode, ImplConstants.XmlAttIdentifier);
                }
            }

            if (qi != null)
                _qualifierItem = qi;
            if (ftq != null)
                _ftQualifierItem = ftq;

            setEntityType(myEntityType);
            setIdentifier(identifier);
            setProperty("nordaza.ido:Type", "QualifierType");
            setProperty("nordaza.ido:Subtype", "Qualifier");
        }

        /// <summary>
        /// Only element children are considered, so whitespace and comments are ignored. Each is
        /// built by XMLFactory; if several yield qualifier items the last one wins. Null input or
        /// no matching child returns null.
        /// </summary>
        protected static internal IQualifierItemInternal parseWhereDOM(XmlNode whereNode)
        {
            IQualifierItemInternal retval = null;
            if (whereNode == null)
            {
                return retval;
            }
            for (int i = 0; i < whereNode.ChildNodes.Count; i++)
            {
                if (whereNode.ChildNodes.Item(i).NodeType == XmlNodeType.Element)
                {
                    XmlNode curNode = whereNode.ChildNodes.Item(i);
                    Object o = XMLFactory.createFromNode(curNode);
                    if (o is IQualifierItemInternal)
                    {
                        retval = (IQualifierItemInternal)o;
                    }
                }
            }
            return retval;
        }

        /// <summary>
        /// Unlike the where element, the fulltext element is itself the qualifier item; anything
        /// else XMLFactory builds from it yields null.
        /// </summary>
        protected static internal QualifierItemFullTextInternal parseFulltextDOM(XmlNode ftNode)
        {
            QualifierItemFullTextInternal retval = null;
            if (ftNode == null)
            {
                return retval;
            }
            object o = XMLFactory.createFromNode(ftNode);
            if (o is QualifierItemFullTextInternal)
                retval = (QualifierItemFullTextInternal)o;

            return retval;
        }

        public static IEntityType myEntityType = null;

        /// <summary>
        /// Registers the XML tags of each qualifier item kind so that XMLFactory.createFromNode can
        /// build them in parseWhereDOM and parseFulltextDOM.
        /// </summary>
        private static void InitXmlTags()
        {
            QualifierItemAndInternal.InitXmlTags();
            QualifierItemOrInternal.InitXmlTags();
            QualifierItemNotInternal.InitXmlTags();
            QualifierItemBooleanInternal.InitXmlTags();
            QualifierItemCompareInternal.InitXmlTags();
            QualifierItemIsAInternal.InitXmlTags();
            QualifierItemFullTextInternal.InitXmlTags();
        }

        /// <summary>
        /// Initializing this static field runs the Dictionary getter when the class is initialized,
        /// registering the qualifier item tags and then this class under the QualifierType tag.
        /// </summary>
        static private IDictionary<string, Type> _xmlTags = Dictionary;

        static private IDictionary<string, Type> Dictionary
        {
            get
            {
                InitXmlTags();
                return XMLFactory.addXMLTag("QualifierType", typeof(QualifierTypeInternal));
            }
        }

        /// <summary>
        /// Rename strategy used by TraverseAndModify: Modify returns true when it has fully handled
        /// an item, which stops further descent, and Modified tells whether any rename happened.
        /// </summary>
        private interface Modifier
        {
            bool Modify(Object item);
            bool Modified { get; }
        }

        /// <summary>
        /// Renames a property-type Id inside property paths, property identifiers, parameters and
        /// both sides of compare items; an enumerable is walked entry by entry and counted as
        /// handled.
        /// </summary>
        private class PropertyAndParamsRenamer : Modifier
        {
            private string oldName;
            private string newName;
            private bool modified;

            public PropertyAndParamsRenamer(string oldName, string newName)
            {
                this.oldName = oldName;
                this.newName = newName;
                modified = false;
            }

            public bool Modified
            {
                get { return modified; }
            }

            public bool Modify(Object qi) 
            {
                // Strings are enumerable but must be treated as leaves, hence the exclusion.
                if (qi is IEnumerable && !(qi is String)) 
                {
                    foreach (Object o in ((IEnumerable)qi)) 
                    {
                        Modify(o);
                    }
                    return true;
                }

                if (qi is QualifierPropertyInternal) 
                {
                    QualifierPropertyInternal qp = qi as QualifierPropertyInternal;
                    IList propPath = qp.getPropertyPath();
                    // A non-empty path has every occurrence replaced: renaming a to c in [a, b, a]
                    // gives [c, b, c]. The check that the names differ keeps the loop from running
                    // forever, since with equal names IndexOf would keep finding the same entry.
                    // Only a null or empty path falls back to the identifier.
                    if (propPath != null && propPath.Count > 0) 
                    {
                        int pathPos = propPath.IndexOf(oldName);
                        if (pathPos >= 0 && !oldName.Equals(newName)) 
                        {
                            while (pathPos >= 0) 
                            {
                                propPath.RemoveAt(pathPos);
                                propPath.Insert(pathPos, newName);
                                pathPos = propPath.IndexOf(oldName);
                            }
                            qp.setPropertyPath(propPath);
                            modified = true;
                        }
                    } 
                    else if (oldName.Equals(qp.getIdentifier())) 
                    {
                        qp.setIdentifier(newName);
                        modified = true;
                    }
                    return true;
                }
                else if (qi is QualifierParameterInternal) 
                {
                    // A parameter can match by identifier, by property type or both; its nested
                    // property is then renamed as well.
                    QualifierParameterInternal qp = qi as QualifierParameterInternal;
                    if (oldName.Equals(qp.getIdentifier())) 
                    {
                        qp.setIdentifier(newName);
                        modified = true;
                    }
                    if (oldName.Equals(qp.getPropertyType())) 
                    {
                        qp.setPropertyType(newName);
                        modified = true;
                    }
                    Modify(qp.getProperty());
                    return true;
                }
                else if (qi is QualifierItemCompareInternal) 
                {
                    // Compare items are handled here in full, so TraverseAndModify never descends
                    // past them.
                    QualifierItemCompareInternal qp = (QualifierItemCompareInternal)qi;
                    Modify(qp.getLeftSide());
                    Modify(qp.getRightSide());
                    return true;
                }
                // Returning false lets TraverseAndModify continue into And, Or and Not children.
                return false;
            }
        };

        /// <summary>
        /// Renames the entity type referenced by IsA items only; every other item returns false so
        /// the walk continues into logical nodes.
        /// </summary>
        private class EntityTypeRenamer : Modifier
        {
            private string oldName;
            private string newName;
            private bool modified;

            public EntityTypeRenamer(string oldName, string newName)
            {
                this.oldName = oldName;
                this.newName = newName;
                modified = false;
            }

            public bool Modified
            {
                get { return modified; }
            }


            public bool Modify(Object qi)
            {
                if (qi is QualifierItemIsAInternal) 
                {
                    QualifierItemIsAInternal internal2 = qi as QualifierItemIsAInternal;
                    if (oldName.Equals(internal2.getEntityType())) 
                    {
                        internal2.setEntityType(newName);
                        modified = true;
                    }
                    return true;
                }
                return false;
            }
            
        };
    }
}

using System;
using System.Diagnostics;
using System.Xml;
using AlraVia.Cafe.Exceptions;

namespace AlraVia.Cafe.Model.Xml
{
    /// <summary>
    /// Base model item class for xml based model data.
    /// If mapping an xml element, use a descendent of this class directly.
    /// If mapping xml attributes, use ModelItemValue or ModelItemCollectionValue.
    /// </summary>
    public class XmlModelItem : AbstractModelItem
    {
        /// <summary>
        /// Holds the source object saved by dispose(); non-null means the item is marked for
        /// disposal and revertDispose() can reinstate the same xml node.
        /// </summary>
        private object disposedXmlObject = null;

        /// <summary>
        /// Constructor.
        /// </summary>
        public XmlModelItem(string nodePath) : base()
        {
            // No xml node yet; the node is created later by the parent's ConnectSubItem using
            // NodeName.
            this.NodePath = nodePath;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public XmlModelItem(string nodePath, XmlNode xmlNode) : base(nodePath)
        {
            this.SourceObject = xmlNode;
            this.NodePath = nodePath;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public XmlModelItem(XmlNode node) : base()
        {
            this.SourceObject = node;
            // With a null node the path becomes empty, so NodeName and ParentNodePath both yield
            // "".
            this.NodePath = (node != null) ? node.Name : "";
        }

        /// <summary>
        /// The xml node of the xml element corresponding to this model item.
        /// </summary>
        public XmlNode XmlNode
        {
            get { return SourceObject as XmlNode; }
            set
            {
                // The source is set first so the attribute writes and sub item connects below go
                // into the new node.
                SourceObject = value;
                WriteAttributeValuesToSource();
                // Runs after the attribute write so child collection items are attached to an
                // already filled node.
                ConnectXmlSubItems();
            }
        }

        /// <summary>
        /// The element name path.
        /// </summary>
        public string NodePath
        {
            get { return GetAttributeValue("nodePath") as string; }
            set { SetAttributeValue("nodePath", value); }
        }

        /// <summary>
        /// The element name (i.e. last section of NodePath).
        /// </summary>
        public string NodeName
        {
            get{
                string name = this.NodePath;
                // Only the last path section is kept, e.g. "orders/order" gives "order"; a path
                // without '/' is returned whole.
                int iPos = name.LastIndexOf('/');
                if (-1 != iPos) {
                    name = name.Substring(iPos+1);
                } // end if
                return name;
            }
        }

        /// <summary>
        /// The Xml name path of the parent node.
        /// </summary>
        public string ParentNodePath
        {
            get
            {
                string parentPath = "";
                string nodePath = NodePath;
                // E.g. "orders/order" gives "orders"; a single section path has no parent path and
                // gives "".
                int iPos = nodePath.LastIndexOf('/');
                if (-1 != iPos)
                {
                    parentPath = nodePath.Substring(0, iPos);
                }
                return parentPath;
            }
        }

        /// <summary>
        /// Return this items Xml document.
        /// </summary>
        protected XmlDocument XmlDocument
        {
            get
            {
                XmlNode xmlNode = XmlNode;
                while (!(xmlNode is XmlDocument) && xmlNode != null) xmlNode = xmlNode.ParentNode;
                return (xmlNode as XmlDocument);
            }
        }


        /// <summary>
        /// When this model item is connected to its parent model item
        /// this method adds the xml node corresponding to this model item
        /// to the parent xml node.
        /// </summary>
        protected virtual void AddToParentXmlNode(XmlModelItem parentXmlModelItem)
        {
            bool alreadyContained = false;
            string parentElementName = ParentNodePath;

            XmlNode parentXmlNode = parentXmlModelItem.XmlNode;
            // With a parent path, the item lives under an intermediate element of that name, which
            // is created on first use.
            if (parentElementName != "") {
                XmlNode parentsParentXmlNode = XmlAttributeDescriptor.GetFirstXmlChildNodeByName(parentXmlNode, parentElementName);
                if (parentsParentXmlNode == null) {
                    // The element is created from the parent item's document because the parent
                    // node is the one it is appended to.
                    parentsParentXmlNode = parentXmlModelItem.XmlDocument.CreateElement(parentElementName);
                    parentXmlNode.AppendChild(parentsParentXmlNode);
                    parentXmlNode = parentsParentXmlNode;
                } else {
                    parentXmlNode = parentsParentXmlNode;
                }
            }

            // Ensure parentXmlNode does not already contain the xml node associated with this model item:
            foreach (XmlNode checkXmlNode in parentXmlNode.ChildNodes) {
                if (checkXmlNode == this.XmlNode) {
                    alreadyContained = true;
                    break;
                }
            } // end foreach

            // AppendChild moves a node that already has another parent, so this also relocates it.
            if (!alreadyContained) parentXmlNode.AppendChild(XmlNode);
            else System.Diagnostics.Trace.WriteLine("Tried to set an XML node that is already contained");
        }

        /// <summary>
        /// When this model item is disconnected from its parent model item
        /// this method removes the reference to the xml node corresponding to this model item
        /// from the parent xml node.
        /// </summary>
        protected virtual void RemoveFromParentXmlNode(XmlModelItem parentXmlModelItem)
        {
            bool alreadyContained = false;

            // Ensure parentXmlNode does contain the xml node associated with this model item:
            foreach (XmlNode checkXmlNode in parentXmlModelItem.XmlNode.ChildNodes) {
                if (checkXmlNode == this.XmlNode) {
                    alreadyContained = true;
                    break;
                }
            } // end foreach

            if (alreadyContained) parentXmlModelItem.XmlNode.RemoveChild(XmlNode);
            else System.Diagnostics.Trace.WriteLine("Tried to reset an XML node that does not exist.");
        }

        /// <summary>
        /// When this model item is disconnected from its parent model item
        /// this method removes the reference to the xml node corresponding to this model item
        /// from the parent xml node.
        /// </summary>
        protected virtual void RemoveFromParentXmlNode(XmlNode parentXmlNode)
        {
            // Overload for items held under an intermediate parent element rather than directly
            // under the parent item's node.
            bool alreadyContained = false;

            // Ensure parentXmlNode does contain the xml node associated with this model item:
            foreach (XmlNode checkXmlNode in parentXmlNode.ChildNodes) {
                if (checkXmlNode == this.XmlNode) {
                    alreadyContained = true;
                    break;
                }
            } // end foreach

            if (alreadyContained) parentXmlNode.RemoveChild(XmlNode);
            else System.Diagnostics.Trace.WriteLine("Tried to reset an XML node that does not exist.");
        }

        //
        //  IModelItem
        //

        /// <summary>
        /// Cache the nodePath attribute only.
        /// </summary>
        protected override void OnInitAttributes(AttributeCollection attributeCollection)
        {
            // Base attributes are registered first, then nodePath is added.
            base.OnInitAttributes (attributeCollection);

            AbstractAttribute nodePath = AddXmlAttribute(attributeCollection, "nodePath", "nodePath");
            // nodePath describes where the item sits and is never written into the xml as data.
            nodePath.IsPersistent = false;
        }

        /// <summary>
        /// Read the attribute value from the Xml element.
        /// </summary>
        /// <returns></returns>
        protected override object OnReadAttributeValueFromSource(IModelItemAttribute modelItemAttribute, IModelItemCollection modelItemCollection, ReadAttributeValueMode readAttributeValueMode)
        {
            object valueFound = null;

            // Looks the attribute up by its source name; the Tag decides between xml handling and
            // the base behaviour.
            AbstractAttribute currentAttribute = GetAttributeBySourceName(modelItemAttribute.SourceName) as AbstractAttribute;

            if (currentAttribute.Tag is XmlAttributeDescriptor) {

                // A collection argument means the attribute maps a list of child elements rather
                // than one value.
                if (modelItemCollection != null) {

                    XmlAttributeDescriptor xmlAttributeDescriptor = currentAttribute.Tag as XmlAttributeDescriptor;

                    string parentPath = "";
                    string name = "";
                    XmlAttributeDescriptor.SplitNodePath(modelItemAttribute.SourceName, ref parentPath, ref name);
                    XmlNode directParentXmlNode = XmlNode;
                    // A source name such as "items/item" places the collection under an "items"
                    // element, created if missing.
                    if (parentPath != "") {
                        XmlNode parentXmlNode = XmlAttributeDescriptor.GetFirstXmlChildNodeByName(directParentXmlNode, parentPath);
                        if (parentXmlNode == null) {
                            parentXmlNode = XmlDocument.CreateElement(parentPath);
                            directParentXmlNode.AppendChild(parentXmlNode);
                            directParentXmlNode = parentXmlNode;
                        }
                        else
                        {
                            directParentXmlNode = parentXmlNode;
                        }
                    }

                    // Lock the collection state while the xml collection is set,
                    // so that filling it does not trigger another load.

                    bool stateLocked = modelItemCollection.StateLocked;
                    // The previous lock state is restored afterwards, so nested loads keep the
                    // outer caller's state.
                    modelItemCollection.StateLocked = true;
                    xmlAttributeDescriptor.SetXmlCollection(parentPath, name, modelItemCollection, directParentXmlNode);
                    modelItemCollection.StateLocked = stateLocked;
                    currentAttribute.Loaded = true;
                    valueFound = modelItemCollection;
                    
                }
                else
                {

                    // Read enum, DateTime or other single value
                    XmlAttributeDescriptor xmlAttributeDescriptor = currentAttribute.Tag as XmlAttributeDescriptor;

                    valueFound = xmlAttributeDescriptor.ReadAttributeValue(modelItemAttribute.SourceName, this);
                    if (currentAttribute is ModelItemValue && valueFound != null)
                    {
                        // By-reference values belong elsewhere, so only owned values get this item
                        // as parent.
                        if (!(currentAttribute as ModelItemValue).IsByReference)
                        {
                            (valueFound as XmlModelItem).parentItem = this;
                        }
                        currentAttribute.Loaded = true;
                    }
                }
            } // end if
            else {
                valueFound = base.OnReadAttributeValueFromSource(modelItemAttribute, modelItemCollection, readAttributeValueMode);
            } // end else

            return valueFound;
        }

        /// <summary>
        /// Write the attribute value back to the Xml element.
        /// </summary>
        /// <returns></returns>
        protected override void OnWriteAttributeValueToSource(IModelItemAttribute modelItemAttribute, object value)
        {
            AbstractAttribute currentAttribute = modelItemAttribute as AbstractAttribute;
            if (currentAttribute.Tag is XmlAttributeDescriptor) {
                XmlAttributeDescriptor xmlAttributeDescriptor = currentAttribute.Tag as XmlAttributeDescriptor;
                xmlAttributeDescriptor.SetXmlAttribute(modelItemAttribute.SourceName, value, this);
                // Same ownership rule as on read: only owned, non-null values are re-parented.
                if (currentAttribute is ModelItemValue && value!=null && !(currentAttribute as ModelItemValue).IsByReference)
                {
                    (value as XmlModelItem).parentItem = this;
                }
                // Lets a by-reference value push its stored reference name into the xml now that
                // the parent holds it.
                if (currentAttribute is XmlModelItemValue)
                {
                    (currentAttribute as XmlModelItemValue).SetSourceValue();
                }
            } // end if
            else {
                base.OnWriteAttributeValueToSource (modelItemAttribute, value);
            } // end else
        } // end OnWriteAttributeValueToSource


        /// <summary>
        /// Checks that we are connecting a XML item, if we are, we check if it was disposed. 
        /// If it was disposed an xmlobject was saved and we revert to its previous state.
        /// If it wasn't disposed we create a new XML element and add ourselves to the XML
        /// First we need to add the node to the parent XML, which is done by
        /// AddToParentXmlNode. We then write 
        /// the attribute values and subitems and register to listen for events from subitem.
        /// We also lock the XML state and revert back to the previous state.
        /// </summary>
        /// <param name="modelItem"></param>
        public override void ConnectSubItem(IModelItem modelItem)
        {
            // Already connected items are left untouched, so calling this twice adds nothing.
            if (!modelItem.Connected)
            {
                XmlModelItem xmlitem = modelItem as XmlModelItem;
                if (xmlitem != null)
                {
                    bool stateLocked = xmlitem.StateLocked;
                    // The lock keeps the writes below from being treated as fresh loads or
                    // changes; the old state is restored at the end.
                    xmlitem.StateLocked = true;

                    //If it was disposed reinstate, otherwise create new node
                    
                    XmlElement newElem;
                    // A reversibly detached item gets its old xml node back, keeping its content,
                    // instead of a blank element.
                    if (xmlitem.IsMarkedForDisposal())
                    {
                        xmlitem.revertDispose();
                        newElem = xmlitem.XmlNode as XmlElement;
                    }
                    else
                    {
                        // The new element comes from this item's document, so this item must
                        // already be connected to one.
                        newElem = XmlDocument.CreateElement(xmlitem.NodeName);
                        xmlitem.SourceObject = newElem;
                    }
                    // The node must be in the parent before attributes and sub items are written
                    // into it.
                    xmlitem.AddToParentXmlNode(this);
                    xmlitem.WriteAttributeValuesToSource();
                    xmlitem.RegisterReferencedModelItemChangedEvent();
                    // Sub items are connected last, each below its own now-attached node, which
                    // recurses down the tree.
                    xmlitem.ConnectXmlSubItems();
                    xmlitem.StateLocked = stateLocked;
                }
            }
        }

        /// <summary>
        /// Disconnects the XML items in the subitem, then removes the subitem's xml node
        /// from its parent node (or from the named parent element if it has a parent path).
        /// A reversible disconnect keeps the xml node for later reinstatement,
        /// otherwise the item is reset to newly created.
        /// </summary>
        /// <param name="modelItem"></param>
        /// <param name="reversible"></param>
        public override void DisconnectSubItem(IModelItem modelItem, bool reversible)
        {
            if (modelItem.Connected)
            {
                XmlModelItem xmlModelItem = modelItem as XmlModelItem;
                if (xmlModelItem != null)
                {
                    // Children are detached first, while this item's node is still reachable, so
                    // nested nodes are removed depth first.
                    DisconnectXmlSubItems(xmlModelItem, reversible);
                    xmlModelItem.UnregisterReferencedModelItemChangedEvent();
                    string parentPath = xmlModelItem.ParentNodePath;
                    if (parentPath != "")
                    {
                        // Items with a parent path sit under the intermediate element, not
                        // directly under this item's node.
                        XmlNode directParentXmlNode = XmlAttributeDescriptor.GetFirstXmlChildNodeByName(this.XmlNode, parentPath);
                        xmlModelItem.RemoveFromParentXmlNode(directParentXmlNode);
                    }
                    else
                    {
                        xmlModelItem.RemoveFromParentXmlNode(this);
                    }
                    // If this item is also used by other things, we don't want to EVER dispose it
                    if (reversible)
                    {
                        
                      // Keeps the node in disposedXmlObject so a later ConnectSubItem can restore
                      // it.
                      xmlModelItem.dispose();

                    }
                    else
                    {                        // Dispose the record permanently
                        // Clearing both references makes the item look new, so a later connect
                        // builds a fresh element.
                        xmlModelItem.disposedXmlObject = null;
                        xmlModelItem.SourceObject = null;
                        xmlModelItem.State = ModelItemState.NewlyCreated;
                    }
                }
            }
        }


        /// <summary>
        /// Connects any sub items, calls child methods that calls the parent then adds a descent for the child.
        /// For each XML child we get its collection and add it to the parent, we go recursively
        /// through each collection until we find no more XML collection children, then we work our
        /// way back up through the collections. 
        /// </summary>
        public virtual void ConnectXmlSubItems()
        {
            // Only collection attributes are walked here; single item values connect lazily
            // through XmlModelItemValue.Value.
            foreach (AbstractAttribute attribute in Attributes)
            {
                if (attribute is XmlModelItemCollectionValue)
                {
                    XmlModelItemCollectionValue collectionValue = attribute as XmlModelItemCollectionValue;
                    IModelItemCollection collection = collectionValue.Value as IModelItemCollection;
                    foreach (IModelItem subItem in collection)
                    {
                        ConnectSubItem(subItem);
                    }
                }
            }
        }

        /// <summary>
        /// Detaches owned children of the given item: every collection entry and every
        /// non-reference single item value.
        /// </summary>
        public virtual void DisconnectXmlSubItems(XmlModelItem xmlitem, bool reversible)
        {
            foreach (AbstractAttribute attribute in xmlitem.Attributes)
            {
                if (attribute is XmlModelItemCollectionValue)
                {
                    XmlModelItemCollectionValue collectionValue = attribute as XmlModelItemCollectionValue;
                    IModelItemCollection collection = collectionValue.Value as IModelItemCollection;
                    // A newly created collection was never loaded, so there is nothing of it in
                    // the xml to detach.
                    if (collection.State != ModelItemState.NewlyCreated)
                    {
                        foreach (IModelItem subItem in collection)
                        {
                            xmlitem.DisconnectSubItem(subItem, reversible);
                        }
                    }
                }
                else if (attribute is XmlModelItemValue)
                {
                    // Referenced items are owned elsewhere and must stay connected.
                    if (!attribute.IsByReference)
                    {
                        AbstractModelItem subItem = attribute.Value as AbstractModelItem;
                        if (subItem != null)
                        {
                            xmlitem.DisconnectSubItem(subItem, reversible);
                        }
                    }
                }

            }
        }

        public virtual bool IsMarkedForDisposal()
        {
            // True only between dispose() and revertDispose() or a permanent disconnect.
            return disposedXmlObject != null;
        }

        /// <summary>
        /// Disposal of items is non destructive in case the items are used by others
        /// we simply remove the XML node.
        /// </summary>
        public virtual void revertDispose()
        {
            // Does nothing when no node was saved, so calling it twice is harmless.
            if (disposedXmlObject != null)
            {
                this.SourceObject = disposedXmlObject;
                disposedXmlObject = null;
            }
        }
        
        public virtual void dispose()
        {
            // An item with no source is left as is, so a saved node is never overwritten with
            // null.
            if (this.SourceObject != null)
            {
                disposedXmlObject = this.SourceObject;
                this.SourceObject = null;
            }
        }

        /// <summary>
        /// Returns true if this item has any valid attributes.
        /// </summary>
        public virtual bool HasValidAttributes
            
        {
            // Used to decide whether an item value holds real data worth connecting or is only an
            // empty placeholder.
            get
            {
                bool validAttribute = false;
                foreach (AbstractAttribute attribute in Attributes)
                {
                    // nodePath always has a value and says nothing about content, so it is
                    // skipped.
                    if (!attribute.SourceName.Equals("nodePath"))
                    {
                        XmlAttributeDescriptor xmlAttributeDescriptor = attribute.Tag as XmlAttributeDescriptor;
                        if (xmlAttributeDescriptor != null)
                        {
                            if (attribute.Value != null)
                            {
                                validAttribute = true;
                                break;
                            }
                        }
                    }
                    // A by-reference value counts when it has a reference name even if its value
                    // is not loaded.
                    if (attribute is XmlModelItemValue)
                    {
                        if ((attribute as XmlModelItemValue).RefName != String.Empty && (attribute as XmlModelItemValue).RefName != null)
                        {
                            validAttribute = true;
                            break;
                        }
                    }
                  
                }
                return validAttribute;
            }
        }


        protected virtual AbstractAttribute AddXmlAttribute(AttributeCollection attributeCollection, string name)
        {
            // The xml name is "" here, unlike the overloads that take one.
            AbstractAttribute attribute = new XmlSingleValue(name, "");
            attributeCollection.Add(attribute);
            attribute.Accessibility = Accessibility.Writeable;
            attribute.CacheValue = true;
            attribute.IsPersistent = true;
            attribute.Tag = new XmlAttributeDescriptor(attribute);
            return attribute;
        }

        protected virtual AbstractAttribute AddXmlAttribute(AttributeCollection attributeCollection, string name, string xmlName)
        {
            // Defaults to a tag attribute, i.e. isTagAttribute true.
            return AddXmlAttribute(attributeCollection, name, xmlName, true);
        }

        protected virtual AbstractAttribute AddXmlAttribute(AttributeCollection attributeCollection, string name, string xmlName, bool isTagAttribute)
        {
            AbstractAttribute attribute = new XmlSingleValue(name, xmlName);
            attributeCollection.Add(attribute);
            attribute.Accessibility = Accessibility.Writeable;
            attribute.CacheValue = true;
            attribute.IsPersistent = true;
            attribute.Tag = new XmlAttributeDescriptor(attribute, isTagAttribute);
            return attribute;
        }

        protected virtual AbstractAttribute AddXmlAttribute(AttributeCollection attributeCollection, string name, string xmlName, bool isTagAttribute, bool ignoreTypeInfo)
        {
            AbstractAttribute attribute = new XmlSingleValue(name, xmlName);
            attributeCollection.Add(attribute);
            attribute.Accessibility = Accessibility.Writeable;
            attribute.CacheValue = true;
            attribute.IsPersistent = true;
            attribute.Tag = new XmlAttributeDescriptor(attribute, isTagAttribute, ignoreTypeInfo);
            return attribute;
        }

        protected virtual AbstractAttribute AddXmlModelItemAttribute(AttributeCollection attributeCollection, string name, string xmlName, Type type, string assemblyName, string className)
        {
            // The final false marks an owned, not by-reference, item value.
            AbstractAttribute attribute = new XmlModelItemValue(name, xmlName, type, false);
            attributeCollection.Add(attribute);
            attribute.Type = type;
            attribute.Accessibility = Accessibility.Writeable;
            attribute.CacheValue = true;
            attribute.IsPersistent = true;
            attribute.Tag = new XmlAttributeDescriptor(attribute, assemblyName, className);
            return attribute;
        }

        protected virtual AbstractAttribute AddXmlModelItemRefAttribute(AttributeCollection attributeCollection, string name, string xmlName, Type type, string methodNamePath)
        {
            // The final true makes this a by-reference value; methodNamePath is passed to the
            // descriptor.
            AbstractAttribute attribute = new XmlModelItemValue(name, xmlName, type, true);
            attributeCollection.Add(attribute);
            attribute.Type = type;
            attribute.Accessibility = Accessibility.Writeable;
            attribute.CacheValue = true;
            attribute.IsPersistent = true;
            attribute.Tag = new XmlAttributeDescriptor(attribute, methodNamePath);
            return attribute;
        }

        protected virtual AbstractAttribute AddGenericXmlModelItemCollection(AttributeCollection attributeCollection, string name, string xmlName, Type type, string assemblyName=null, string className=null, ModelItemCollectionKeyMode keyMode=ModelItemCollectionKeyMode.Identifier, bool isByReference=false, bool changeIconRelevant=true)
        {
            // Always created as owned; isByReference is not passed on.
            AbstractAttribute attribute = new XmlModelItemCollectionValue(name, xmlName, type, keyMode, false);
            attributeCollection.Add(attribute);
            attribute.Type = type;
            attribute.Accessibility = Accessibility.Writeable;
            attribute.CacheValue = true;
            attribute.IsPersistent = true;
            attribute.IsChangeIconRelevant = changeIconRelevant;
            attribute.Tag = new XmlAttributeDescriptor(attribute, assemblyName, className);
            return attribute;
        }

        /// <summary>
        /// Creates an XML declaration tag.
        /// Returns "&lt;?xml version=\"1.0\" ?&gt;".
        /// </summary>
        public static string CreateDeclarationTag()
        {
            return "<?xml version=\"1.0\" ?>";
        }

        /// <summary>
        /// Creates an XML document type tag.
        /// </summary>
        /// <param name="rootElementName">A string representing the root xml element name.</param>
        /// <param name="uriReferenceName">A string representing the document type file uri.</param>
        public static string CreateDocumentTypeTag(string rootElementName, string uriReferenceName)
        {
            // E.g. ("root", "root.dtd") gives <!DOCTYPE root SYSTEM "root.dtd">; the values are
            // not escaped.
            return "<!DOCTYPE " + rootElementName + " SYSTEM \"" + uriReferenceName + "\">";
        }

        /// <summary>
        /// Creates an XML element tag.
        /// Returns \"&lt;elementname/&gt;\".
        /// </summary>
        /// <param name="elementName">A string representing the xml element name.</param>
        public static string CreateElementTag(string elementName)
        {
            // E.g. "item" gives <item/>.
            return "<" + elementName + "/>";
        }
    }
}

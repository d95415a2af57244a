/*
 * Maps one model item attribute onto the XML of an XmlModelItem and converts its value in both
 * directions. The constructor that is chosen fixes the storage mode: an XML attribute on the tag,
 * the inner text of the item's own node, the text of a named child element, or a child element
 * read as a nested XmlModelItem created by reflection from an assembly and class name. Attribute
 * names may be slash-separated paths: SplitNodePath cuts off the last segment as the target name,
 * and GetFirstXmlChildNodeByName walks the parent elements, creating them for tag and child-text
 * writes. Reads pass through GetTypedAttributeValue to turn strings into long, int or bool, and
 * writes pass through GetStringAttributeValue to turn them back. By-reference attributes store the
 * referenced item's Identifier, which is resolved again through EvalModelItem with refPath.
 */
using System;
using System.Xml;
using System.Reflection;
using AlraVia.Cafe.Exceptions;

namespace AlraVia.Cafe.Model.Xml
{
    public class XmlAttributeDescriptor
    {
        /// <summary>
        /// XmlAttributeText stores the value in an attribute of the context node, XmlInnerText in
        /// the item node's own text, XmlNodeText in the text of a named child element, and
        /// XmlNodeModelItem in a child element read as a nested XmlModelItem.
        /// </summary>
        private enum AttributeMode
        {
            XmlAttributeText,

            XmlInnerText,

            XmlNodeText,

            XmlNodeModelItem
        };

        private IModelItemAttribute modelItemAttribute;

        private AttributeMode attributeMode;

        /// <summary>
        /// assemblyName and className are set only by the nested-item constructor; they name the
        /// XmlModelItem type that ReadXmlNodeAsModelItem and SetXmlCollection create by reflection.
        /// </summary>
        private string assemblyName = string.Empty;

        private string className = string.Empty;

        /// <summary>
        /// Passed to EvalModelItem.EvalPropertyAsObject to resolve a stored reference back to an
        /// object; only the refPath constructor sets it, so it stays empty for descriptors built
        /// any other way.
        /// </summary>
        private string refPath = string.Empty;

        /// <summary>
        /// When true, values are not converted to long, int or bool on read; on write they only go
        /// through ToString.
        /// </summary>
        private bool ignoreTypeInfo;

        /// <summary>
        /// c'tor
        /// </summary>
        /// <param name="modelItemAttribute">is stored internally</param>
        public XmlAttributeDescriptor(IModelItemAttribute modelItemAttribute)
        {
            this.modelItemAttribute = modelItemAttribute;
            // The single-argument form maps the attribute to the whole inner text of a node; on
            // read the last segment of the name is not used.
            this.attributeMode = AttributeMode.XmlInnerText;
        }

        /// <summary>
        /// c'tor
        /// </summary>
        /// <param name="modelItemAttribute">is stored internally</param>
        public XmlAttributeDescriptor(IModelItemAttribute modelItemAttribute, bool isTagAttribute)
        {
            this.modelItemAttribute = modelItemAttribute;
            // true stores the value as an XML attribute on the tag; false stores it as the text of
            // a child element named after the attribute.
            this.attributeMode = isTagAttribute ? AttributeMode.XmlAttributeText : AttributeMode.XmlNodeText;
        }

        /// <summary>
        /// c'tor
        /// </summary>
        public XmlAttributeDescriptor(IModelItemAttribute modelItemAttribute, bool isTagAttribute, bool ignoreTypeInfo)
        {
            this.modelItemAttribute = modelItemAttribute;
            this.attributeMode = isTagAttribute ? AttributeMode.XmlAttributeText : AttributeMode.XmlNodeText;
            this.ignoreTypeInfo = ignoreTypeInfo;
        }

        /// <summary>
        /// c'tor
        /// </summary>
        public XmlAttributeDescriptor(IModelItemAttribute modelItemAttribute, string assemblyName, string className)
        {
            this.modelItemAttribute = modelItemAttribute;
            // Nested-item mode: the named type must be an XmlModelItem with a constructor taking
            // an XmlNode, plus one taking a string and an XmlNode when SetXmlCollection is given a
            // path.
            this.attributeMode = AttributeMode.XmlNodeModelItem;
            this.assemblyName = assemblyName;
            this.className = className;
        }


        /// <summary>
        /// c'tor
        /// </summary>
        /// <param name="refPath">an XPath like path in the model item, the attribute is stored in.</param>
        public XmlAttributeDescriptor(IModelItemAttribute modelItemAttribute, string refPath)
        {
            this.modelItemAttribute = modelItemAttribute;
            // This form always stores on the tag, and it is the only one that sets refPath for
            // resolving references.
            this.attributeMode = AttributeMode.XmlAttributeText;
            this.refPath = refPath;
        }


        /// <summary>
        /// Get ModelItemAttribute.
        /// </summary>
        public IModelItemAttribute ModelItemAttribute
        {
            get
            {
                return modelItemAttribute;
            }
            set
            {
                modelItemAttribute = value;
            }
        }

        /// <summary>
        /// Is used to create a independent copy of the object.
        /// </summary>
        public virtual XmlAttributeDescriptor Clone()
        {
            // MemberwiseClone copies field values, so the clone shares the same
            // IModelItemAttribute instance; only the descriptor itself is independent.
            XmlAttributeDescriptor tmpObj = this.MemberwiseClone() as XmlAttributeDescriptor;
            return tmpObj;
        }

        /// <summary>
        /// Reads an AttributeValue from the given xmlNode
        /// </summary>
        public virtual object ReadAttributeValue(string name, XmlModelItem xmlModelItem)
        {
            object Result = null;
            // do we have a subnodepath
            string parentNodePath = "";
            string nodeName = "";
            // Example: name "Settings/Port" gives parentNodePath "Settings" and nodeName "Port"; a
            // plain "Port" leaves parentNodePath empty and keeps the item's own node as the
            // context.
            SplitNodePath(name, ref parentNodePath, ref nodeName);
            XmlNode contextNode = xmlModelItem.XmlNode;
            if (!parentNodePath.Equals(""))
            {
                // Reading never creates elements, so a missing parent path gives a null context,
                // which each reader below turns into a null result.
                contextNode = GetFirstXmlChildNodeByName(contextNode, parentNodePath, false);
            }
            if (modelItemAttribute.IsByReference)
            {
                // By-reference values are read from a tag attribute whatever the mode, and the raw
                // string is passed as the only argument to the refPath expression evaluated on
                // this item; no type conversion is applied.
                Result = ReadXmlNodeAttributeAsString(nodeName, contextNode);
                EvalModelItem eml = new EvalModelItem(xmlModelItem);
                Result = eml.EvalPropertyAsObject(this.refPath, new object[] { Result });
            }
            else
            {
                if (attributeMode == AttributeMode.XmlNodeModelItem)
                {
                    Result = contextNode != null ? ReadXmlNodeAsModelItem(nodeName, contextNode) : null;
                }
                else
                {
                    if (attributeMode == AttributeMode.XmlAttributeText)
                    {
                        Result = ReadXmlNodeAttributeAsString(nodeName, contextNode);
                    }
                    else if (attributeMode == AttributeMode.XmlInnerText)
                    {
                        Result = ReadXmlInnerNodeTextAsString(contextNode);
                    }
                    else
                    {
                        // XmlNodeText reads the text of the first child whose Name matches
                        // nodeName; a missing child gives null.
                        Result = ReadXmlInnerNodeTextAsString(nodeName, contextNode);
                    }
                }
                // Runs for every mode that is not by reference; a nested XmlModelItem passes
                // through unchanged because only strings are converted.
                Result = GetTypedAttributeValue(Result);
            }

            return Result;
        }

        /// <summary>
        /// Reads the attribute named exactly name from the item's node, without path splitting; it
        /// returns an empty string when the item has no node and null when the attribute is absent.
        /// </summary>
        public virtual string GetXmlRefAttributeName(string name, XmlModelItem xmlModelItem)
        {
            string XmlRefAttributeName = string.Empty;
            if (xmlModelItem.XmlNode != null)
            {
                XmlRefAttributeName = ReadXmlNodeAttributeAsString(name, xmlModelItem.XmlNode);
            }
            return XmlRefAttributeName;
        }

        /// <summary>
        /// Writes refName as a tag attribute, with path support and parent creation; a null refName
        /// removes the attribute, and nothing happens when the item has no node.
        /// </summary>
        public virtual void SetXmlRefAttributeName(string name, XmlModelItem xmlModelItem, string refName)
        {
            if (xmlModelItem.XmlNode != null)
            {
                SetXmlTagAttribute(name, refName, xmlModelItem.XmlNode);
            }

        }

        /// <summary>
        /// Returns null for a null node, a null name or an absent attribute, so callers cannot tell
        /// these cases apart.
        /// </summary>
        private string ReadXmlNodeAttributeAsString(string xmlAttributeName, XmlNode xmlParentNode)
        {
            string Result = null;
            if (!object.ReferenceEquals(xmlParentNode, null) && !object.ReferenceEquals(xmlAttributeName, null))
            {
                XmlAttribute xmlAttribute = null;
                xmlAttribute = xmlParentNode.Attributes.GetNamedItem(xmlAttributeName) as XmlAttribute;
                if (xmlAttribute != null)
                {
                    Result = xmlAttribute.Value;
                }
            }
            return Result;
        }

        /// <summary>
        /// Only the first child with a matching Name counts, compared case-sensitively and of any
        /// node type; InnerText joins the text of all its descendants.
        /// </summary>
        private string ReadXmlInnerNodeTextAsString(string xmlNodeName, XmlNode xmlParentNode)
        {
            string Result = null;
            if (!object.ReferenceEquals(xmlParentNode, null))
            {
                foreach (XmlNode xmlNode in xmlParentNode.ChildNodes)
                {
                    if (xmlNode.Name.Equals(xmlNodeName))
                    {
                        Result = xmlNode.InnerText;
                        break;
                    }
                }
            }
            return Result;
        }

        private string ReadXmlInnerNodeTextAsString(XmlNode xmlNode)
        {
            string Result = null;

            if (xmlNode != null)
            {
                Result = xmlNode.InnerText;
            }

            return Result;
        }

        /// <summary>
        /// Creates the nested item from the first child element named xmlNodeName and passes that
        /// element as the only constructor argument; returns null if there is no such element.
        /// </summary>
        private XmlModelItem ReadXmlNodeAsModelItem(string xmlNodeName, XmlNode xmlParentNode)
        {
            XmlModelItem Result = null;
            try
            {
                // search for xmlNode
                Result = null;
                foreach (XmlNode xmlNode in xmlParentNode.ChildNodes)
                {
                    if (xmlNode.NodeType.Equals(XmlNodeType.Element) && xmlNode.Name.Equals(xmlNodeName))
                    {
                        object[] args = xmlNode != null ? new object[] { xmlNode } : new object[] { };
                        // CreateInstance with an assembly name returns an ObjectHandle, so Unwrap
                        // is needed; the as-cast yields null if the created type is not an
                        // XmlModelItem.
                        Result = System.Activator.CreateInstance(assemblyName, className, false, BindingFlags.Default, null, args, null, null, null).Unwrap() as XmlModelItem;
                        break;
                    }
                }
            }
            catch (CafeException cafeEx)
            {
                throw cafeEx;
            }
            catch (System.Reflection.TargetInvocationException invEx)
            {
                // Exceptions from the reflected constructor arrive wrapped in
                // TargetInvocationException; a CafeException inside is rethrown directly, and
                // anything else is wrapped in a new CafeException that keeps the wrapper as its
                // inner exception.
                if (invEx.InnerException is CafeException)
                {
                    CafeException castedInnerException = invEx.InnerException as Exceptions.CafeException;
                    throw castedInnerException;
                }
                System.Exception generalExecption = invEx;
                throw new CafeException("error in contructor of model item", generalExecption);
            }

            return Result;
        }

        /// <summary>
        /// Converts only string values, and only for long, int and bool attribute types; all other
        /// types and non-string values are returned unchanged. Example: "42" on an int attribute
        /// becomes the int 42.
        /// </summary>
        private object GetTypedAttributeValue(object val)
        {
            object Result = val;

            if (Result != null && !ignoreTypeInfo)
            {
                if (Result is string)
                {
                    if (modelItemAttribute.Type.Equals(typeof(long)))
                    {
                        // Convert.ToInt64 throws FormatException for non-numeric text and
                        // OverflowException for text out of range; neither is caught here.
                        Result = Convert.ToInt64(val as string);
                    }
                    else if (modelItemAttribute.Type.Equals(typeof(int)))
                    {
                        Result = Convert.ToInt32(val as string);
                    }
                    else if (modelItemAttribute.Type.Equals(typeof(bool)))
                    {
                        // Only the exact strings "true" and "True" give true; any other text,
                        // including "TRUE" or "1", gives false rather than an error.
                        Result = (val as string).Equals("true") || (val as string).Equals("True") ? true : false;
                    }
                }
            }

            return Result;

        }

        /// <summary>
        /// Dispatches on the storage mode. For by-reference attributes only the referenced item's
        /// Identifier is written, a null value removes the stored reference, and a non-null value
        /// that is not an IModelItem writes nothing.
        /// </summary>
        public virtual void SetXmlAttribute(string name, object value, XmlModelItem xmlModelItem)
        {
            if (attributeMode == AttributeMode.XmlNodeModelItem)
            {
                SetXmlModelItemAttribute(name, value, xmlModelItem.XmlNode);
            }
            else if (attributeMode == AttributeMode.XmlAttributeText)
            {
                if (modelItemAttribute.IsByReference)
                {
                    if (value != null)
                    {
                        if (value is IModelItem)
                        {
                            SetXmlTagAttribute(name, (value as IModelItem).Identifier, xmlModelItem.XmlNode);
                        }
                    }
                    else
                    {
                        SetXmlTagAttribute(name, null, xmlModelItem.XmlNode);
                    }
                }
                else
                {
                    SetXmlTagAttribute(name, value, xmlModelItem.XmlNode);
                }
            }
            else if (attributeMode == AttributeMode.XmlInnerText)
            {
                // Inner-text mode replaces the whole text of the item's own node; the name and any
                // path in it are not used here.
                SetXmlNodeAttribute(value, xmlModelItem.XmlNode);
            }
            else
            {
                if (modelItemAttribute.IsByReference)
                {
                    if (value != null)
                    {
                        if (value is IModelItem)
                        {
                            SetXmlNodeAttribute(name, (value as IModelItem).Identifier, xmlModelItem.XmlNode);
                        }
                    }
                    else
                    {
                        SetXmlNodeAttribute(name, null, xmlModelItem.XmlNode);
                    }
                }
                else
                {
                    SetXmlNodeAttribute(name, value, xmlModelItem.XmlNode);
                }
            }
        }

        /// <summary>
        /// Missing parent elements are created, so contextNode is never null after the walk. A null
        /// value removes an existing attribute and never creates one; any other value is stored as
        /// its string form from GetStringAttributeValue.
        /// </summary>
        private void SetXmlTagAttribute(string name, object value, XmlNode node)
        {
            // do we have a subnodepath
            string parentNodePath = "";
            string nodeName = "";
            SplitNodePath(name, ref parentNodePath, ref nodeName);
            XmlNode contextNode = node;
            if (!parentNodePath.Equals(""))
            {
                contextNode = GetFirstXmlChildNodeByName(contextNode, parentNodePath, true);
            }
            XmlAttribute tmp = null;
            if (contextNode.Attributes.GetNamedItem(nodeName) != null)
            {
                tmp = contextNode.Attributes[nodeName];
                if (value == null)
                {
                    contextNode.Attributes.RemoveNamedItem(nodeName);
                }
                else
                {
                    tmp.Value = GetStringAttributeValue(value);
                }
            }
            else
            {
                if (value != null)
                {
                    tmp = contextNode.OwnerDocument.CreateAttribute(nodeName);
                    contextNode.Attributes.Append(tmp);
                    tmp.Value = GetStringAttributeValue(value);
                }
            }
        }

        /// <summary>
        /// Follows the same null and create rules as the tag variant, but stores the value as the
        /// InnerText of the first child named after the last path segment; a new child is appended
        /// after the existing children.
        /// </summary>
        private void SetXmlNodeAttribute(string name, object value, XmlNode node)
        {
            // do we have a subnodepath
            string parentNodePath = "";
            string nodeName = "";
            SplitNodePath(name, ref parentNodePath, ref nodeName);
            XmlNode contextNode = node;
            if (!parentNodePath.Equals(""))
            {
                contextNode = GetFirstXmlChildNodeByName(contextNode, parentNodePath, true);
            }
            XmlNode tmp = null;
            foreach (XmlNode childNode in contextNode.ChildNodes)
            {
                if (childNode.Name == nodeName)
                {
                    tmp = childNode;
                    break;
                }
            }
            if (tmp != null)
            {
                if (value == null)
                {
                    contextNode.RemoveChild(tmp);
                }
                else
                {
                    // InnerText escapes the value, so text containing '<' or '&' is stored as
                    // plain text.
                    tmp.InnerText = GetStringAttributeValue(value);
                }
            }
            else
            {
                if (value != null)
                {
                    tmp = contextNode.OwnerDocument.CreateElement(nodeName);
                    tmp.InnerText = GetStringAttributeValue(value);
                    contextNode.AppendChild(tmp);
                }
            }
        }

        /// <summary>
        /// Does nothing when the item has no node.
        /// </summary>
        private void SetXmlNodeAttribute(object value, XmlNode node)
        {
            if (node != null)
            {
                node.InnerText = GetStringAttributeValue(value);
            }
        }

        /// <summary>
        /// Unlike the text writers, this neither creates parent elements nor a missing child
        /// element; if no element with that name exists, nothing is written.
        /// </summary>
        private void SetXmlModelItemAttribute(string name, object value, XmlNode node)
        {
            string parentNodePath = "";
            string nodeName = "";
            SplitNodePath(name, ref parentNodePath, ref nodeName);
            if (!parentNodePath.Equals(""))
            {
                node = GetFirstXmlChildNodeByName(node, parentNodePath, false);
                if (node == null)
                {
                    return;
                }
            }
            foreach (XmlNode subNode in node.ChildNodes)
            {
                if (subNode.NodeType.Equals(XmlNodeType.Element) && subNode.Name.Equals(nodeName))
                {
                    // A null value, or an item with no valid attributes, removes the element;
                    // otherwise the item is rebound to this element and writes its values into it.
                    if (value == null || (value as XmlModelItem).HasValidAttributes == false)
                    {
                        node.RemoveChild(subNode);
                    }
                    else
                    {
                        XmlModelItem setValue = value as XmlModelItem;
                        if (setValue.Connected)
                        {
                            // A connected item is detached from its previous XML sub-items before
                            // XmlNode is switched, so that its values are written into the new
                            // element before its sub-items are connected again.
                            setValue.DisconnectXmlSubItems(setValue, true);
                        }
                        setValue.XmlNode = subNode;
                        setValue.WriteAttributeValuesToSource();
                        setValue.ConnectXmlSubItems();
                    }
                }
            }
        }

        /// <summary>
        /// Starts from ToString and replaces it for non-string values of long, int and bool
        /// attributes: integers go through Convert.ToString, and bool becomes lowercase "true" or
        /// "false", where ToString would give "True". The casts unbox, so a value whose runtime
        /// type differs from the attribute type, such as an int on a long attribute, throws
        /// InvalidCastException.
        /// </summary>
        private string GetStringAttributeValue(object val)
        {
            string Result = null;

            if (val != null)
            {
                Result = val.ToString();

                // Strings are written exactly as given, even for typed attributes.
                if (!ignoreTypeInfo && !(val is string))
                {
                    if (modelItemAttribute.Type.Equals(typeof(long)))
                    {
                        Result = Convert.ToString((long)val);
                    }
                    else if (modelItemAttribute.Type.Equals(typeof(int)))
                    {
                        Result = Convert.ToString((int)val);
                    }
                    else if (modelItemAttribute.Type.Equals(typeof(bool)))
                    {
                        if (val is string)
                        {
                            Result = val as string;
                            Result = Result.ToLower();
                        }
                        else
                        {
                            Result = ((bool)val) == true ? "true" : "false";
                        }
                    }
                }
            }

            return Result;
        }

        /// <summary>
        /// Adds one new item to mcol for each direct child element of node named nodeName, in
        /// document order, and keeps the existing entries. parentNodePath does not move the search;
        /// it is only joined into a constructor argument, so "Items" and "Item" give "Items/Item".
        /// </summary>
        public virtual void SetXmlCollection(string parentNodePath, string nodeName,IModelItemCollection mcol,XmlNode node)
        {
            foreach (XmlNode subNode in node.ChildNodes)
            {
                if (subNode is XmlElement && subNode.Name.Equals(nodeName))
                {
                    if (parentNodePath == "")
                    {
                        object[] args = subNode != null ? new object[] { subNode } : new object[] { };

                        XmlModelItem modelItem = System.Activator.CreateInstance(assemblyName, className, false, BindingFlags.Default, null, args, null, null, null).Unwrap() as XmlModelItem;
                        mcol.Add(modelItem);
                    }
                    else
                    {
                        object[] args = subNode != null ? new object[] { parentNodePath + "/" + nodeName, subNode } : new object[] { };
                        XmlModelItem modelItem = System.Activator.CreateInstance(assemblyName, className, false, BindingFlags.Default, null, args, null, null, null).Unwrap() as XmlModelItem;

                        mcol.Add(modelItem);

                    }
                }
            }
        }

        /// <summary>
        /// Splits a node path like InnerNode1/InnerNode2/InnerNoe3 into
        /// two parts like InnerNode1/InnerNode2 (ParentNodePath) and InnerNoe3 (NodeName).
        /// </summary>
        public static void SplitNodePath(string nodePath, ref string parentNodePath, ref string nodeName)
        {
            // Splits at the last slash; "/C" gives an empty parentNodePath and nodeName "C", and
            // "A/" gives an empty nodeName. A null nodePath throws NullReferenceException.
            int splitPos = nodePath.LastIndexOf('/');
            if (-1 != splitPos)
            {
                nodeName = nodePath.Substring(splitPos + 1);
                parentNodePath = nodePath.Substring(0, splitPos);
            }
            else
            {
                nodeName = nodePath;
                parentNodePath = "";
            }
        }

        /// <summary>
        /// Returns the first child node with the given name. The serach path is relative 
        /// to the startnode. The path can include multiple node names separated by slashes.
        /// </summary>
        /// <param name="xmlNode">starting search node.</param>
        /// <param name="parentNodePath">search path - separated using slash ('/').</param>
        /// <param name="create">create XMLElement if it does not exist</param>
        /// <returns>null if no xmlNode could be found, a valid pointer to an xmlNode if found</returns>
        public static XmlNode GetFirstXmlChildNodeByName(XmlNode xmlNode, string parentNodePath, bool create = false)
        {
            // split parentNodePath
            string[] nodeNames = parentNodePath.Split(new char[] { '/' });
            // currentNode holds the result, and lastNode is the element that the next segment is
            // searched under.
            XmlNode currentNode = xmlNode;
            XmlNode lastNode = xmlNode;
            foreach (string nodeName in nodeNames)
            {
                // Reset for each segment, so a failed lookup without create ends the walk with
                // null; "A/X" returns null when X is missing, even if A was found.
                currentNode = null;
                foreach (XmlNode childNode in lastNode.ChildNodes)
                {
                    if (childNode is XmlElement && childNode.Name.Equals(nodeName))
                    {
                        currentNode = childNode;
                        break;
                    }
                }
                if (currentNode == null)
                {
                    if (create)
                    {
                        // New elements come from lastNode's OwnerDocument and are appended after
                        // existing children. Only the first matching element at each level is
                        // followed, so a later sibling with the same name is never reached.
                        XmlElement newNode = lastNode.OwnerDocument.CreateElement(nodeName);
                        lastNode.AppendChild(newNode);
                        currentNode = newNode;
                    }
                    else
                    {
                        break;
                    }
                }
                lastNode = currentNode;
            }
            return currentNode;
        }
    }
}

/*
 * Reads and writes properties on DMS-style XML elements. A property is stored in one of three
 * forms: a plain attribute, a child element named after the property that holds a Value attribute
 * or text, or a list of Value child entries under that element. GetChildElements filters children
 * by qualified name and checks properties through HasPropertyValue, so entity lookups match
 * whichever form holds the value. The writers (SetProperty, SetListValue(s), ReplaceProperty,
 * ReplaceListValue) turn objects into text with GetStringForObject, bind every prefixed name to
 * the single NameSpaceUri, and remove property elements they leave empty. Smaller helpers locate
 * XML files on disk, stamp and check version info, handle text nodes and compare two collections
 * as sets.
 */
namespace AlraVia.Customization.Lib.Util
{
    using System;
    using System.IO;
    using System.Collections;
    using System.Collections.Generic;
    using System.Text;
    using System.Reflection;

    using System.Xml;
    using AlraVia.Cafe.Util;

    using AlraVia.adc.ido.util;
    using AlraVia.Customization.Model.DataDict;
    using AlraVia.Customization.Model;

    /// <summary>
    /// Every member except GetVersionInfo is static, and the class keeps no mutable state, so calls
    /// need no particular order.
    /// </summary>
    public class DmsXml
    {
        /// <summary>
        /// These names carry a prefix, so SetProperty and GetProperty treat them as child property
        /// elements, never as attributes.
        /// </summary>
        public static readonly string DmsPtAccessRights = "nordaza.dms:AccessRights";
        public static readonly string DmsPtContNo = "nordaza.dms:ContNo";

        /// <summary>
        /// These names have no prefix. For the Version element, Writer is held as an attribute of
        /// it and Reader as a list property element.
        /// </summary>
        public static readonly string XmlAttReader = "Reader";
        public static readonly string XmlAttValue = "Value";
        public static readonly string XmlAttWriter = "Writer";

        /// <summary>
        /// "Value" is the tag of each list entry and, as XmlAttValue, also the attribute that holds
        /// a property element's single value.
        /// </summary>
        public static readonly string XmlTagValue = "Value";
        public static readonly string XmlTagVersion = "Version";


        /// <summary>
        /// Returns the text before the last colon, so "nordaza.dms:Volume" gives "nordaza.dms" and
        /// "a:b:c" gives "a:b". A name with no colon gives null, and the rest of the class uses
        /// that null to choose attribute storage and to skip NameSpaceUri.
        /// </summary>
        public static string NameSpace(string name)
        {
            if (name == null)
            {
                return null;
            }
            string sep = ":";
            int pos = name.LastIndexOf(sep);
            if (pos < 0)
            {
                return null;
            }
            return name.Substring(0, pos);
        }

        /// <summary>
        /// for "nordaza.dms:Volume" returns "Volume".
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static string BaseName(string name)
        {
            // Unlike NameSpace, a name with no colon is returned whole rather than null, so
            // BaseName("Writer") is "Writer".
            if (name == null)
            {
                return null;
            }
            string sep = ":";
            int pos = name.LastIndexOf(sep);
            if (pos < 0)
            {
                return name;
            }
            return name.Substring(pos + sep.Length);
        }

        #region ChildElement

        // Erzeugt einen Child-Node mit den angegebenen Werten.
        // Ohne ein Template wird ein Element mit Namespace-Praefix erzeugt:
        // <nsp:elementName Value="10" Writer="1.0"/>
        // Wenn ein Template vorhanden ist, wird ein Node des gleichen Types gesucht
        // <elementName Value="xx" Reader="yy, zz"/>
        // und mit den gesetzten Werten (Value, Writer) korrigiert.
        private static XmlElement CreateElement(XmlNode xmlTarget, string elementName, string attName, object attValue, string attName2, object attValue2, XmlNode xmlTemplate)
        {
            // The element is created in the target's owner document so it can later be appended to
            // xmlTarget; this method does not attach it.
            XmlDocument doc = CafeXmlUtil.GetDocument(xmlTarget);
            XmlNode xmlChild = null;
            // With a template, the search first wants a child that matches both given properties,
            // then one that matches whichever single property is set. Failing that, it looks the
            // name up again with a null value for attName, which for a null attName means any
            // element of that name.
            if (xmlTemplate != null)
            {
                if (attName != null && attName2 != null)
                {
                    xmlChild = GetChildElement(xmlTemplate, elementName, attName, attValue, attName2, attValue2);
                }
                else if (attName != null)
                {
                    xmlChild = GetChildElement(xmlTemplate, elementName, attName, attValue);
                }
                else if (attName2 != null)
                {
                    xmlChild = GetChildElement(xmlTemplate, elementName, attName2, attValue2);
                }
                if (xmlChild == null)
                {
                    xmlChild = GetChildElement(xmlTemplate, elementName, attName, null);
                }
            }
            XmlNode xmlResult;
            if (xmlChild != null)
            {
                // ImportNode copies the template match deeply into this document, keeping its
                // other attributes and children such as a Reader list; only the given properties
                // are overwritten below.
                xmlResult = doc.ImportNode(xmlChild, true);
            }
            else
            {
                // A prefixed name is created in NameSpaceUri, so nordaza.dms:Value becomes a
                // namespaced element; an unprefixed name gets no namespace.
                if (NameSpace(elementName) != null)
                {
                    xmlResult = doc.CreateElement(elementName, NameSpaceUri);
                }
                else
                {
                    xmlResult = doc.CreateElement(elementName);
                }
            }
            // Properties are written with asText false before the element is attached. An
            // unprefixed attName becomes an attribute, and a prefixed one becomes a property
            // element under the new element.
            if (attName != null)
            {
                SetProperty(xmlResult, attName, attValue, false);
            }
            if (attName2 != null)
            {
                SetProperty(xmlResult, attName2, attValue2, false);
            }
            return (XmlElement)xmlResult;
        }

        public static XmlElement CreateChildElement(XmlNode xmlTarget, string elementName)
        {
            return CreateChildElement(xmlTarget, elementName, null, null);
        }
        public static XmlElement CreateChildElement(XmlNode xmlTarget, string elementName, string attName, object attValue)
        {
            return CreateChildElement(xmlTarget, elementName, attName, attValue, null, null);
        }
        public static XmlElement CreateChildElement(XmlNode xmlTarget, string elementName, string attName, object attValue, string attName2, object attValue2)
        {
            // No template is passed, so a fresh element is always built and appended as the last
            // child, even when an equal child already exists; GetCreateChildElement reuses an
            // existing one.
            XmlElement result = CreateElement(xmlTarget, elementName, attName, attValue, attName2, attValue2, null);

            xmlTarget.AppendChild(result);

            return result;
        }

        public static XmlElement GetChildElement(XmlNode xmlTarget, string elementName)
        {
            return GetChildElement(xmlTarget, elementName, null, null);
        }

        public static XmlElement GetChildElement(XmlNode xmlTarget, string elementName, string attName, object attValue)
        {
            return GetChildElement(xmlTarget, elementName, attName, attValue, null, null);
        }

        public static XmlElement GetChildElement(XmlNode xmlParent, string childName, string attName, object attValue, string attName2, object attValue2)
        {
            // maxCount 1 stops the scan at the first match, so this returns the first matching
            // child in document order, or null.
            IList results = GetChildElements(xmlParent, childName, attName, attValue, attName2, attValue2, 1);
            if ((results != null) && (results.Count > 0))
            {
                return (XmlElement)results[0];
            }
            return null;
        }

        public static ICollection GetChildElements(XmlNode xmlParent)
        {
            // -1 means no limit on the number of results.
            return GetChildElements(xmlParent, null, null, null, null, null, -1);
        }

        public static ICollection GetChildElements(XmlNode xmlParent, string childName)
        {
            return GetChildElements(xmlParent, childName, null, null, null, null, -1);
        }

        public static ICollection GetChildElements(XmlNode xmlParent, string childName, string attName, object attValue)
        {
            return GetChildElements(xmlParent, childName, attName, attValue, null, null, -1);
        }

        public static ICollection GetChildElements(XmlNode xmlParent, string childName, string attName, object attValue, string attName2, object attValue2)
        {
            return GetChildElements(xmlParent, childName, attName, attValue, attName2, attValue2, -1);
        }

        /// <summary>
        /// Returns null when xmlParent has no child nodes at all, but an empty list when it has
        /// children and none match, so callers must handle both. maxCount 0 gives an empty list, a
        /// negative value means no limit, and a positive value stops once that many are found.
        /// </summary>
        private static IList GetChildElements(XmlNode xmlParent, string childName, string attName, object attValue, string attName2, object attValue2, long maxCount)
        {
            string cmpChildName = childName;
            ArrayList results = null;
            XmlNodeList childNodes = xmlParent.ChildNodes;
            if ((childNodes != null) && (childNodes.Count > 0))
            {
                results = new ArrayList();
                if (maxCount != 0)
                {
                    foreach (XmlNode childNode in childNodes)
                    {
                        // Only element children are tested; text, comments and CDATA are skipped.
                        if (childNode is XmlElement)
                        {
                            // Names are compared with Name, which includes the prefix, so
                            // "nordaza.dms:Value" and "Value" are different elements.
                            if ((cmpChildName == null) || cmpChildName.Equals(childNode.Name))
                            {
                                // Property filters go through HasPropertyValue, so a child matches
                                // whether the value sits in an attribute, a property element or a
                                // list entry. For example, filtering on "Factor" with "A" matches
                                // <Item><Factor><Value Value="A"/></Factor></Item>.
                                if ((attName == null) || HasPropertyValue(childNode, attName, attValue))
                                {
                                    if ((attName2 == null) || HasPropertyValue(childNode, attName2, attValue2))
                                    {
                                        results.Add(childNode);
                                        if ((maxCount > 0) && (results.Count >= maxCount))
                                        {
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return results;
        }


        // GetCreateChildElement(ToplevelNode, "Layout");
        // returns in:
        // <Toplevel>
        //  <Layout Name="Std"/>
        // </Toplevel>
        public static XmlElement GetCreateChildElement(XmlNode xmlParent, string elementName)
        {
            // The XmlNode indexer returns the first child element whose qualified Name equals
            // elementName, the same test GetChildElements uses.
            XmlElement xmlChild = xmlParent[elementName];
            if (xmlChild == null)
            {
                xmlChild = CreateChildElement(xmlParent, elementName);
            }
            return xmlChild;
        }

        public static XmlElement GetCreateChildElement(XmlNode xmlParent, string elementName, string attName, object attValue)
        {
            // This is a find-or-create keyed on one property: GetCreateChildElement(root,
            // "Layout", "Name", "Std") reuses <Layout Name="Std"/> if present, and otherwise
            // appends a new Layout with Name="Std".
            XmlElement xmlChild = GetChildElement(xmlParent, elementName, attName, attValue);
            if (xmlChild == null)
            {
                xmlChild = CreateChildElement(xmlParent, elementName, attName, attValue);
            }
            return xmlChild;
        }

        public static XmlElement GetCreateChildElement(XmlNode xmlParent, string elementName, string attName, object attValue, string attName2, object attValue2)
        {
            // Reuse needs both properties to match; a newly created element gets both set.
            XmlElement xmlChild = GetChildElement(xmlParent, elementName, attName, attValue, attName2, attValue2);
            if (xmlChild == null)
            {
                xmlChild = CreateChildElement(xmlParent, elementName, attName, attValue, attName2, attValue2);
            }
            return xmlChild;
        }
        #endregion


        #region EntityElement

        /// <summary>Gibt eine Liste von Entity-Objekten zurck.</summary>
        /// <param name="xmlParent">Node in den des Ergebnis gesucht wird.</param>
        /// <param name="entityTypeName">a NameSpace-Qualified name of the Entity type.</param>
        /// <returns></returns>
        public static ICollection GetEntityElements(XmlNode xmlParent, string entityTypeName)
        {
            // An entity element is a child whose qualified tag is the entity type, which is why
            // GetProperty reports nordaza.dms:EntityTypeId as the tag name.
            return GetEntityElements(xmlParent, entityTypeName, null, null);
        }

        public static ICollection GetEntityElements(XmlNode xmlParent, string entityTypeName, string propertyName, object propertyValue)
        {
            return GetChildElements(xmlParent, entityTypeName, propertyName, propertyValue);
        }

        public static XmlElement GetEntityElement(XmlNode xmlParent, string entityTypeName)
        {
            return GetChildElement(xmlParent, entityTypeName);
        }

        public static XmlElement GetCreateEntityElement(XmlNode xmlParent, string entityTypeName, string propertyName, object propertyValue)
        {
            return GetCreateChildElement(xmlParent, entityTypeName, propertyName, propertyValue);
        }

        #endregion

        #region PropertyElement

        public static bool IsPropertyElement(XmlNode xmlTarget)
        {
            // An element counts as a property only if it has a Value attribute or an unprefixed
            // Value child element. An element holding only text, such as <x:Name>abc</x:Name>, or
            // only prefixed list entries, is not counted.
            string xmlValue = GetAttributeValue(xmlTarget, XmlAttValue);
            XmlNode xmlNode = GetChildElement(xmlTarget, XmlTagValue);
            return (xmlValue != null) || (xmlNode != null);
        }

        /// <summary>
        /// Erzeugt xmlTarget-Node als PropertyElement.
        /// </summary>
        /// <param name="xmlTarget"></param>
        public static XmlElement CreatePropertyElement(XmlNode xmlTarget, string propertyName)
        {
            // This appends unconditionally, so calling it for an existing property adds a second
            // element of that name.
            return CreateChildElement(xmlTarget, propertyName);
        }

        /// <summary>
        /// Gibt einen Node zurck, der sich als PropertyElement versteht.
        /// </summary>
        public static XmlElement GetPropertyElement(XmlNode xmlParent, string propertyName)
        {
            return GetChildElement(xmlParent, propertyName);
        }

        /// <summary>
        /// Gibt eine Liste von Property-Elementen zurck.
        /// </summary>
        public static ICollection GetPropertyElements(XmlNode xmlParent, string propertyName)
        {
            return GetChildElements(xmlParent, propertyName);
        }

        public static XmlElement GetCreatePropertyElement(XmlNode xmlParent, string propertyName)
        {
            return GetCreateChildElement(xmlParent, propertyName);
        }

        public static string GetPropertyElementName(XmlNode xmlPropertyElement)
        {
            // The qualified Name, prefix included, is the property name, the same string
            // GetPropertyElement looks up.
            string name = xmlPropertyElement.Name;
            return name;
        }

        /// <summary>
        /// Entfernt ein PropertyElement aus dem Parent-Node.
        /// </summary>
        public static void RemovePropertyElement(XmlNode xmlParent, string propertyName)
        {
            // Only the first property element of that name is removed; any later duplicates stay.
            XmlElement propertyElement = GetPropertyElement(xmlParent, propertyName);
            if (propertyElement != null)
            {
                xmlParent.RemoveChild(propertyElement);
            }
        }

        public static void RenamePropertyElement(XmlNode xmlParent, string propertyNameOld, string propertyNameNew)
        {
            XmlElement propOld = GetPropertyElement(xmlParent, propertyNameOld);
            if (propOld != null)
            {
                // The new element is built through CreatePropertyElement, so a prefixed name gets
                // NameSpaceUri. It is then detached and put in the old element's place, so the
                // property keeps its position among its siblings.
                XmlElement propNew = CreatePropertyElement(xmlParent, propertyNameNew);
                xmlParent.RemoveChild(propNew);
                xmlParent.ReplaceChild(propNew, propOld);
                // Children are moved one at a time from the front. FirstChild is read again on
                // each pass because every RemoveChild shifts the list.
                while (propOld.FirstChild != null)
                {
                    XmlNode child = propOld.FirstChild;
                    propOld.RemoveChild(child);
                    propNew.AppendChild(child);
                }
                // Attributes are moved in the same way, leaving the old element empty and detached
                // from xmlParent.
                while (propOld.Attributes != null && propOld.Attributes.Count > 0)
                {
                    XmlAttribute att = propOld.Attributes[0];
                    propOld.Attributes.RemoveAt(0);
                    propNew.Attributes.Append(att);
                }
            }
        }

        /// <summary>
        /// Detaches a property element that has no child nodes and no attributes. The
        /// remaining-attribute count is fixed at zero, so any attribute at all (Value, Reader or
        /// another) keeps the element. The writers call this after clearing a value so an emptied
        /// property leaves no bare tag behind.
        /// </summary>
        private static void RemoveEmptyPropertyNode(XmlElement xmlProperty)
        {
            // wenn needed, remove empty property-Tag
            if (xmlProperty.ChildNodes != null && xmlProperty.ChildNodes.Count > 0)
            {
                return;
            }
            bool hasRemainingAttributes;
            if (xmlProperty.Attributes != null && xmlProperty.Attributes.Count > 0)
            {
                // remaining Reader="xx"
                int nRemainingAttributes = 0;
                hasRemainingAttributes = (nRemainingAttributes != xmlProperty.Attributes.Count);
                if (hasRemainingAttributes)
                {
                    return;
                }
            }
            // An element that is already detached is left as it is.
            XmlNode xmlParent = xmlProperty.ParentNode;
            if (xmlParent != null)
            {
                xmlParent.RemoveChild(xmlProperty);
            }
        }

        /// <summary>
        /// Applies the same rule to any element: it is removed from its parent only when it has
        /// neither children nor attributes.
        /// </summary>
        public static void RemoveEmptyNode(XmlElement xmlNode)
        {
            // wenn needed, remove empty property-Tag
            if (xmlNode.ChildNodes != null && xmlNode.ChildNodes.Count > 0)
            {
                return;
            }
            if (xmlNode.Attributes != null && xmlNode.Attributes.Count > 0)
            {
                return;
            }
            XmlNode xmlParent = xmlNode.ParentNode;
            if (xmlParent != null)
            {
                xmlParent.RemoveChild(xmlNode);
            }
        }

        /// <summary>
        /// Every value that is stored or compared passes through here, so equal objects always
        /// compare by the same text. The three model types are tested before the general Enum case,
        /// so if one of them is an enum its dedicated text wins over EnumUtil's name without
        /// spaces. All other values go to DataTypeUtil.
        /// </summary>
        public static string GetStringForObject(object pValue)
        {
            string result = null;
            if (pValue is AccessRights) {
                result = AccessRightsUtil.ToTextAccessRights((AccessRights)pValue);
            }
            else if (pValue is DefaultDelivery) {
                result = TextConvert.ModelToTextDefaultDeliveryMap[((DefaultDelivery)pValue)];
            }
            else if (pValue is VersioningBehaviour) {
                result = TextConvert.ModelToTextVersioningBehaviorMap[((VersioningBehaviour)pValue)];
            }
            else if (pValue is Enum)
            {
                result = EnumUtil.getNameWithoutSpaces((Enum)pValue);
            }
            else
            {
                result = DataTypeUtil.stringForObject(pValue);
            }
            return result;
        }

        /// <summary>
        /// This is the reverse of GetStringForObject, but the branch is chosen by the target Type
        /// rather than by the value, and IsAssignableFrom lets subtypes match too. In the last
        /// branch a null xmlValue gives null without calling DataTypeUtil; otherwise dt must be
        /// non-null, because its ToString() name is passed as the type.
        /// </summary>
        public static Object GetObjectFromString(string xmlValue, Type type, DataType dt)
        {
            Object result = null;
            if (typeof(AccessRights).IsAssignableFrom(type)) {
                result = AccessRightsUtil.ToModelAccessRights(xmlValue);
            } else if (typeof(DefaultDelivery).IsAssignableFrom(type)) {
                result = TextConvert.TextToModelDefaultDeliveryMap[xmlValue];            
            } else if (typeof(VersioningBehaviour).IsAssignableFrom(type)) {
                result = TextConvert.TextToModelVersioningBehaviorMap[xmlValue];        
            } else if (typeof(Enum).IsAssignableFrom(type)) {
                result = EnumUtil.forText(type, xmlValue);
            } else if (xmlValue != null) {
                result = DataTypeUtil.objectFromString(xmlValue, dt.ToString(), null);
            }
            return result;
        }

        /// <summary>
        /// Writes one property and tidies up afterwards. An unprefixed name with asText false
        /// becomes an attribute of xmlNode. A prefixed name, or any name with asText true, goes
        /// into a child property element named attributeName, either as its Value attribute or as
        /// its text.
        /// </summary>
        public static void SetProperty(XmlNode xmlNode, string attributeName, object attributeValue, bool asText)
        {
            // nordaza.dms:EntityTypeId is the element's own tag name and cannot be written. The
            // call only checks that the value equals xmlNode.Name, and throws ApplicationException
            // if it does not.
            if (attributeName.Equals("nordaza.dms:EntityTypeId") == true)
            {
                // hier wird der von uns gesuchte Tag als Property zurckgegeben.
                if (attributeValue.Equals(xmlNode.Name) != true)
                {
                    throw new System.ApplicationException("cannot set EntityTypeId as property, because it is the name of the xml tag!");
                }
                return;
            }
            string ns = NameSpace(attributeName);
            string name = BaseName(attributeName);
            string xmlAttValue = null;
            string xmlTagValue = null;
            string xmlText = null;
            // The existing property element is looked up before the storage form is chosen, so an
            // element from an earlier write is reused and rewritten rather than duplicated.
            XmlElement xmlProp = GetPropertyElement(xmlNode, attributeName);
            string value = GetStringForObject(attributeValue);

            // SetProperty(xmlNode, "nordaza.dms:RendermodeEx", "", true); ändert die Zeichenkodierung aus unbekannten Gründen
            // hier fehlen im darauffolgenden Teil ein asText = false, sodaß ein Value Attribute erzeugt wird,
            // SetProperty(xmlNode, "nordaza.dms:RendermodeEx", "", false); macht keine Probleme
            if (object.Equals(value, ""))
            {
                // As a result, an empty string written with asText true ends up as Value="" rather
                // than as empty text.
                if (asText)
                {
                    asText = false;
                }
            }

            if ((ns == null) && (asText == false))
            {
                // attribut - ohne namespace
                xmlAttValue = value;
            }
            else
            {
                // tag
                if ((attributeValue != null) && (xmlProp == null))
                {
                    // tag neu aufmachen!
                    xmlProp = CreatePropertyElement(xmlNode, attributeName);
                }
                if (asText)
                {
                    // Inhalt als Text des Nodes abspeichern?
                    xmlText = value;
                }
                else
                {
                    // Inhalt als XmlAttValue abspeichern?
                    xmlTagValue = value;
                }
            }
            {
                // This runs for every name. xmlAttValue is null unless the attribute form was
                // chosen, and SetAttributeValue documents that null removes the attribute. So an
                // attribute of the same name is cleared when the value moves into an element.
                SetAttributeValue(xmlNode, attributeName, xmlAttValue);
            }
            // Both the Value attribute and the text are reset so only the chosen form carries the
            // new value: the other form gets null, which removes Value, or no text. When the value
            // text is null, both are cleared and the element is removed if nothing else is left in
            // it.
            if (xmlProp != null)
            {
                SetAttributeValue(xmlProp, XmlAttValue, xmlTagValue);
                RemoveTextNodes(xmlProp);
                AddText(xmlProp, xmlText);
                RemoveEmptyPropertyNode(xmlProp);
            }
        }

        // ersetzt oldValue durch newValue - unabhngig davon, ob nun ein Attribut oder TextNode ist und wie gro die Schreibweise ist.
        public static bool ReplaceProperty(XmlNode xmlNode, string attributeName, object attValue, object newValue)
        {
            // For EntityTypeId, an old value that matches the tag name reports true although
            // nothing is changed.
            if (attributeName.Equals("nordaza.dms:EntityTypeId") == true)
            {
                // hier wird der von uns gesuchte Tag als Property zurckgegeben.
                if (attValue.Equals(xmlNode.Name) != true)
                {
                    throw new System.ApplicationException("cannot replace EntityTypeId as property, because it is the name of the xml tag!");
                }
                return true;
            }
            string ns = NameSpace(attributeName);
            string name = BaseName(attributeName);
            bool result = false;
            string val = GetStringForObject(attValue);
            string newVal = GetStringForObject(newValue);
            // Values are compared by their text, so an old and new value with the same text return
            // false without touching the node.
            if (object.Equals(val, newVal))
            {
                return result;
            }
            // The attribute is checked only for unprefixed names, matching where SetProperty
            // stores them.
            if (ns == null)
            {
                // attribut - ohne namespace
                string att = GetAttributeValue(xmlNode, attributeName);
                if (object.Equals(att, val))
                {
                    SetAttributeValue(xmlNode, attributeName, newVal);
                    result = true;
                }
            }
            // The property element is checked even after an attribute hit, so a value held in both
            // forms is replaced in both.
            XmlElement xmlProp = GetPropertyElement(xmlNode, attributeName);
            if (xmlProp != null)
            {
                string att = GetAttributeValue(xmlProp, XmlAttValue);
                if (object.Equals(att, val))
                {
                    SetAttributeValue(xmlProp, XmlAttValue, newVal);
                    result = true;
                }
                att = GetText(xmlProp);
                if (object.Equals(att, val))
                {
                    // An empty replacement is not written as text. If nothing has changed yet,
                    // Value="" is set instead; GetProperty reads that before the text, so the old
                    // text is masked rather than removed.
                    if (object.Equals(newVal, ""))
                    {
                        if (!result)
                        {
                            // setze ein Attribut Value=""
                            if (ns == null)
                            {
                                // attribut - ohne namespace
                                SetAttributeValue(xmlNode, attributeName, newVal);
                            }
                            else
                            {
                                SetAttributeValue(xmlProp, XmlAttValue, newVal);
                            }
                            result = true;
                        }
                    }
                    else
                    {
                        // den Text updaten!
                        RemoveTextNodes(xmlProp);
                        // A non-empty replacement replaces every text child of the element with
                        // the single new text.
                        AddText(xmlProp, newVal);
                        result = true;
                    }
                }
                // This runs whether or not anything matched, so an already empty property element
                // is removed as a side effect.
                RemoveEmptyPropertyNode(xmlProp);
            }
            return result;
        }

        /// <summary>
        /// Lookup order, where the first non-null result wins: the tag name for EntityTypeId; for
        /// unprefixed names, the attribute on xmlNode; then the property element's Value attribute;
        /// then its text. On &lt;Doc Name="A"&gt;&lt;Name Value="B"/&gt;&lt;/Doc&gt;,
        /// GetProperty(doc, "Name") gives "A", and it gives "B" only if the attribute is absent.
        /// </summary>
        public static string GetProperty(XmlNode xmlNode, string attributeName)
        {
            if (attributeName.Equals("nordaza.dms:EntityTypeId") == true)
            {
                // hier wird der von uns gesuchte Tag als Property zurckgegeben.
                return xmlNode.Name;
            }
            string ns = NameSpace(attributeName);
            string name = BaseName(attributeName);
            if (ns == null)
            {
                // attribut - ohne namespace
                string result = GetAttributeValue(xmlNode, attributeName);
                if (result != null)
                {
                    return result;
                }
            }
            // Prefixed names skip the attribute step and are found only as elements. List entries
            // are never returned here; GetPropertyValues adds them.
            XmlElement xmlProp = GetPropertyElement(xmlNode, attributeName);
            if (xmlProp != null)
            {
                string result = GetAttributeValue(xmlProp, XmlAttValue);
                if (result != null)
                {
                    return result;
                }
                // GetText joins all text and CDATA children, so a value split across several text
                // nodes comes back as one string.
                result = GetText(xmlProp);
                if (result != null)
                {
                    return result;
                }
            }
            return null;
        }

        /// <summary>
        /// Keys and values are both the name, so the dictionary works as a de-duplicating set. All
        /// attributes are taken, which in System.Xml includes xmlns declarations; child elements
        /// are taken only if IsPropertyElement accepts them.
        /// </summary>
        public static IDictionary<string, string> GetPropertyNames(XmlNode xmlNode)
        {
            IDictionary<string, string> results = new Dictionary<string, string>();
            // Attributes
            {

                XmlAttributeCollection atts = xmlNode.Attributes;
                if ((atts != null) && (atts.Count > 0))
                {
                    foreach (XmlNode attNode in atts)
                    {
                        if (!results.ContainsKey(attNode.Name))
                        {
                            results.Add(attNode.Name, attNode.Name);
                        }
                    }
                }
            }
            // Props in Elementen
            XmlNodeList childNodes = xmlNode.ChildNodes;
            if ((childNodes != null) && (childNodes.Count > 0))
            {
                foreach (XmlNode childNode in childNodes)
                {
                    if (childNode is XmlElement)
                    {
                        if (IsPropertyElement(childNode))
                        {
                            string name = GetPropertyElementName(childNode);
                            if (name != null)
                            {
                                // A name stored both as an attribute and as an element appears
                                // once.
                                if (!results.ContainsKey(name))
                                {
                                    results.Add(name, name);
                                }
                            }
                        }
                    }
                }
            }
            return results;
        }

        /// <summary>
        /// The single value comes first, then the list entries: for unprefixed "Reader", &lt;Reader
        /// Value="1"&gt;&lt;Value Value="2"/&gt;&lt;Value Value="3"/&gt;&lt;/Reader&gt; gives
        /// ["1","2","3"]. The result is null only when both are absent. It is an empty array when
        /// the property element has children but no Value entries and no single value.
        /// </summary>
        public static string[] GetPropertyValues(XmlNode xmlNode, string attName)
        {
            string result1 = GetProperty(xmlNode, attName);
            string[] result2 = GetListValues(xmlNode, attName);
            if (result1 == null)
            {
                return result2;
            }
            if (result2 == null)
            {
                string[] arr = new string[1];
                arr[0] = result1;
                result2 = arr;
                return result2;
            }
            string[] result = new string[result2.Length + 1];
            result[0] = result1;
            result2.CopyTo(result, 1);
            return result;
        }

        /// <summary>
        /// True when the value's text equals the single value or appears among the list entries.
        /// This is what lets GetChildElements filter on either form.
        /// </summary>
        public static bool HasPropertyValue(XmlNode xmlNode, string attName, object attValue)
        {
            string stringValue = GetStringForObject(attValue);
            string valu = GetProperty(xmlNode, attName);
            if (stringValue != null)
            {
                if (stringValue.Equals(valu))
                {
                    return true;
                }
                {
                    if (HasListValue(xmlNode, attName, attValue))
                    {
                        return true;
                    }
                }
            }
            else if ((valu == null) && !HasListValues(xmlNode, attName))
            {
                return true;
            }
            return false;
        }

        #endregion


        #region ListValues

        /*
         * Eine ListValue ist ein Element der Art
         * <PropertyName>
         * <Value Value="A"/>
         * <Value Value="B"/>
         * leere Values sind nicht zugelssig.
         * 
         * Factor:
         * <nordaza.dms:Factor>
         *  <nordaza.dms:Value Value="DilbertScotch"/>
         *  <nordaza.dms:Value Value="DilbertScotchSub"/>
         * </nordaza.dms:Factor> 
         * 
         * RootFolders:
         * <nordaza.iscan:RootFolders>
         * <nordaza.iscan:Value>AbtA</nordaza.iscan:Value>
         * <nordaza.iscan:Value>AbtC</nordaza.iscan:Value>
            */
        public static void SetListValues(XmlNode xmlNode, string attributeName, IList attributeValue, bool asText)
        {
            // Both public overloads cast to IEnumerable so the private overload does the work; a
            // null IList or Array arrives there as null.
            SetListValues(xmlNode, attributeName, (IEnumerable)attributeValue, asText);
        }

        public static void SetListValues(XmlNode xmlNode, string attributeName, Array attributeValue, bool asText)
        {
            SetListValues(xmlNode, attributeName, (IEnumerable)attributeValue, asText);
        }

        /// <summary>
        /// Replaces the whole list: existing Value entries are removed first, then one entry per
        /// item is appended in enumeration order, as an attribute or as text. A null sequence only
        /// clears the list. An empty one leaves a property element with no entries, which is then
        /// removed unless it holds something else.
        /// </summary>
        private static void SetListValues(XmlNode xmlNode, string attributeName, IEnumerable attributeValues, bool asText)
        {
            XmlElement xmlPropertyElement = GetPropertyElement(xmlNode, attributeName);
            if (xmlPropertyElement != null)
            {
                // GetChildElements returns its own ArrayList, so entries can be removed while
                // iterating it; iterating the live ChildNodes instead would shift under each
                // removal. Other children and the element's own Value attribute are kept.
                ICollection childValues = GetChildElements(xmlPropertyElement, XmlTagValue);
                if (childValues != null)
                    foreach (XmlElement xmlValue in childValues)
                        xmlPropertyElement.RemoveChild(xmlValue);
            }
            if (attributeValues != null)
            {
                if (xmlPropertyElement == null)
                {
                    xmlPropertyElement = CreatePropertyElement(xmlNode, attributeName);
                }
                foreach (Object childObj in attributeValues)
                {
                    XmlElement childValue = CreateChildElement(xmlPropertyElement, XmlTagValue);
                    if (asText)
                    {
                        AddText(childValue, GetStringForObject(childObj));
                    }
                    else
                    {
                        SetAttributeValue(childValue, XmlAttValue, GetStringForObject(childObj));
                    }
                }
            }
            if (xmlPropertyElement != null)
            {
                RemoveEmptyPropertyNode(xmlPropertyElement);
            }
        }

        /// <summary>
        /// Entries come back in document order, each taken from its Value attribute or else its
        /// text; an entry with neither gives a null slot. The result is null when there is no
        /// property element or it has no child nodes, and an empty array when it has children but
        /// no Value entries.
        /// </summary>
        public static string[] GetListValues(XmlNode xmlNode, string attributeName)
        {
            XmlElement xmlPropertyElement = GetPropertyElement(xmlNode, attributeName);
            if (xmlPropertyElement != null)
            {
                ICollection childValues = GetChildElements(xmlPropertyElement, XmlTagValue);
                if (childValues != null)
                {
                    string[] result = new string[childValues.Count];
                    int pos = 0;
                    foreach (XmlElement childValue in childValues)
                    {
                        string role = GetAttributeValue(childValue, XmlAttValue);
                        if (role==null) 
                            role= GetText(childValue);
                        result[pos++] = role;
                    }
                    return result;
                }
            }
            return null;
        }

        /// <summary>
        /// Uses the indexer, i.e. the first child element named "Value"; an entry with an empty
        /// value still counts.
        /// </summary>
        public static bool HasListValues(XmlNode xmlNode, string attributeName)
        {
            XmlElement xmlPropertyElement = GetPropertyElement(xmlNode, attributeName);
            if (xmlPropertyElement != null)
            {
                XmlNode childValue = xmlPropertyElement[XmlTagValue];
                if (childValue != null)
                {
                    return true;
                }
            }
            return false;
        }

        // setze den Wert value in der PropertyListe attName
        public static void SetListValue(XmlNode xmlNode, string attName, Object attValue, bool asText)
        {
            // Adds one entry unless an entry with the same text already exists, so the list
            // behaves as a set. Null throws ArgumentException.
            if (attValue == null)
            {
                throw new ArgumentException("null not allowed as list value!");
            }
            string attributeValue = GetStringForObject(attValue);
            // An empty string forces the attribute form, as in SetProperty.
            if (object.Equals(attributeValue, ""))
            {
                if (asText)
                {
                    asText = false;
                }
            }
            // The property element is created if missing, so it stays even when the value turns
            // out to be a duplicate.
            XmlElement xmlPropertyElement = GetCreatePropertyElement(xmlNode, attName);
            ICollection childValues = GetChildElements(xmlPropertyElement, XmlTagValue);
            if (childValues != null)
            {
                foreach (XmlElement childValue in childValues)
                {
                    String att = GetAttributeValue(childValue, XmlAttValue);
                    // An entry whose Value attribute equals the text is kept; with asText true it
                    // is converted to a text entry and its attribute removed.
                    if (att != null && object.Equals(attributeValue, att))
                    {
                        if (asText)
                        {
                            // ists bis hierher gekommen mach aus dem Attribute-Value einen TextNode!
                            RemoveTextNodes(childValue);
                            AddText(childValue, attributeValue);
                            SetAttributeValue(childValue, XmlAttValue, null);
                        }
                        return;
                    }
                    att = GetText(childValue);
                    // An entry holding the value as text is converted to the attribute form when
                    // asText is false. In both cases no second entry is added.
                    if (object.Equals(attributeValue, att))
                    {
                        if (!asText)
                        {
                            // ists bis hierher gekommen mach aus dem TextNode ein Attribute-Value!
                            SetAttributeValue(childValue, XmlAttValue, attributeValue);
                            RemoveTextNodes(childValue);
                        }
                        return;
                    }
                }
            }
            // The new entry's tag is XmlAttValue, whose string equals XmlTagValue, so the
            // Value-entry lookups find it again.
            XmlElement childValue2 = CreateChildElement(xmlPropertyElement, XmlAttValue);
            if (asText)
            {
                AddText(childValue2, attributeValue);
            }
            else
            {
                SetAttributeValue(childValue2, XmlAttValue, attributeValue);
            }
        }

        /// <summary>
        /// Compares the text against each entry's Value attribute, or its text when the attribute
        /// is absent. Null attValue throws.
        /// </summary>
        public static bool HasListValue(XmlNode xmlNode, string attName, Object attValue)
        {
            if (attValue == null)
            {
                throw new ArgumentException("null not allowed as list value!");
            }
            string attributeValue = GetStringForObject(attValue);
            XmlNode xmlPropertyElement = GetPropertyElement(xmlNode, attName);
            if (xmlPropertyElement != null)
            {
                ICollection childValues = GetChildElements(xmlPropertyElement, XmlTagValue);
                if (childValues != null)
                {
                    foreach (XmlElement childValue in childValues)
                    {
                        string att = GetAttributeValue(childValue, XmlAttValue);
                        if (att == null)
                        {
                            att = GetText(childValue);
                        }
                        if (object.Equals(attributeValue, att))
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        public static void RemoveListValue(XmlNode xmlNode, string attName, Object attValue)
        {
            // Removal is a replacement with null; ReplaceListValue then detaches every entry
            // holding that text.
            ReplaceListValue(xmlNode, attName, attValue, null);
        }

        /// <summary>
        /// Rewrites every entry whose Value attribute or text equals the old text, not just the
        /// first. Returns false at once when the old and new texts are equal. When newVal is null,
        /// matching entries are removed.
        /// </summary>
        public static bool ReplaceListValue(XmlNode xmlNode, string attName, Object attValue, Object newValue)
        {
            bool result = false;
            if (attValue == null)
            {
                throw new ArgumentException("null not allowed as list value!");
            }
            string val = GetStringForObject(attValue);
            string newVal = GetStringForObject(newValue);
            if (object.Equals(val, newVal))
            {
                return result;
            }
            XmlElement xmlPropertyElement = GetPropertyElement(xmlNode, attName);
            if (xmlPropertyElement != null)
            {
                // The returned ArrayList is a separate snapshot, so entries can be removed during
                // this loop.
                ICollection childValues = GetChildElements(xmlPropertyElement, XmlTagValue);
                if (childValues != null)
                {
                    foreach (XmlElement childValue in childValues)
                    {
                        string att = GetAttributeValue(childValue, XmlAttValue);
                        if (object.Equals(att, val))
                        {
                            if (newVal == null)
                            {
                                xmlPropertyElement.RemoveChild(childValue);
                                result = true;
                            }
                            else
                            {
                                SetAttributeValue(childValue, XmlAttValue, newVal);
                                result = true;
                            }
                        }
                        // The text check runs even after the attribute branch, so an entry holding
                        // the old value in both forms is handled for each form.
                        att = GetText(childValue);
                        if (object.Equals(att, val))
                        {
                            if (object.Equals(newVal, ""))
                            {
                                // As in ReplaceProperty, an empty replacement of text becomes
                                // Value="" only when nothing has changed yet. GetListValues and
                                // HasListValue read the attribute first, so the entry then reads
                                // as empty.
                                if (!result)
                                {
                                    // setze ein Attribut Value=""
                                    SetAttributeValue(childValue, XmlAttValue, newVal);
                                    result = true;
                                }
                            }
                            else if (newVal == null)
                            {
                                // An entry already removed by the attribute branch has no parent;
                                // XmlNode.RemoveChild throws for a node that is not its child, so
                                // the removal is skipped but still counted.
                                if (childValue.ParentNode != null)
                                {
                                    xmlPropertyElement.RemoveChild(childValue);
                                }
                                result = true;
                            }
                            else
                            {
                                // den Text updaten!
                                RemoveTextNodes(childValue);
                                AddText(childValue, newVal);
                                result = true;
                            }
                        }
                    }
                }
                // The property element is pruned only after a change, and only if it is left fully
                // empty.
                if (result)
                {
                    RemoveEmptyPropertyNode(xmlPropertyElement);
                }
            }
            return result;
        }

        #endregion


        #region FindXml
        /// <summary>
        /// Versucht ein XmlDocument zu laden.
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        public static XmlDocument FindXmlDocument(string filename)
        {
            // Tries three places in order, and the first hit wins: the name as given, with
            // relative names resolved against the current directory; then the executing assembly's
            // directory; then the application base directory. For an absolute filename,
            // Path.Combine returns it unchanged, so all three steps try the same file.
            XmlDocument xmlDoc = null;

            // 0) hat es schon geklappt?
            if (xmlDoc == null)
            {
                // 1) der angegebene Name
                xmlDoc = TryLoadXmlTemplate(filename);
            }
            if (xmlDoc == null)
            {
                // 2) der verzeichnisbasierte Name
                string location = System.Reflection.Assembly.GetExecutingAssembly().Location;
                string path = Path.GetDirectoryName(location);
                string locFile = Path.Combine(path, filename);
                xmlDoc = TryLoadXmlTemplate(locFile);
            }
            if (xmlDoc == null)
            {
                // 3) und schlielich im Anwendungsverzeichnis
                string localFile = System.AppDomain.CurrentDomain.BaseDirectory;
                string locFile = Path.Combine(localFile, filename);
                // Unlike the first two steps, this one loads without an existence check, so the
                // outcome for a missing file is whatever XmlUtil.LoadXmlFromFile does.
                xmlDoc = XmlUtil.LoadXmlFromFile(locFile);
            }
            return xmlDoc;
        }

        /// <summary>
        /// Returns null when the file does not exist, and also when FileNotFoundException is thrown
        /// despite the check. Any other error from loading, such as malformed XML, reaches the
        /// caller.
        /// </summary>
        private static XmlDocument TryLoadXmlTemplate(string filepath)
        {
            try
            {
                FileInfo fi = new FileInfo(filepath);
                if (fi.Exists)
                {
                    return XmlUtil.LoadXmlFromFile(filepath);
                }
                return null;
            }
            catch(FileNotFoundException)
            {
                return null;
            }

        }
        #endregion

        #region Version

        /// <summary>
        /// Writer has no prefix, so it becomes an attribute of the Version element, and the readers
        /// become a Reader list. Writer "2.0" with readers {"1.0","2.0"} gives &lt;Version
        /// Writer="2.0"&gt;&lt;Reader&gt;&lt;Value Value="1.0"/&gt;&lt;Value
        /// Value="2.0"/&gt;&lt;/Reader&gt;&lt;/Version&gt;, using each string's GetStringForObject
        /// text. An existing Version element is reused and its Reader list replaced.
        /// </summary>
        public static void SetVersionInfo(XmlNode xmlRoot, string writerVersion, string[] readerVersions)
        {
            XmlNode versionNode = GetCreateChildElement(xmlRoot, XmlTagVersion);
            SetProperty(versionNode, XmlAttWriter, writerVersion, false);
            SetListValues(versionNode, XmlAttReader, readerVersions, false);
        }

        /// <summary>
        /// When there is no Version element, both outputs are set to null.
        /// </summary>
        public void GetVersionInfo(XmlNode xmlRoot, ref string writerVersion, ref string[] readerVersions)
        {
            // Reads back what SetVersionInfo writes. Unlike CheckVersionInfo, it never adds a
            // Version element.
            XmlNode versionNode = GetChildElement(xmlRoot, XmlTagVersion);
            if (versionNode == null)
            {
                writerVersion = null;
                readerVersions = null;
                return;
            }
            writerVersion = GetProperty(versionNode, XmlAttWriter);
            readerVersions = GetListValues(versionNode, XmlAttReader);
        }

        /// <summary>
        /// Returns true when the stored Writer is one of writerVersions, or when readerVersion is
        /// in the stored Reader list. For example, Writer "2.0" with readers {"1.0","2.0"} accepts
        /// writers {"3.0"} with reader "1.0". GetCreateChildElement appends an empty Version
        /// element when none exists, so this check can change the document.
        /// </summary>
        public static bool CheckVersionInfo(XmlNode xmlRoot, string[] writerVersions, string readerVersion)
        {
            XmlNode versionNode = GetCreateChildElement(xmlRoot, XmlTagVersion);
            if ((writerVersions != null) && (writerVersions.Length > 0))
            {
                string writer = GetProperty(versionNode, XmlAttWriter);
                if (writer != null)
                {
                    foreach (string pWriter in writerVersions)
                    {
                        if (writer.Equals(pWriter))
                        {
                            return true;
                        }
                    }
                }
            }
            if (readerVersion != null)
            {
                string[] readers = GetListValues(versionNode, XmlAttReader);
                if ((readers != null) && (readers.Length > 0))
                {
                    foreach (string pReader in readers)
                    {
                        if (object.Equals(pReader, readerVersion))
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        #endregion

        #region TextNode

        /// <summary>
        /// Only nodes of type Text are removed; CDATA sections, whitespace nodes and elements stay.
        /// Matches are collected first because ChildNodes is live and would shift under removal.
        /// </summary>
        public static void RemoveTextNodes(XmlNode xmlNode)
        {
            XmlNodeList childNodes = xmlNode.ChildNodes;
            if ((childNodes != null) && (childNodes.Count > 0))
            {
                IList removeChildNodes = new ArrayList();
                foreach (XmlNode childNode in childNodes)
                {
                    if (XmlNodeType.Text.Equals(childNode.NodeType))
                    {
                        removeChildNodes.Add(childNode);
                    }
                }
                foreach (XmlNode childRemoveNode in removeChildNodes)
                {
                    xmlNode.RemoveChild(childRemoveNode);
                }
            }
        }

        /// <summary>
        /// Null text adds nothing. The text node is created by the node's own document so it can be
        /// appended there.
        /// </summary>
        public static void AddText(XmlNode xmlNode, string text)
        {
            if (text != null)
            {
                XmlNode childText = CafeXmlUtil.GetDocument(xmlNode).CreateTextNode(text);
                xmlNode.AppendChild(childText);
            }
        }

        /// <summary>
        /// Joins every XmlText child in order and skips elements and whitespace nodes.
        /// XmlCDataSection derives from XmlText, so CDATA content is included. isFirst records
        /// whether any text child was found, so null means no text at all rather than empty text.
        /// </summary>
        public static string GetText(XmlNode xmlNode)
        {
            XmlNodeList childNodes = xmlNode.ChildNodes;
            if ((childNodes != null) && (childNodes.Count > 0))
            {
                StringBuilder sb = new StringBuilder();
                bool isFirst = true;
                foreach (XmlNode textNode in childNodes)
                {
                    if (textNode is XmlText)
                    {
                        sb.Append(textNode.Value);
                        isFirst = false;
                    }
                }
                if (!isFirst)
                {
                    return sb.ToString();
                }
            }
            return null;
        }

        /// <summary>
        /// Same scan as GetText, restricted to CDATA sections; null when there are none.
        /// </summary>
        public static string GetCDataSection(XmlNode xmlNode)
        {
            XmlNodeList childNodes = xmlNode.ChildNodes;
            if ((childNodes != null) && (childNodes.Count > 0))
            {
                StringBuilder sb = new StringBuilder();
                bool isFirst = true;
                foreach (XmlNode textNode in childNodes)
                {
                    if (textNode is XmlCDataSection)
                    {
                        sb.Append(textNode.Value);
                        isFirst = false;
                    }
                }
                if (!isFirst)
                {
                    return sb.ToString();
                }
            }
            return null;
        }

        #endregion

        #region redirect to Cafe

        public static String GetAttributeValue(XmlNode xmlNode, string attributeName)
        {
            // The lookup is left to XmlUtil with the name only; unlike SetAttributeValue, no
            // namespace URI is passed.
            return XmlUtil.GetAttributeValue(xmlNode, attributeName);
        }

        // Setzt einen Attribut-Namen room auf den Wert value.
        // ist der Wert null, so wird das Attribut entfernt.
        public static void SetAttributeValue(XmlNode xmlNode, string attributeName, Object attributeValue)
        {
            // A prefixed name is written with NameSpaceUri, binding its prefix to that one URI.
            if (NameSpace(attributeName) != null)
            {
                XmlUtil.SetAttributeValue(xmlNode, attributeName, attributeValue, NameSpaceUri);
            }
            else
            {
                XmlUtil.SetAttributeValue(xmlNode, attributeName, attributeValue);
            }
        }
        #endregion

        #region variables
        /// <summary>
        /// One URI serves every prefix, so names created here with nordaza.dms or nordaza.iscan
        /// prefixes share a namespace and differ only by prefix.
        /// </summary>
        public static string NameSpaceUri
        {
            get
            {
                return "http://dms.example/CustClient/CUSTLIB/Transport.xsd";
            }
        }
        #endregion

        #region set operations

        public static bool SetsAreEqual(IEnumerable enm1, IEnumerable enm2)
        {
            return SetsAreEqual(enm1, enm2, null);
        }

        /// <summary>
        /// Afterwards diff maps each item to false (only in enm1), true (only in enm2) or null (in
        /// both), and the sets are equal when every key ends up null. Tracing {a,b} against {b,a}
        /// gives two nulls, c1=2 and Count=2, so true. {a} against {a,c} gives a:null and c:true,
        /// c1=1 and Count=2, so false.
        /// </summary>
        public static bool SetsAreEqual(IEnumerable enm1, IEnumerable enm2, IDictionary diff)
        {
            if (diff == null)
            {
                // With the default Hashtable a null item throws, because Hashtable rejects null
                // keys.
                diff = new Hashtable();
            }
            foreach (Object o in enm1)
            {
                // Duplicates within enm1 collapse into one key.
                diff[o]=false;
            }
            int c1 = 0;
            foreach (Object o in enm2)
            {
                // A missing key reads as null from a Hashtable. A repeated item of enm2 finds null
                // (already matched) or true, and is ignored, so {a} against {a,a} is true.
                Object d=diff[o];
                if (object.Equals(d, false))
                {
                    diff[o]=null; // doppelte nicht erlaubt
                    c1++;
                } else if (!diff.Contains(o))
                {
                    diff[o]=true; 
                }
            }
            // Entries already in a caller-supplied diff add to diff.Count, so it must start empty
            // for the result to mean set equality.
            return (c1==diff.Count);
        }


        #endregion
    }
}

/*
 * Reads an entity type's description from an XML element and either applies it to a model entity
 * type or compares the two without changing the model. The Parse methods write XML values into the
 * entity type, its primitive descriptors and its index definitions, and return false when some
 * value could not be applied. The matching Check methods walk the same XML, leave the model
 * untouched and return false on any difference, appending details to an optional preview list.
 * ParseXml and CheckXml run the base TypeXmlParser pass first and then the descriptor and index
 * steps. The ParsePropertiesXml and CheckPropertiesXml overrides add the entity-type properties to
 * the base property pass, and DmsXmlMsg is the record some checks put in the preview list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

using AlraVia.Cafe.Model;
using AlraVia.Customization.Lib.Impl;
using AlraVia.Customization.Model;
using AlraVia.Customization.Model.DataDict;
using AlraVia.Customization.Model.UserManagement;
using AlraVia.Customization.Lib.Util;
using AlraVia.ExceptionHandling;


namespace AlraVia.Customization.Services.Adc
{
    /// <summary>
    /// Entity-type parser built on TypeXmlParser; besides the entries it adds to the inherited
    /// specialProperty table it keeps no state of its own, and it resolves property types through
    /// the customizationModel held by the base class.
    /// </summary>
    class EntityTypeXmlParser : TypeXmlParser
    {
        public EntityTypeXmlParser(IUserInfo userInfo, ICustomizationModel customizationModel)
            : base(userInfo, customizationModel)
        {
            // Registers the two entity-type property names, each mapped to itself, in the
            // specialProperty table inherited from TypeXmlParser; ParseEntityTypePropertiesXml and
            // CheckEntityTypePropertiesXml read these same two names.
            specialProperty["nordaza.dms:AnnotationRendition"] = "nordaza.dms:AnnotationRendition";
            specialProperty["nordaza.dms:DefaultDelivery"] = "nordaza.dms:DefaultDelivery";
        }

        // set the entityTypeType specific properties
        // return false if an Xml value cannot be set
        protected virtual bool ParseEntityTypePropertiesXml(IEntityType entityType, XmlNode xmlNode)
        {
            // A value is written only when the XML holds it and it differs from the current one,
            // and then only if the user has ReadWrite rights on the entity type. An equal value
            // needs no right. A missing right makes the method return false, but the remaining
            // property and the default ACL are still processed.
            object value;
            bool propertiesSet = true;
            object propValue;

            // On a null result the property is left unchanged; otherwise the parsed object is an
            // AnnotationRendition, so Equals compares it with the boxed current value by enum
            // value.
            value = ModelXmlParser.ParsePropertyValueXml("nordaza.dms:AnnotationRendition", (DataType)DataType.Text, false, typeof(AnnotationRendition), xmlNode);
            if (value != null)
            {
                propValue = entityType.AnnotationRendition;
                if (!value.Equals(propValue))
                {
                    if (entityType.UserHasRight(AccessRights.ReadWrite))
                    {
                        entityType.AnnotationRendition = (AnnotationRendition)value;
                    }
                    else
                    {
                        propertiesSet = false;
                    }
                }
            }

            value = ModelXmlParser.ParsePropertyValueXml("nordaza.dms:DefaultDelivery", (DataType)DataType.Text, false, typeof(DefaultDelivery), xmlNode);
            if (value != null)
            {
                propValue = entityType.DefaultDelivery;
                if (!value.Equals(propValue))
                {
                    if (entityType.UserHasRight(AccessRights.ReadWrite))
                    {
                        entityType.DefaultDelivery = (DefaultDelivery)value;
                    }
                    else
                    {
                        propertiesSet = false;
                    }
                }
            }

            // The default ACL section is handed to EntityXmlParser.UpdateAclFromXml with
            // isDefaultAcl set to true, and a false return from it marks the whole call as not
            // fully applied.
            XmlNode xmlSection = DmsXml.GetChildElement(xmlNode, ImplConstants.XmlTagDefaultACL);
            if (xmlSection != null)
            {
                IACL defaultACL = entityType.DefaultACL;
                if (!EntityXmlParser.UpdateAclFromXml(entityType, /*isDefaultAcl*/true, xmlSection))
                {
                    propertiesSet = false;
                }
            }

            return propertiesSet;
        }

        // update entityType-specific Xml tags so that they are consistent with the entityType
        // return false if an Xml value cannot be set
        protected virtual bool CheckEntityTypePropertiesXml(IEntityType entityType, XmlNode xmlNode, IList previewList)
        {
            // Mirrors ParseEntityTypePropertiesXml without writing anything. Each differing value
            // is recorded as a DmsXmlMsg holding the XML value as Expected and the model value as
            // Was. The method keeps going after a mismatch so the preview list collects every
            // difference; with a null previewList only the boolean result is produced.
            bool consistentProperties = true;
            object value = ModelXmlParser.ParsePropertyValueXml("nordaza.dms:AnnotationRendition", (DataType)DataType.Text, false, typeof(AnnotationRendition), xmlNode);
            object propValue;
            if (value != null)
            {
                propValue = entityType.AnnotationRendition;
                if (!value.Equals(propValue))
                {
                    if (null != previewList)
                    {
                        previewList.Add(new DmsXmlMsg(xmlNode, "nordaza.dms:AnnotationRendition", value, propValue));
                    }
                    consistentProperties = false;
                }
            }

            value = ModelXmlParser.ParsePropertyValueXml("nordaza.dms:DefaultDelivery", (DataType)DataType.Text, false, typeof(DefaultDelivery), xmlNode);
            if (value != null)
            {
                propValue = entityType.DefaultDelivery;
                if (!value.Equals(propValue))
                {
                    if (null != previewList)
                    {
                        previewList.Add(new DmsXmlMsg(xmlNode, "nordaza.dms:DefaultDelivery", value, propValue));
                    }
                    consistentProperties = false;
                }
            }

            // The default ACL is compared by EntityXmlParser.CompareAclWithXml, which also
            // receives the preview list, and a false return marks the entity type as inconsistent.
            XmlNode xmlSection = DmsXml.GetChildElement(xmlNode, ImplConstants.XmlTagDefaultACL);
            if (xmlSection != null)
            {
                IACL defaultACL = entityType.DefaultACL;
                if (!EntityXmlParser.CompareAclWithXml(defaultACL, /*isDefaultAcl*/true, xmlSection, previewList))
                {
                    consistentProperties = false;
                }
            }

            return consistentProperties;
        }

        // parse PropertyDescriptors
        // returns false when a PropertyDescriptors cannot be set according to the xml file
        protected virtual bool ParsePropertyDescriptorsXml(IEntityType entityType, XmlNode xmlNode)
        {
            // Each PrimitiveDescriptor element is matched to the entity type's descriptor by its
            // PropertyTypeId. An unknown property type makes the result false and that element is
            // skipped; a missing descriptor is created; then each XML value that differs
            // overwrites the descriptor's value. Unlike ParseEntityTypePropertiesXml, no user
            // right is checked before these writes.
            bool propertiesSet = true;
            object value, oldValue;
            XmlElement xmlSection = DmsXml.GetChildElement(xmlNode, ImplConstants.XmlTagPrimitiveDescriptors);
            if (xmlSection != null)
            {
                // for each xml node with a PropertyDescriptor child node
                ICollection reference = DmsXml.GetChildElements(xmlSection, ImplConstants.XmlTagPrimitiveDescriptor);
                if (reference != null && reference.Count > 0)
                {
                    foreach (XmlElement node in reference)
                    {
                        // this node must have a PropertyType ChildElement
                        value = ModelXmlParser.ParsePropertyValueXml("nordaza.dms:PropertyTypeId", (DataType)DataType.String, false, typeof(string), node);
                        IPrimitiveDescriptor primitiveDescriptor = (IPrimitiveDescriptor)entityType.PrimitiveDescriptors.GetItemByIdentifier((string)value);

                        // The property type is resolved through the EditContext; the descriptor
                        // found just above is used only once the type is known to exist.
                        IPropertyType propType = customizationModel.EditContext.GetTypeByIdentifier((string)value) as IPropertyType;
                        if (null == propType)
                        {
                            propertiesSet = false;
                            continue;
                        }

                        // A new descriptor starts as Open, DeclaredOnCreation and not mandatory,
                        // and these defaults stay unless the XML below supplies its own values.
                        // After the Add, the Loaded flag on the "PrimitiveDescriptors" attribute
                        // is set to true.
                        if (null == primitiveDescriptor)
                        {
                            primitiveDescriptor = entityType.CreatePrimitiveDescriptor(propType);
                            primitiveDescriptor.Accessibility = Accessibility.Open;
                            primitiveDescriptor.VersioningBehaviour = VersioningBehaviour.DeclaredOnCreation;
                            primitiveDescriptor.IsMandatory = false;
                            entityType.PrimitiveDescriptors.Add(primitiveDescriptor);

                            IModelItemAttribute primitiveDescriptorAttribute = entityType.Attributes["PrimitiveDescriptors"];
                            primitiveDescriptorAttribute.Loaded = true;
                        }

                        // now copy the properties to the PrimitiveDescriptor
                        value = ModelXmlParser.ParsePropertyValueXml("nordaza.dms:Accessibility", (DataType)DataType.Text, false, typeof(Accessibility), node);
                        if (value != null)
                        {
                            oldValue = primitiveDescriptor.Accessibility;
                            if (!value.Equals(oldValue))
                            {
                                primitiveDescriptor.Accessibility = (Accessibility)value;
                            }
                        }

                        // The default value is parsed with the property type's own DataType and
                        // IsMultivalue and with no target type, which is why the property type has
                        // to be resolved before this point.
                        value = ModelXmlParser.ParsePropertyValueXml("nordaza.dms:DefaultValue", propType.DataType, propType.IsMultivalue, null, node);
                        if (value != null)
                        {
                            oldValue = primitiveDescriptor.DefaultValue;
                            if (!value.Equals(oldValue))
                            {
                                primitiveDescriptor.DefaultValue = (Object)value;
                            }
                        }

                        value = ModelXmlParser.ParsePropertyValueXml("nordaza.dms:Mandatory", (DataType)DataType.Boolean, false, typeof(bool), node);
                        if (value != null)
                        {
                            oldValue = primitiveDescriptor.IsMandatory;
                            if (!value.Equals(oldValue))
                            {
                                primitiveDescriptor.IsMandatory = (bool)value;
                            }
                        }

                        value = ModelXmlParser.ParsePropertyValueXml("nordaza.dms:VersioningBehaviour", (DataType)DataType.Text, false, typeof(VersioningBehaviour), node);
                        if (value != null)
                        {
                            oldValue = primitiveDescriptor.VersioningBehaviour;
                            if (!value.Equals(oldValue))
                            {
                                primitiveDescriptor.VersioningBehaviour = (VersioningBehaviour)value;
                            }
                        }
                    }
                }
            }
            return propertiesSet;
        }

        // returns false if any PropertyDescriptors do not conform to the xml file
        protected virtual bool CheckPropertyDescriptorsXml(IEntityType entityType, XmlNode xmlNode, IList previewList)
        {
            // Reports differences without changing the model. Unlike CheckEntityTypePropertiesXml,
            // each difference here is added to the preview list as two entries, the property name
            // string followed by the XML element, so a preview list may hold both DmsXmlMsg
            // objects and such pairs.
            bool consistentProperties = true;
            object value, entityValue;
            XmlElement xmlSection = DmsXml.GetChildElement(xmlNode, ImplConstants.XmlTagPrimitiveDescriptors);
            if (xmlSection != null)
            {
                ICollection reference = DmsXml.GetChildElements(xmlSection, ImplConstants.XmlTagPrimitiveDescriptor);
                if (reference != null && reference.Count > 0)
                {
                    // for each xml node with a PropertyDescriptor child node
                    foreach (XmlElement node in reference)
                    {
                        // this node must have a PropertyType ChildElement
                        value = ModelXmlParser.ParsePropertyValueXml("nordaza.dms:PropertyTypeId", (DataType)DataType.String, false, typeof(string), node);
                        // This check resolves the type through DataDictionary, whereas parsing
                        // uses EditContext. If the identifier is unknown, propType is null here,
                        // and the descriptor is reported below without comparing its values.
                        IPropertyType propType = customizationModel.DataDictionary.GetPrimitiveTypeByIdentifier((string)value);
                        IPrimitiveDescriptor primitiveDescriptor = (IPrimitiveDescriptor)entityType.PrimitiveDescriptors.GetItemByIdentifier((string)value);

                        // A descriptor that is missing from the model, or whose property type is
                        // unknown, is reported as a whole. Its individual values are not compared.
                        if (null == primitiveDescriptor || null == propType)
                        {
                            if (null != previewList)
                            {
                                previewList.Add("nordaza.dms:PropertyTypeId");
                                previewList.Add(node);
                            }
                            consistentProperties = false;
                            continue;
                        }
                        // now compare the properties to the PrimitiveDescriptor
                        value = ModelXmlParser.ParsePropertyValueXml("nordaza.dms:Accessibility", (DataType)DataType.Text, false, typeof(Accessibility), node);
                        if (value != null)
                        {
                            entityValue = primitiveDescriptor.Accessibility;
                            if (!value.Equals(entityValue))
                            {
                                if (null != previewList)
                                {
                                    previewList.Add("nordaza.dms:Accessibility");
                                    previewList.Add(node);
                                }
                                consistentProperties = false;
                            }
                        }

                        // Reached only when propType is non-null, so its DataType and IsMultivalue
                        // can be used to parse the XML default value the same way
                        // ParsePropertyDescriptorsXml does.
                        value = ModelXmlParser.ParsePropertyValueXml("nordaza.dms:DefaultValue", propType.DataType, propType.IsMultivalue, null, node);
                        if (value != null)
                        {
                            entityValue = primitiveDescriptor.DefaultValue;
                            if (!value.Equals(entityValue))
                            {
                                if (null != previewList)
                                {
                                    previewList.Add("nordaza.dms:DefaultValue");
                                    previewList.Add(node);
                                }
                                consistentProperties = false;
                            }
                        }

                        value = ModelXmlParser.ParsePropertyValueXml("nordaza.dms:Mandatory", (DataType)DataType.Boolean, false, typeof(bool), node);
                        if (value != null)
                        {
                            entityValue = primitiveDescriptor.IsMandatory;
                            if (!value.Equals(entityValue))
                            {
                                if (null != previewList)
                                {
                                    previewList.Add("nordaza.dms:Mandatory");
                                    previewList.Add(node);
                                }
                                consistentProperties = false;
                            }
                        }

                        value = ModelXmlParser.ParsePropertyValueXml("nordaza.dms:VersioningBehaviour", (DataType)DataType.Text, false, typeof(VersioningBehaviour), node);
                        if (value != null)
                        {
                            entityValue = primitiveDescriptor.VersioningBehaviour;
                            if (!value.Equals(entityValue))
                            {
                                if (null != previewList)
                                {
                                    previewList.Add("nordaza.dms:VersioningBehaviour");
                                    previewList.Add(node);
                                }
                                consistentProperties = false;
                            }
                        }
                    }
                }
            }
            return consistentProperties;
        }

        // parses the "IndexDefinitions" element.  The structure of an "IndexDefinitions" element is:
        //    <IndexDefinitions>
        //      <IndexDefinition>
        //        <Identifier>..</Identifier>
        //        <IndexType>..</IndexType>
        //        <IndexPropertyDescriptor>
        //          <PropertyTypeId>..</PropertyTypeId>
        //          <SortDirection>0/1</SortDirection>
        //          <CaseInsensitiveSearchable>0/1</CaseInsensitiveSearchable>
        //        </IndexPropertyDescriptor>
        //      </IndexDefinition>
        //    </IndexDefinitions>
        // return false if the indexes are not set according to the xml files
        protected virtual bool ParseIndexDefinitionsXml(IEntityType entityType, XmlNode xmlNode)
        {
            // The IndexDefinition elements are treated as the full set of the entity type's own
            // indexes. Each element builds a fresh definition, which replaces an existing one with
            // the same identifier only when checkIndexEquivalence finds them different.
            // Non-inherited indexes absent from the XML are removed. All changes are queued in the
            // three lists and applied only after the loops.
            bool propertiesSet = true;
            object value;
            XmlElement xmlSection = DmsXml.GetChildElement(xmlNode, ImplConstants.XmlTagIndexDefinitions);
            if (xmlSection != null)
            {
                // for each xml node with a IndexDefinition child node
                ICollection reference = DmsXml.GetChildElements(xmlSection, ImplConstants.XmlTagIndexDefinition);
                if (reference != null && reference.Count > 0)
                {
                    List<string> identifiersOfParsedIndices = new List<string>();
                    List<IIndexDefinition> modifiedIndices = new List<IIndexDefinition>();
                    List<IIndexDefinition> indicesToBeRemoved = new List<IIndexDefinition>();

                    foreach (XmlElement node in reference)
                    {
                        // parse identifier and indexType
                        value = ModelXmlParser.ParsePropertyValueXml("nordaza.dms:IndexId", (DataType)DataType.String, false, typeof(string), node);
                        string indexId = (string)value;
                        identifiersOfParsedIndices.Add(indexId);

                        // A new definition object is built for every XML element, even when an
                        // identical index already exists, and it reaches the entity type only if
                        // it ends up in modifiedIndices. IndexType starts as Unique and is
                        // replaced only by a parsed IndexType element.
                        IIndexDefinition indexDefinition = entityType.CreateIndexDefinition(indexId);

                        // indexType has a default value
                        indexDefinition.IndexType = IndexType.Unique;

                        value = ModelXmlParser.ParsePropertyValueXml("nordaza.dms:IndexType", (DataType)DataType.Text, false, typeof(IndexType), node);
                        if (value != null)
                        {
                            indexDefinition.IndexType = (IndexType)value;
                        }

                        // Reusing xmlSection for the per-index child does not disturb the outer
                        // loop, which iterates the collection already held in reference.
                        xmlSection = DmsXml.GetChildElement(node, ImplConstants.XmlTagIndexPropertyDescriptors);
                        if (xmlSection != null)
                        {
                            ICollection reference2 = DmsXml.GetChildElements(xmlSection, ImplConstants.XmlTagIndexPropertyDescriptor);
                            // Index Properties should only be populated once
                            // if one of these lists are currently populated, it shouldn't be necessary to change them
                            if (reference2 != null && reference2.Count > 0 && indexDefinition.IndexPropertyDescriptors.Count <= 0)
                            {
                                foreach (XmlElement node2 in reference2)
                                {
                                    // this node must have a valid PropertyTypeId
                                    value = ModelXmlParser.ParsePropertyValueXml("nordaza.dms:PropertyTypeId", (DataType)DataType.String, false, typeof(string), node2);
                                    // An unknown property type sets the result to false and its
                                    // element is left out, so the new index gets fewer descriptors
                                    // than the XML lists and may then fail the count check against
                                    // an existing index.
                                    IPropertyType propType = customizationModel.EditContext.GetTypeByIdentifier((string)value) as IPropertyType;
                                    if (null == propType)
                                    {
                                        propertiesSet = false;
                                        continue;
                                    }

                                    // we found "IndexPropertyDescriptor" element in "IndexDefinition" and a valid "PropertyTypeId"
                                    // parse "CaseInsensitiveSearchable" and "SortDirection"
                                    object val1 = ModelXmlParser.ParsePropertyValueXml("nordaza.dms:CaseInsensitiveSearchable", (DataType)DataType.Boolean, false, typeof(bool), node2);
                                    object val2 = ModelXmlParser.ParsePropertyValueXml("nordaza.dms:SortDirection", (DataType)DataType.Boolean, false, typeof(bool), node2);
                                    IIndexPropertyDescriptor idpd = indexDefinition.CreateIndexPropertyDescriptor(propType, (bool)val1);
                                    // A parsed SortDirection of true maps to Ascending and false
                                    // to Descending, and CaseInsensitiveSearchable is passed to
                                    // CreateIndexPropertyDescriptor. Descriptors are added in XML
                                    // order, which matters because checkIndexEquivalence compares
                                    // them by position.
                                    idpd.SortOrder = ((bool)val2) ? IndexPropertyDescriptorSortOrder.Ascending : IndexPropertyDescriptorSortOrder.Descending;
                                    indexDefinition.IndexPropertyDescriptors.Add(idpd);

                                }
                            }
                        }

                        // Example: if an XML index "A" differs from the existing "A" in IndexType,
                        // the new "A" goes into modifiedIndices and the old "A" into
                        // indicesToBeRemoved. An "A" not yet in the model is only added. An
                        // equivalent "A" is left untouched and the fresh object is discarded.
                        IIndexDefinition oldDefinition = entityType.IndexDefinitions.GetItemByIdentifier(indexId) as IIndexDefinition;
                        if (null == oldDefinition || !checkIndexEquivalence(indexDefinition, oldDefinition))
                        {
                            modifiedIndices.Add(indexDefinition);
                            if (null != oldDefinition)
                            {
                                indicesToBeRemoved.Add(oldDefinition);
                            }
                        }
                    }

                    // this must be after the loop, because otherwise iteration is modifying the entityType in question, while iterating over it
                    foreach (IIndexDefinition index in entityType.IndexDefinitions)
                    {
                        // Only indexes declared on this entity type are candidates here; inherited
                        // ones stay even when the XML omits them.
                        if (!index.Inherited && !identifiersOfParsedIndices.Contains(index.Identifier))
                        {
                            indicesToBeRemoved.Add(index);
                        }
                    }

                    // Removals run before additions, so an old definition is out of the collection
                    // before its replacement with the same identifier is added. An inherited index
                    // can still be removed when a differing XML definition with its identifier was
                    // queued in the first loop.
                    foreach (IIndexDefinition index in indicesToBeRemoved)
                    {
                        entityType.IndexDefinitions.Remove(index);
                    }

                    foreach (IIndexDefinition index in modifiedIndices)
                    {
                        entityType.IndexDefinitions.Add(index);
                    }

                    // The "IndexDefinitions" attribute is marked Loaded only when the XML has at
                    // least one IndexDefinition element; an empty or absent IndexDefinitions
                    // section leaves both the model's indexes and this flag unchanged.
                    IModelItemAttribute indexDefinitionAttribute = entityType.Attributes["IndexDefinitions"];
                    indexDefinitionAttribute.Loaded = true;

                }
            }

            return propertiesSet;
        }

        /// <summary>
        /// Two definitions are equivalent when identifier, index type and descriptor count match
        /// and the descriptors agree position by position on sort order, property type identifier
        /// and the property type's IsCaseInsensitiveSearchable. For example, descriptors [X, Y]
        /// against [Y, X] compare unequal, so the index is replaced. A null existingId counts as
        /// not equivalent.
        /// </summary>
        private bool checkIndexEquivalence(IIndexDefinition newId, IIndexDefinition existingId)
        {
            // sanity check
            if (null == existingId)
            {
                return false;
            }

            // check index names
            if (!newId.Identifier.Equals(existingId.Identifier))
            {
                return false;
            }

            // check index types
            if (newId.IndexType != existingId.IndexType)
            {
                return false;
            }

            // check # of index property descriptors
            if (newId.IndexPropertyDescriptors.Count != existingId.IndexPropertyDescriptors.Count)
            {
                return false;
            }

            // check each index property descriptor
            int i;
            for(i = 0;i<newId.IndexPropertyDescriptors.Count;i++)
            {
                IIndexPropertyDescriptor newIpd = newId.IndexPropertyDescriptors.GetItemByIndex(i) as IIndexPropertyDescriptor;
                IIndexPropertyDescriptor existingIpd = existingId.IndexPropertyDescriptors.GetItemByIndex(i) as IIndexPropertyDescriptor;
                // check sort order
                if (newIpd.SortOrder != existingIpd.SortOrder)
                {
                    return false;
                }

                // check PropertyType
                if (newIpd.PrimitiveType.Identifier != existingIpd.PrimitiveType.Identifier)
                {
                    return false;
                }

                // check case insensitivity
                if (newIpd.PrimitiveType.IsCaseInsensitiveSearchable != existingIpd.PrimitiveType.IsCaseInsensitiveSearchable)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Ranks index types with DocumentOnly first, then VersionUnique, then Unique, and returns
        /// true only when the XML type ranks above the model's. XML VersionUnique against model
        /// Unique passes the first three tests and returns true at the fourth; XML Unique against
        /// model VersionUnique returns false at the third. Equal types return false. The exception
        /// is reached only when neither argument is one of the three types.
        /// </summary>
        private bool IndexTypeUpdateNeeded(IndexType requiredByXml, IndexType foundInDms)
        {
            // nothing can be done to improve a 'Document Only' index
            if (object.Equals(foundInDms, IndexType.DocumentOnly))
            {
                return false;
            }
            // always replace a 'Document Only' index with one requested by the xml
            if (object.Equals(requiredByXml, IndexType.DocumentOnly))
            {
                return true;
            }
            // nothing can be done to improve a 'Version Unique' index
            if (object.Equals(foundInDms, IndexType.VersionUnique))
            {
                return false;
            }
            // always replace a 'Version Unique' index with one requested by the xml
            if (object.Equals(requiredByXml, IndexType.VersionUnique))
            {
                return true;
            }
            // nothing can be done to improve a 'Unique' index
            if (object.Equals(foundInDms, IndexType.Unique))
            {
                return false;
            }
            if (object.Equals(requiredByXml, IndexType.Unique))
            {
                return true;
            }
            // unknown index type
            throw new ApplicationException("unknown IndexType ");
        }

        // returns false if any IndexDefinitions do not conform to the xml file
        protected virtual bool CheckIndexDefinitionsXml(IEntityType entityType, XmlNode xmlNode, IList previewList)
        {
            // Only the presence of each XML index and its IndexType are checked. Index property
            // descriptors are not compared, and a model index whose type ranks at or above the XML
            // type, per IndexTypeUpdateNeeded, counts as consistent. Model indexes missing from
            // the XML are not reported, unlike in parsing, where they are removed.
            bool consistentProperties = true;
            object value, entityValue;
            XmlElement xmlSection = DmsXml.GetChildElement(xmlNode, ImplConstants.XmlTagIndexDefinitions);
            if (xmlSection != null)
            {
                ICollection reference = DmsXml.GetChildElements(xmlSection, ImplConstants.XmlTagIndexDefinition);
                if (reference != null && reference.Count > 0)
                {
                    // for each xml node with a IndexDefinitions child node
                    foreach (XmlElement node in reference)
                    {
                        value = ModelXmlParser.ParsePropertyValueXml("nordaza.dms:IndexId", (DataType)DataType.String, false, typeof(string), node);
                        IIndexDefinition id = entityType.IndexDefinitions.GetItemByIdentifier((string)value) as IIndexDefinition;

                        // An identifier with no matching index is reported as the
                        // "nordaza.dms:IndexId" name followed by the XML element, and its type is
                        // not compared.
                        if (null == id)
                        {
                            if (null != previewList)
                            {
                                previewList.Add("nordaza.dms:IndexId");
                                previewList.Add(node);
                            }
                            consistentProperties = false;
                            continue;
                        }

                        // now compare the properties
                        value = ModelXmlParser.ParsePropertyValueXml("nordaza.dms:IndexType", (DataType)DataType.Text, false, typeof(IndexType), node);
                        if (null != value)
                        {
                            entityValue = id.IndexType;
                            if (IndexTypeUpdateNeeded((IndexType)value, (IndexType)entityValue))
                            {
                                if (null != previewList)
                                {
                                    previewList.Add("nordaza.dms:IndexType");
                                    previewList.Add(node);
                                }
                                consistentProperties = false;
                            }
                        }
                    }
                }
            }

            return consistentProperties;
        }

        protected override bool ParsePropertiesXml(IEntity entity, XmlNode xmlEntity)
        {
            // Both passes always run, because the base result is stored before the entity-type
            // pass starts; the result is true only if both succeed. The cast expects an
            // IEntityType and throws InvalidCastException otherwise.
            bool allPropertiesSet = base.ParsePropertiesXml(entity, xmlEntity);
            if (!ParseEntityTypePropertiesXml((IEntityType)entity, xmlEntity))
            {
                allPropertiesSet = false;
            }

            return allPropertiesSet;
        }

        protected override bool CheckPropertiesXml(IEntity entity, XmlNode xmlEntity, IList previewList)
        {
            // The base check and CheckEntityTypePropertiesXml both run against the same
            // previewList, so a mismatch in one does not stop the other from recording its
            // differences.
            bool allPropertiesFound = base.CheckPropertiesXml(entity, xmlEntity, previewList);
            if (!CheckEntityTypePropertiesXml((IEntityType)entity, xmlEntity, previewList))
            {
                allPropertiesFound = false;
            }
            return allPropertiesFound;
        }

        public override bool ParseXml(IEntity entity, XmlNode xmlTransportNode, XmlNode xmlEntity)
        {
            IEntityType entityType = (IEntityType)entity;
            // The base parse runs first, then primitive descriptors, then index definitions. Index
            // property types are resolved through the EditContext, not through the descriptors
            // parsed just before.
            bool allParsed = base.ParseXml(entityType, xmlTransportNode, xmlEntity);

            if (!ParsePropertyDescriptorsXml(entityType, xmlEntity))
            {
                allParsed = false;
            }

            ParseIndexDefinitionsXml(entityType, xmlEntity);

            return allParsed;
        }

        public override bool CheckXml(IEntity entity, XmlNode xmlTransportNode, XmlNode xmlEntity, IList previewList)
        {
            IEntityType entityType = (IEntityType)entity;
            // Runs the base check, then the descriptor and index checks; each step runs even after
            // an earlier mismatch, so previewList gathers all differences.
            bool allPropertiesFound = base.CheckXml(entity, xmlTransportNode, xmlEntity, previewList);

            if (!CheckPropertyDescriptorsXml(entityType, xmlEntity, previewList))
            {
                allPropertiesFound = false;
            }

            if (!CheckIndexDefinitionsXml(entityType, xmlEntity, previewList))
            {
                allPropertiesFound = false;
            }

            return allPropertiesFound;
        }
    }

    // internal class used by parsers
    class DmsXmlMsg
    {
        /// <summary>
        /// Holds one mismatch found by CheckEntityTypePropertiesXml: the XML element, the property
        /// name, the value read from XML as Expected and the model's current value as Was. The
        /// fields are public and the constructor does not validate them.
        /// </summary>
        public DmsXmlMsg(XmlNode XmlNode, string PropertyName, object Expected, object Was)
        {
            this.XmlNode = XmlNode;
            this.PropertyName = PropertyName;
            this.Expected = Expected;
            this.Was = Was;
        }

        public XmlNode XmlNode;
        public string PropertyName;
        public object Expected;
        public object Was;

    }

}

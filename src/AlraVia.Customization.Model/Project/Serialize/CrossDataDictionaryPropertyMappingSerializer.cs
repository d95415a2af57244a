using System;
using System.Collections;
using System.Xml;
using AlraVia.Cafe.Model;
using AlraVia.Cafe.Model.Serialize;
using AlraVia.Customization.Lib;
using AlraVia.Customization.Lib.Impl;
using AlraVia.Customization.Model.DataDict;
using AlraVia.Customization.Model.Project.WS;
using AlraVia.Customization.Model.WS;
using AlraVia.adc.ido.util;

namespace AlraVia.Customization.Model.Project.Serialize
{
    /// <summary>
    /// The serializer for class {@see CrossDataDictionaryPropertyMapping}.
    /// </summary>
	class CrossDataDictionaryPropertyMappingSerializer : AbstractModelObjectSerializer
	{
        /// <summary>
		/// Constructor.
		/// </summary>
		public CrossDataDictionaryPropertyMappingSerializer()
            : base("PropertyMapping")
				{
		}

        /// <summary>
        /// Reuses the given mapping when it is one, otherwise creates a new mapping under
        /// parentItem; parsing then fills whichever object was chosen.
        /// </summary>
        public override object Load(IModelItem item, object parentItem, object persistenceObject, params object[] context)
        {
            CrossDataDictionaryPropertyMapping propertyMapping = item as CrossDataDictionaryPropertyMapping;
            // The owning relation type is looked up from the parent chain; parseDOM dereferences
            // it to reach the source and target entity types.
            IRelationType relationType = AbstractModelItem.GetParentItemOfType(parentItem as IModelItem, typeof(IRelationType)) as IRelationType;

            if (propertyMapping == null)
            {
            propertyMapping = new CrossDataDictionaryPropertyMapping();
            propertyMapping.ParentItem = parentItem as IModelItem;
            }

            XmlNode node = persistenceObject as System.Xml.XmlNode;
            parseDOM(node, propertyMapping, relationType);

            return propertyMapping;
        }
        /// <summary>
		/// Retrieve the list of the child "nodes" of the functional type of the given "node".
		/// </summary>
		/// <param name="node">the given node</param>
		/// <param name="name">the functional type of the child "nodes" to be retrieved</param>
		/// <returns>The list of the child "nodes" of the functional type of the given "node"</returns>
        private IList GetNamedNodes(XmlNode node, String name)
        {
            // Keeps only direct children whose name matches exactly; deeper descendants are not
            // searched.
            IList nodeList = new ArrayList();

            foreach (XmlNode child in node.ChildNodes)
            {
                if (child.Name.Equals(name))
                {
                    nodeList.Add(child);
                }
            }

            return nodeList;
        }

        /// <summary>
        /// Retrieves information from an XmlNode to populate a 'PropertyMapping'.
        /// </summary>
        /// <param name="node">the 'XmlNode' form which the 'PropertyMapping' is to be populated.</param>
        /// <param name="propertyMapping">The 'PropertyMapping' to be populated.</param>
        /// <param name="relationType">The 'RelationType' to which the 'PropertyMapping' should belong.</param>
		public virtual void parseDOM(XmlNode node, CrossDataDictionaryPropertyMapping propertyMapping, IRelationType relationType)
		{
            ICustomizationModel model = CustomizationModel.GetModel();

            // A "casesensitive" value of "false" or 0 turns on case-insensitive search; any other
            // value, or no value, turns it off.
            object caseInsensitive = XMLFactory.extractPropertyFromNode("casesensitive", node, (string)null);
            if ("false".Equals(caseInsensitive) || 0.Equals(caseInsensitive))
            {
                propertyMapping.IsCaseInsensitiveSearchable = true;
            }
            else
            {
                propertyMapping.IsCaseInsensitiveSearchable = false;
            }

            // Only the first two matching references are used: the first is the source property
            // type, the second the target. Any further references are ignored.
            IList nodeList = GetNamedNodes(node, ImplConstants.XmlTagPropertyTypeRef);
            string sourcePropTypeId = "";
            string targetPropTypeId = "";
            for (int i = 0; i < 2; i++)
            {
                // Missing references become null, so fewer than two references leave the matching
                // side unset and the check after the loop fails.
                XmlNode curNode = i < nodeList.Count ? (XmlNode)nodeList[i] : null;
                if (i == 0 && curNode != null)
                {
                    sourcePropTypeId = curNode.Attributes[ImplConstants.XmlAttIdentifier].Value;
                    IEntityType sourceEntityType = relationType.SourceEntityType as IEntityType;
                    if (sourceEntityType != null)
                    {
                        foreach (Object propType in sourceEntityType.PrimitiveDescriptors)
                        {
                            IPrimitiveType primType = ((IPropertyDescriptor)propType).PropertyType as IPrimitiveType;
                            // Identifiers are compared with ordinal string equality, so a match is
                            // case-sensitive.
                            if (((IModelItem)primType).Identifier == sourcePropTypeId)
                            {
                                propertyMapping.SourcePropertyType = primType;
                                break;
                            }
                        }
                    }
                }
                if (i == 1 && curNode != null)
                {
                    targetPropTypeId = curNode.Attributes[ImplConstants.XmlAttIdentifier].Value;
                    IEntityType targetEntityType = relationType.TargetEntityType as IEntityType;
                    if (targetEntityType != null)
                    {
                        foreach (Object propType in targetEntityType.PrimitiveDescriptors)
                        {
                            IPrimitiveType primType = ((IPropertyDescriptor)propType).PropertyType as IPrimitiveType;
                            if (((IModelItem)primType).Identifier == targetPropTypeId)
                            {
                                propertyMapping.TargetPropertyType = primType;
                                break;
                            }
                        }

                        // When no target property type is found on the target entity type, the
                        // core data dictionary's primitive types are searched next. The source
                        // side has no such fallback.
                        if (propertyMapping.TargetPropertyType == null)
                        {
                            // on export we only get external property type and entity types
                            // it is possible that this is an external primitive type (entity type)
                            // having the identifier of a core primitive type; this primitive type 
                            // does not belong to the external data dictionary. In this case we have
                            // to search in the core data dictionary
                            foreach (Object propType in model.DataDictionary.CorePrimitiveTypeDescriptors)
                            {
                                if (((IModelItem)propType).Identifier == targetPropTypeId)
                                {
                                    propertyMapping.TargetPropertyType = ((IPropertyDescriptor)propType).PropertyType as IPrimitiveType;
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            // Either unresolved side is reported with its identifier. An empty identifier in the
            // message means no reference node was present for that side.
            if (null == propertyMapping.SourcePropertyType ||
                null == propertyMapping.TargetPropertyType)
            {
                String msg = "Tried to parse a PropertyMapping without source or target PropertyType.";
                if (propertyMapping.SourcePropertyType == null)
                    msg += "\r\nThe source property type with identifier '" + sourcePropTypeId + "' does not exist!";
                if (propertyMapping.TargetPropertyType == null)
                    msg += "\r\nThe target property type with identifier '" + targetPropTypeId + "' does not exist!";
                throw new ArgumentException(msg);
            }
		}
	}
}

/*
 * Reads the property mappings of a relation type from its XML form and validates that section, on
 * top of the generic type parsing and checking inherited from TypeXmlParser. ParseXml runs the
 * base parse first and then ParsePropertyMappingsXml, which turns each PropertyMapping element
 * into a mapping whose source and target types are looked up in the customization model's edit
 * context. CheckXml does the same for validation: it runs the base check and then
 * CheckPropertyMappingsXml, which reports through the shared preview list. Each step's boolean is
 * combined, so any single failure makes the overall result false.
 */
using AlraVia.Cafe.Model;
using AlraVia.Customization.Model;
using AlraVia.Customization.Model.DataDict;
using AlraVia.Customization.Model.UserManagement;
using AlraVia.Customization.Lib.Impl;
using AlraVia.Customization.Lib.Util;
using System;
using System.Collections;
using System.Xml;
 
namespace AlraVia.Customization.Services.Adc
{
    class RelationTypeXmlParser : TypeXmlParser
    {
        public RelationTypeXmlParser(IUserInfo userInfo, ICustomizationModel customizationModel)
            : base(userInfo, customizationModel)
        { }

        /// <summary>
        /// parse property mappings xml node
        /// </summary>
        /// <param name="relationType">RelationType object</param>
        /// <param name="xmlNode">xml node contains PropertyMappings</param>
        /// <returns>whether the operation is succeed</returns>
        protected virtual bool ParsePropertyMappingsXml(IRelationType relationType, XmlNode xmlNode)
        {
            // The flag is only ever cleared, never reset. One unresolvable mapping makes the
            // result false, but the remaining children are still processed.
            bool flag = true;

            object value, newValue;

            XmlElement element = DmsXml.GetChildElement(xmlNode, ImplConstants.XmlTagPropertyMappings);
            // If the PropertyMappings element is absent or has no PropertyMapping children,
            // nothing changes and the method returns true.
            if (element != null)
            {
                ICollection childElements = DmsXml.GetChildElements(element, ImplConstants.XmlTagPropertyMapping);
                if ((childElements != null) && (childElements.Count > 0))
                {
                    // Get PropertyMappings in RelationType
                    IModelItemCollection propertyMappings = relationType.PropertyMappings;

                    // must be empty
                    if ((propertyMappings == null) || (propertyMappings.Count <= 0))
                    {
                        // Mappings are only added when the relation type has none yet. If it
                        // already holds some, every XML entry is ignored and the result stays
                        // true.
                        IPropertyType sourcePropertyType;
                        IPropertyType targetPropertyType;
                        IPropertyMapping propertyMapping;

                        foreach (XmlElement childElement in childElements)
                        {
                            value = ModelXmlParser.ParsePropertyValueXml("nordaza.dms:SourcePropertyType",
                                DataType.T_IDENTIFIER, false, typeof(string), childElement);
                            // An identifier with no matching type, or one whose type is not an
                            // IPropertyType, yields null through the as-cast.
                            sourcePropertyType = this.customizationModel.EditContext.GetTypeByIdentifier((string)value) as IPropertyType;

                            value = ModelXmlParser.ParsePropertyValueXml("nordaza.dms:TargetPropertyType",
                                DataType.T_IDENTIFIER, false, typeof(string), childElement);
                            targetPropertyType = this.customizationModel.EditContext.GetTypeByIdentifier((string)value) as IPropertyType;

                            // A mapping with either end unresolved is skipped rather than
                            // half-built.
                            if ((sourcePropertyType == null) || (targetPropertyType == null))
                            {
                                flag = false;
                            }
                            else
                            {
                                // Create propertyMapping and Set its value
                                propertyMapping = relationType.CreatePropertyMapping();
                                // These are direct casts, so a resolved property type that is not
                                // an IPrimitiveType throws InvalidCastException instead of
                                // clearing the flag.
                                propertyMapping.SourcePropertyType = (IPrimitiveType)sourcePropertyType;
                                propertyMapping.TargetPropertyType = (IPrimitiveType)targetPropertyType;

                                // optional properties, set it only if not null. If not set, default will be used.
                                value = ModelXmlParser.ParsePropertyValueXml("nordaza.dms:CaseInsensitiveSearchable",
                                    DataType.T_BOOLEAN, false, typeof(bool), childElement);
                                // The parsed value is null when the optional element is missing,
                                // and then the mapping keeps its default. The setter is called
                                // only when the XML differs: with a current value of false, XML
                                // "true" assigns it and XML "false" leaves it untouched.
                                if (value != null)
                                {

                                    newValue = propertyMapping.IsCaseInsensitiveSearchable;
                                    if (!value.Equals(newValue))
                                        propertyMapping.IsCaseInsensitiveSearchable = (bool)value;
                                }
                                
                                // Add modified propertyMapping to PropertyMappings of relationType
                                relationType.PropertyMappings.Add(propertyMapping);
                            }
                        }
                    }
                }
            }

            return flag;
        }

        /// <summary>
        /// check property mappings xml node
        /// </summary>
        /// <param name="relationType">RelationType object</param>
        /// <param name="xmlNode">xml node contains PropertyMappings</param>
        /// <param name="previewList">check result list</param>
        /// <returns>whether the operation is succeed</returns>
        protected virtual bool CheckPropertyMappingsXml(IRelationType relationType, XmlNode xmlNode, IList previewList)
        {
            // Validation here only compares the XML with the relation type's current mappings; it
            // does not resolve the listed types.
            bool flag = true;

            XmlElement element = DmsXml.GetChildElement(xmlNode, ImplConstants.XmlTagPropertyMappings);
            if (element != null)
            {
                ICollection childElements = DmsXml.GetChildElements(element, ImplConstants.XmlTagPropertyMapping);
                if ((childElements != null) && (childElements.Count > 0))
                {
                    IModelItemCollection propertyMappings = relationType.PropertyMappings;

                    // This fails when the XML lists at least one PropertyMapping but the relation
                    // type holds none. An absent or empty XML section always passes.
                    if ((propertyMappings == null) || (propertyMappings.Count < 1))
                    {
                        // Each failure appends two entries in order, the tag name and then the
                        // node, and only when a list was supplied. The false result is returned
                        // either way.
                        if (previewList != null)
                        {
                            // Fill previewList to return validating result
                            previewList.Add(ImplConstants.XmlTagPropertyMappings);
                            previewList.Add(xmlNode);
                        }
                        flag = false;
                    }
                }
            }

            return flag;
        }

        #region Overrides

        /// <summary>
        /// parse relation type xml -- by calling base, then self
        /// </summary>
        /// <param name="entity">the relation type object</param>
        /// <param name="xmlTransportNode">xml transport node</param>
        /// <param name="xmlEntity">contains the xml representation of the object</param>
        /// <returns>whether the operation is succeed</returns>
        public override bool ParseXml(IEntity entity, XmlNode xmlTransportNode, XmlNode xmlEntity)
        {
            // This is a direct cast, so an entity that is not an IRelationType throws
            // InvalidCastException before any parsing.
            IRelationType relationType = (IRelationType)entity;

            bool flag = base.ParseXml(relationType, xmlTransportNode, xmlEntity);

            // Mappings are parsed even when the base parse failed, so the mappings are applied
            // regardless and the results are combined.
            if (!this.ParsePropertyMappingsXml(relationType, xmlEntity))
            {
                flag = false;
            }

            return flag;
        }

        public override bool CheckXml(IEntity entity, XmlNode xmlTransportNode, XmlNode xmlEntity, IList previewList)
        {
            IRelationType relationType = (IRelationType)entity;

            // The base receives the uncast entity. Its failure does not stop the mapping check, so
            // both checks can add entries to previewList.
            bool flag = base.CheckXml(entity, xmlTransportNode, xmlEntity, previewList);

            if (!this.CheckPropertyMappingsXml(relationType, xmlEntity, previewList))
            {
                flag = false;
            }

            return flag;
        }

        #endregion Overrides
    }
}

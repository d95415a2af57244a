/*
 * Loads a cross data dictionary relation type descriptor from XML. Load reuses the given item or
 * creates one under the parent, and keeps its state locked while parsing. parseDOM lets the
 * TypeXmlSerializer base read the identifier and localized names, then reads the to-one flag. It
 * walks the children in document order: EntityTypeRef nodes are resolved through the enclosing
 * project, and the PropertyMappings node goes to the collection serializer registered in the
 * constructor.
 */
using System;
using System.Xml;
using AlraVia.Cafe.Model;
using AlraVia.Cafe.Model.Serialize;
using AlraVia.Cafe.Model.Traceability;
using AlraVia.Customization.Lib;
using AlraVia.Customization.Lib.Impl;
using AlraVia.Customization.Lib.Util;
using AlraVia.Customization.Model.DataDict;
using AlraVia.Customization.Model.Project.WS;
using AlraVia.Customization.Model.Project.Xml;
using AlraVia.Customization.Model.WS;

namespace AlraVia.Customization.Model.Project.Serialize
{
    public class CrossDataDictionaryRelationTypeDescriptorSerializer : TypeXmlSerializer
    {
         /// <summary>
		/// Default constructor.
		/// </summary>
		public CrossDataDictionaryRelationTypeDescriptorSerializer()
            : base("CrossDataDictionaryRelationTypeDescriptor")
				{
            // The key "PropertyMappings" must match the name that parseXmlPropertyMappings passes
            // to GetSerializer, or that lookup finds no serializer.
            AddSerializer(new XmlModelItemCollectionSerializer(
                        "PropertyMappings", new CrossDataDictionaryPropertyMappingSerializer()));

		}


        public override Object Load(IModelItem item, object parentItem, object persistenceObject, params object[] context)
        {
            CrossDataDictionaryRelationTypeDescriptorEx relationTypeDescriptor =
                item as CrossDataDictionaryRelationTypeDescriptorEx;

            if (null == relationTypeDescriptor)
            {
                relationTypeDescriptor = new CrossDataDictionaryRelationTypeDescriptorEx(null, ModelItemState.LOADED);
                relationTypeDescriptor.ParentItem = parentItem as IModelItem;
            }
            // The previous lock value is saved and restored after parsing, so the descriptor is
            // locked only while parseDOM runs and then returns to the state it had before.
            bool stateLock = relationTypeDescriptor.StateLocked;
            relationTypeDescriptor.StateLocked = true;

            // This is the nearest IProject ancestor of the parent; when there is none it is null,
            // and any EntityTypeRef child then fails on the project lookup in parseDOM.
            IProject project = AbstractModelItem.GetParentItemOfType(parentItem as IModelItem,
                typeof(IProject)) as IProject;


            XmlNode node = persistenceObject as XmlNode;
            parseDOM(node, relationTypeDescriptor, project);

            relationTypeDescriptor.StateLocked = stateLock;
            return relationTypeDescriptor;
        }

        public void parseDOM(XmlNode xmlNode, CrossDataDictionaryRelationTypeDescriptorEx relationTypeDescriptor,
            IProject project)
        {
            base.parseDOM(xmlNode, relationTypeDescriptor);

            String toOneAttValue = XmlUtil.GetAttributeValue(xmlNode, ImplConstants.XmlAttToOne);
            // Only the exact lowercase string "true" sets IsUnivalent; a missing attribute, "True"
            // or "1" all leave it false.
            relationTypeDescriptor.IsUnivalent = ("true".Equals(toOneAttValue));

            // Children are handled in document order, so entity types referenced after the
            // PropertyMappings child are not yet set on the descriptor while the mappings load.
            foreach (XmlNode child in xmlNode.ChildNodes)
            {
                if (ImplConstants.XmlTagEntityTypeRef.Equals(child.Name))
                {                   
                    String valueId = XmlUtil.GetAttributeValue(child, ImplConstants.XmlAttIdentifier);
                    if (valueId == null)
                    {
                        throw new Exception("EntityTypeRef node invalid, no identifier found!");
                    }
                    IEntityType entityType = null;
                    IProjectEntityType projectEntityType = 
                        project.ProjectEntityTypes.GetItemByIdentifier(valueId) as IProjectEntityType;
                    if (projectEntityType != null)
                    {
                        entityType = projectEntityType.ReferencedEntityType;
                    }
                    // The first reference fills the source and the second fills the target; any
                    // later ones are ignored. When a lookup yields null the slot stays empty, so
                    // the next reference fills that same slot.
                    if (relationTypeDescriptor.SourceEntityType == null)
                    {
                        relationTypeDescriptor.SourceEntityType = entityType;
                    }
                    else if (relationTypeDescriptor.TargetEntityType == null)
                    {
                        relationTypeDescriptor.TargetEntityType = entityType;
                    }
                }
                else if (ImplConstants.XmlTagPropertyMappings.Equals(child.Name))
                {
                    // property mappings
                    parseXmlPropertyMappings(child, relationTypeDescriptor, project);
                }
            }
        }

        private void parseXmlPropertyMappings(XmlNode xmlNode,
            CrossDataDictionaryRelationTypeDescriptorEx relationTypeDescriptor, IProject project)
        {
            IModelObjectSerializer serializer = GetSerializer("PropertyMappings");
            IModelItemCollection<IPropertyMapping> propertyMappings = relationTypeDescriptor.PropertyMappings;
            serializer.Load((IModelItem)propertyMappings, relationTypeDescriptor, xmlNode);
        }

    }
}

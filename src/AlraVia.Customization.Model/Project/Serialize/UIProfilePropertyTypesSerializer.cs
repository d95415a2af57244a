/*
 * Builds and saves the collection of per-property-type UI profile entries. Load reads no
 * persistence data. It derives the set of property types from the entity types referenced by the
 * owning project and asks the item serializer to create one entry per distinct identifier, and
 * that serializer fills each entry from the profile settings. Save passes every entry to the item
 * serializer, which writes into the profile dictionary.
 */
using System.Collections.Generic;

using AlraVia.Cafe.Model;
using AlraVia.Cafe.Model.Serialize;
using AlraVia.Customization.Model.DataDict;
using AlraVia.Customization.Model.Project.WS;

namespace AlraVia.Customization.Model.Project.Serialize
{
    /// <summary>
    /// Serializes an IUIProfilePropertyTypes collection.
    /// </summary>
    public class UIProfilePropertyTypesSerializer : ModelItemCollectionSerializer
    {
        /// <summary>
        /// The item serializer is registered under "UIProfilePropertyType", the name both methods
        /// use to look it up.
        /// </summary>
        public UIProfilePropertyTypesSerializer() : base("UIProfilePropertyTypes", new UIProfilePropertyTypeSerializer())
        {
        }

        #region Serialization

        /// <summary>
        /// parentItem must be a UIProfileEx that sits under an IProject. persistenceObject is
        /// ignored, and new entries are added to the existing collection without clearing it.
        /// </summary>
        public override object Load(IModelItem item, object parentItem, object persistenceObject, params object[] context)
        {
            IModelObjectSerializer profilePropertyTypeSerializer = GetSerializer("UIProfilePropertyType");
            IModelItemCollectionInternal profilePropertyTypes = item as IModelItemCollectionInternal;
            UIProfileEx profile = parentItem as UIProfileEx;
            IProject project = AbstractModelItem.GetParentItemOfType(profile, typeof(IProject)) as IProject;

            // Compute the properties to build a ProfilePropertyType for.
            Dictionary<string, IPropertyType> propertyList = new Dictionary<string, IPropertyType>();
            foreach (IProjectEntityType projectEntityType in project.ProjectEntityTypes)
            {
                IEntityType entityType = projectEntityType.ReferencedEntityType;
                // Project entity types whose referenced entity type is null are skipped.
                if (entityType != null)
                {
                    // Denormalize primitive properties under the owning entity type.
                    foreach (IPrimitiveDescriptor primitive in entityType.PrimitiveDescriptors)
                    {
                        IPrimitiveType primitiveType = primitive.PropertyType as IPrimitiveType;
                        string primitiveTypeId = primitiveType.Identifier;
                        // A primitive type is kept only if it is visible, and only its first
                        // occurrence is kept. Each descriptor's PropertyType must be an
                        // IPrimitiveType, because it is used without a null check.
                        if (primitiveType.ModelItemVisibility == ModelItemVisibility.Visible && (!propertyList.ContainsKey(primitiveTypeId)))
                        {
                            propertyList[primitiveTypeId] = primitiveType;
                        }
                    }

                    // Denormalize relation properties under the owning entity type.
                    foreach (IRelationDescriptor relation in entityType.RelationDescriptors)
                    {
                        IRelationType relationType = relation.PropertyType as IRelationType;
                        string relationTypeId = relationType.Identifier;

                        // Don't hide invisible relations for this case, so they can still be configured.
                        propertyList[relationTypeId] = relation.PropertyType;
                    }
                }
            }

            // Create a collection of profile property types.
            foreach (KeyValuePair<string, IPropertyType> entry in propertyList)
            {
                // Passing a null item makes the item serializer create the object, with the
                // identifier as its persistence object.
                IUIProfilePropertyType profilePropertyType = profilePropertyTypeSerializer.Load(null, profilePropertyTypes, entry.Key) as IUIProfilePropertyType;
                if (profilePropertyType != null)
                {
                    profilePropertyTypes.Add(profilePropertyType);
                }
            }

            return item;
        }

        /// <summary>
        /// The collection itself is returned. parentPersistentObject is not used, and each entry is
        /// saved with the owning profile as its parent.
        /// </summary>
        public override object Save(object item, object parentPersistentObject)
        {
            IModelObjectSerializer profilePropertyTypeSerializer = GetSerializer("UIProfilePropertyType");

            IModelItemCollectionInternal profilePropertyTypes = item as IModelItemCollectionInternal;
            UIProfileEx profile = profilePropertyTypes.ParentItem as UIProfileEx;

            foreach (IUIProfilePropertyType profilePropertyType in profilePropertyTypes)
            {
                profilePropertyTypeSerializer.Save(profilePropertyType, profile);
            }

            return item;
        }

        #endregion

    }
}

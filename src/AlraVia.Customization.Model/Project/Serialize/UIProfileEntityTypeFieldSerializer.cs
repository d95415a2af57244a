/*
 * Serializers for the fields of an entity-type tab in a UI profile. The tab-level collection
 * serializer reads the tab's list of field identifiers from the profile settings. It has the field
 * serializer create one EntityTypeFieldEx per identifier. The field serializer owns the
 * "FieldDescriptors" serializer and, on save, passes the field's descriptor collection to it; its
 * Load creates only the field, not its descriptors.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using AlraVia.Cafe.Core;
using AlraVia.Cafe.Model;
using AlraVia.Customization.Lib.Impl;
using AlraVia.Cafe.Model.Serialize;
using AlraVia.Cafe.Model.Event;
using AlraVia.Cafe.Project;
using AlraVia.Cafe.Config;
using AlraVia.Customization.Model.Project.WS;

namespace AlraVia.Customization.Model.Project.Serialize
{

    public class UIProfileEntityTypeFieldSerializer : AbstractModelObjectSerializer
    {
        /// <summary>
        /// Set through SetLoadContext; each call replaces the previous profile.
        /// </summary>
        private IUIProfile uiProfile = null;

        public UIProfileEntityTypeFieldSerializer()
            : base("Field")
        {
            // Registering the descriptors serializer lets Save fetch it by the name
            // "FieldDescriptors".
            AddSerializer(new UIProfileEntityTypeFieldDescriptorsSerializer());
        }

        public void SetLoadContext(IUIProfile uiProfile)
        {
            this.uiProfile = uiProfile;
        }

        /// <summary>
        /// persistenceObject is the field identifier, and extra context arguments are not read. An
        /// existing item is returned unchanged.
        /// </summary>
        public override object Load(IModelItem item, object parentItem, object persistenceObject, params object[] context)
        {
            EntityTypeFieldEx field = item as EntityTypeFieldEx;
            IModelItemCollectionInternal col = parentItem as IModelItemCollectionInternal;
            String identifier = persistenceObject as string;

            if (field == null)
            {
                // A new field starts in state New, with the enclosing collection as its parent.
                field = new EntityTypeFieldEx(identifier, ModelItemState.New, null);
                field.ParentItem = col;
            }

            return field;
        }

        public override object Save(object item, object parentPersistentObject)
        {
            EntityTypeFieldEx field = item as EntityTypeFieldEx;
            IModelObjectSerializer serializer = GetSerializer("FieldDescriptors");
            // The persistence sub-object is looked up and passed on, although the descriptors
            // serializer's Save does not read its parentPersistentObject.
            object persistenceObject = GetPersistenceSubObject(field, "FieldDescriptors");
            serializer.Save(field.FieldDescriptors, persistenceObject);

            return null;
        }
    }

    /// <summary>
    /// Specialized <see cref="ModelItemCollectionSerializer"/> for
    /// a collection of <see cref="EntityTypeFieldEx"/> instances.
    /// </summary>
    internal class UIProfileEntityTypeTabFieldsSerializer : ModelItemCollectionSerializer
    {
        public UIProfileEntityTypeTabFieldsSerializer()
            : base("Fields",
					new UIProfileEntityTypeFieldSerializer())
        {
        }


        #region IAttributeSerializer Members
        /// <summary>
        /// persistenceObject is the tab identifier, used as the setting type name when reading the
        /// tab's tabFields list.
        /// </summary>
        public override object Load(IModelItem item, object parentItem, object persistenceObject, params object[] context)
        {
            IModelObjectSerializer serializer = GetSerializer("Field");
            IModelItemCollectionInternal col = item as IModelItemCollectionInternal;
            EntityTypeTabEx tab = parentItem as EntityTypeTabEx;
            UIProfileEx uiProfile = tab.UIProfile as UIProfileEx;
            IDictionary<String, Object> profileSettings = uiProfile.ProfileSettings;
            IProject project = uiProfile.Project;
            string identifier = persistenceObject as string;


            IList lstProfileFields = UIProfileXmlSerializer.GetProfileSetting(profileSettings, identifier, EntityTypeSetting.tabFields) as IList;
            // If the lookup does not return an IList, the collection stays empty; otherwise every
            // entry must be a string. Fields are added in list order, with project, profile and
            // tab passed as context.
            if (lstProfileFields != null)
            {
                foreach (String id in lstProfileFields)
                {
                    col.Add(serializer.Load(null, col, id, project, uiProfile, tab) as IModelItem);
                }
            }

            return item;
        }

        public override object Save(object item, object parentPersistentObject)
        {
            IModelItemCollectionInternal col = item as IModelItemCollectionInternal;
            EntityTypeTabEx tab = col.ParentItem as EntityTypeTabEx;
            // The profile is the tab's grandparent, and every field in tab.Fields is saved with it
            // as parentPersistentObject.
            UIProfileEx uiProfile = tab.ParentItem.ParentItem as UIProfileEx;
            IModelObjectSerializer serializer = GetSerializer("Field");

            foreach (IField child in tab.Fields)
                serializer.Save(child, uiProfile);

            return null;
        }
        #endregion
    }
}

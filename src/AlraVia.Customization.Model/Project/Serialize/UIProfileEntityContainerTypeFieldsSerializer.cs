/*
 * Builds a tab's field collection from the field list stored in the UI profile settings, and
 * writes the fields back through a child serializer. Load reads the Fields setting for the tab
 * identifier and resolves each stored name in one of three ways, depending on the container type:
 * a DocuLink view, a DocuLink folder, or otherwise a qualifier parameter, a flattened property or
 * an entity property. Resolved items are created by the child serializer with the context
 * {project, uiProfile, tab}. Their type is set while StateLocked is on, and they are appended in
 * list order. Save hands the tab's fields to the same child serializer with the UI profile as
 * target.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using AlraVia.Cafe.Model;
using AlraVia.Cafe.Model.Serialize;
using AlraVia.Customization.Lib.Impl;
using AlraVia.Customization.Model.DataDict;
using AlraVia.Customization.Model.Project.WS;
using AlraVia.Customization.Model.Project.Xml;
namespace AlraVia.Customization.Model.Project.Serialize
{
    /// <summary> ModelObjectSerializer for an EntityContainerType Fields collection item. </summary>
    public class UIProfileEntityContainerTypeFieldsSerializer : ModelItemCollectionSerializer
    {
        /// <summary> Simple constructor, populates member variables. </summary>
        public UIProfileEntityContainerTypeFieldsSerializer ()
            : base ("Fields", new UIProfileEntityContainerTypeFieldSerializer ()) { }

        /// <summary> Loads model object data from the supplied persistence object. </summary>
        /// <param name="item"> item to be populated with data from the persistence object
        ///   - may be null. </param>
        /// <param name="parentItem"> ParentItem of the modelItem. </param>
        /// <param name="persistenceObject"> persistence object to be loaded into the modelItem
        ///   parameter. Always in this case the identifier of the tab whose field list is read
        ///   from the profile settings.</param>
        /// <param name="context"> context of load operation - always empty container in this case.
        /// </param>
        /// <returns> modelItem loaded from/updated with persistence data - may be supplied without
        ///   conversion. </returns>
        public override object Load (IModelItem item, object parentItem, object persistenceObject,
            params object[] context)
        {
        // Load and Save both create and write fields through the serializer registered under the
        // name Field.
        IModelObjectSerializer fieldSerializer = GetSerializer("Field");

        IModelItemCollectionInternal    modelItemCollection = item as IModelItemCollectionInternal;
        // parentItem must be the tab that owns the collection; the UI profile, its settings and
        // the project are all reached through it.
        EntityContainerTypeTabEx  tab = parentItem as EntityContainerTypeTabEx;
        UIProfileEx uiProfile = tab.UIProfile as UIProfileEx;
        IDictionary<string,Object> profileSettings = uiProfile.ProfileSettings;

        // The persistence object is the tab identifier string, which is the key for the profile
        // settings lookup.
        string tabId = persistenceObject as String;
        IEntityContainerType entityContainer = tab.ReferencedEntityContainerType;
        IProject project = uiProfile.Project;
        // profile settings
        IList fieldsList = UIProfileXmlSerializer.GetProfileSetting (
            profileSettings, tabId, EntityContainerSetting.Fields) as IList;

        // When no Fields setting exists or it is not a list, the collection is left untouched and
        // the item is returned as given.
        if (fieldsList != null)
        {
            // first we need to construct the set of property types
            if (entityContainer.IsDocuLinkViewEntityContainerType == true)
            {
                IDocuLinkView view = entityContainer.DocuLinkNode as IDocuLinkView;
                if (view != null)
                {
                    // Folders are searched in the order GetDocuLinkFoldersRecursive returns them.
                    // The first folder defining the name wins, so a name defined in several
                    // folders yields one field. Names that no folder defines add nothing.
                    foreach (string fieldName in fieldsList)
                    {
                        bool found = false;
                        foreach (IDocuLinkFolder folder in view.GetDocuLinkFoldersRecursive (false))
                        {
                            IDocuLinkFolderPropertyType folderPropType =
                                folder.GetDocuLinkFolderPropertyTypeByIdentifier (fieldName);
                            if (folderPropType != null)
                            {
                                IDocuLinkPropertyType propType = folderPropType.DocuLinkPropertyType;
                                EntityContainerTypeFieldEx fieldItem = null ;
                                if (propType != null)
                                {
                                    // Passing null as the item makes the child serializer build a
                                    // new field from the property type identifier.
                                    fieldItem =
                                        fieldSerializer.Load (null, modelItemCollection, propType.Identifier,
                                            new object[] {project, uiProfile, tab}) as EntityContainerTypeFieldEx;
                                    // The type and identifier are assigned with StateLocked on.
                                    // The lock is then set to false whatever its earlier value
                                    // was.
                                    fieldItem.StateLocked = true;
                                    fieldItem.FieldType = FieldType.DocuLink;
                                    fieldItem.PropertyTypeIdentifier = propType.Identifier;
                                    fieldItem.StateLocked = false;
                                }
                                // If the folder property has no property type, fieldItem is still
                                // null and a null entry is added. Later scans of the collection
                                // test for null for this reason.
                                modelItemCollection.Add (fieldItem);
                                found = true;
                                break;
                            }
                        }
                    }
                }
            }
            else if (entityContainer.IsDocuLinkFolderEntityContainerType == true)
            {
                // Folder containers need a single direct lookup with no recursion; stored names
                // the folder does not define are skipped.
                IDocuLinkFolder folder = entityContainer.DocuLinkNode as IDocuLinkFolder;
                foreach (string fieldName in fieldsList)
                {
                    IDocuLinkFolderPropertyType folderPropType =
                        folder.GetDocuLinkFolderPropertyTypeByIdentifier (fieldName);
                    if (folderPropType != null)
                    {
                        IDocuLinkPropertyType propType = folderPropType.DocuLinkPropertyType;
                        EntityContainerTypeFieldEx fieldItem = null;
                        if (propType != null)
                        {
                            fieldItem =
                                fieldSerializer.Load(null, modelItemCollection, propType.Identifier,
                                    new object[] { project, uiProfile, tab }) as EntityContainerTypeFieldEx;
                            fieldItem.StateLocked = true;
                            fieldItem.FieldType = FieldType.DocuLink;
                            fieldItem.PropertyTypeIdentifier = propType.Identifier;
                            fieldItem.StateLocked = false;
                        }
                        modelItemCollection.Add (fieldItem);
                    }
                }
            }
            else
            {
                foreach (string fieldName in fieldsList)
                {
                    // The parameter test uses the raw stored name. The flattened test and all
                    // later lookups use the stripped identifier.
                    string fieldIdentifier = ProfileHelper.StripFieldName (fieldName);
                    if (ProfileHelper.IsParameterField (fieldName) == true)
                    {
                        // A parameter field is created only if some qualifier type declares a
                        // parameter with the stripped identifier; otherwise the name adds nothing.
                        if (0 < entityContainer.QualifierTypes.Count)
                        {
                            foreach (IQualifierType qualifier in entityContainer.QualifierTypes)
                            {
                                if (qualifier.QualifierParameters != null)
                                {
                                    foreach (QualifierParameter qualifierParam in qualifier.QualifierParameters)
                                    {
                                        if (qualifierParam.Identifier == fieldIdentifier)
                                        {
                                            bool found = false;
                                            // A QualifierParameter field already in the collection
                                            // with the same identifier blocks a second one. Two
                                            // stored names that strip to the same identifier
                                            // therefore give one field.
                                            foreach (IField field in modelItemCollection)
                                            {
                                                if (field != null &&
                                                    field.FieldType == FieldType.QualifierParameter &&
                                                    field.Identifier == qualifierParam.Identifier)
                                                {
                                                    found = true;
                                                    break;
                                                }
                                            }
                                            if (found == true)
                                            {
                                                // This break leaves only the parameter loop of the
                                                // current qualifier. Later qualifiers are still
                                                // scanned, but any match there hits the same
                                                // duplicate check.
                                                break;
                                            }
                                            EntityContainerTypeFieldEx fieldItem =
                                                fieldSerializer.Load (null, modelItemCollection,
                                                    qualifierParam.Identifier, new object[]
                                                    {
                                                        project,
                                                        uiProfile,
                                                        tab
                                                    }) as EntityContainerTypeFieldEx;
                                            fieldItem.StateLocked = true;
                                            fieldItem.FieldType = FieldType.QualifierParameter;
                                            // For a parameter field, the property type identifier
                                            // comes from the parameter's PropertyTypeName, not
                                            // from its identifier.
                                            fieldItem.PropertyTypeIdentifier = qualifierParam.PropertyTypeName;
                                            fieldItem.StateLocked = false;
                                            modelItemCollection.Add (fieldItem);
                                            // After one field is added for this qualifier,
                                            // scanning of its remaining parameters stops. A match
                                            // in a later qualifier is caught by the duplicate
                                            // check above.
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else if (ProfileHelper.IsFlattenedPropertyField (fieldIdentifier) == true)
                    {
                        // Flattened fields are built straight from the stripped identifier with no
                        // lookup. Only FieldType is set; PropertyTypeIdentifier is left as the
                        // child serializer made it.
                        EntityContainerTypeFieldEx fieldItem =
                            fieldSerializer.Load (null, modelItemCollection, fieldIdentifier,
                                new object[] {project, uiProfile, tab}) as EntityContainerTypeFieldEx ;
                        fieldItem.StateLocked = true;
                        fieldItem.FieldType = FieldType.Flattened;
                        fieldItem.StateLocked = false;
                        PropertyType propType = fieldItem.PropertyType;
                        modelItemCollection.Add (fieldItem);
                    }
                    else
                    {
                        // look through the set of property types
                        EntityContainerTypeFieldEx fieldItem = null;
                        // Entity types are tried in order and the first one whose descriptor
                        // resolves wins. The field takes pd.Identifier, which may differ from the
                        // stored name.
                        foreach (IEntityType entityType in entityContainer.EntityTypes)
                        {
                            IPropertyDescriptor pd =
                                ProfileHelper.GetPropertyDescriptor (fieldIdentifier, entityType, project);
                            if (pd != null)
                            {
                                fieldItem =
                                    fieldSerializer.Load (null, modelItemCollection, pd.Identifier,
                                        new object[] {project, uiProfile, tab}) as EntityContainerTypeFieldEx;
                                fieldItem.StateLocked = true;
                                fieldItem.FieldType = FieldType.PropertyType;
                                fieldItem.PropertyTypeIdentifier = pd.Identifier;
                                fieldItem.StateLocked = false;
                                break;
                            }
                        }
                        // If no entity type resolves the name, fieldItem is still null and a null
                        // entry is added at this position.
                        modelItemCollection.Add (fieldItem);
                    }
                }
            }
        }

        // The same collection instance that was passed in is returned, filled in place.
        return item;
        }

        /// <summary> Saves model object data to a persistence object handled by this serializer.
		/// </summary>
		/// <remarks> Even in a simple save, where there is no real work to do a
		/// persistence object of the correct type must be returned as a non-null
		/// value to push the save process through to the model object itself. </remarks>
		/// <param name="item"> item containing the data to be saved. </param>
		/// <param name="parentPersistentObject"> parent persistence object (same XmlNode).</param>
		/// <returns> persistence object the was used to save the data out of the model object
		/// passed. Cannot be null. </returns>
		public override object Save(object item, object parentPersistentObject)
		{
            // The item is the Fields collection. Its parent is the tab, and the UI profile sits
            // two levels above the tab, past the tab collection.
            IModelItemCollectionInternal collection = item as IModelItemCollectionInternal;
            EntityContainerTypeTabEx tab = 
                collection.ParentItem as EntityContainerTypeTabEx;
			UIProfileEx uiProfile =
				tab.ParentItem.ParentItem as UIProfileEx;

            IModelObjectSerializer fieldSerializer = GetSerializer("Field");
            
            // The parentPersistentObject argument is not used; every field is written into the UI
            // profile through the child serializer.
            foreach ( IField field in tab.Fields )
            {
                fieldSerializer.Save(field, uiProfile);
            }
            
			// Null is returned; the tab serializer in this document ignores the result of this
			// call.
			return null;
		}

    }
}

/*
 * Models one property of a DocuLink folder as an XML item whose persisted attributes mirror a
 * referenced DocuLink property type. Assigning that reference copies its identifier, data type
 * name, length and filterability into the item. The identifier is read back from the stored
 * reference name rather than from an XML attribute of its own. Other members walk two parent
 * levels up to the owning folder to find filters, descendant ancestor filters and config
 * parameters that name this property, to count the entity types that use it, and to check
 * primary-key and blob use during validation. A static helper collects the resolved property types
 * from a list of folder properties.
 */
using System;
using System.Globalization;
using System.Xml;
using AlraVia.Cafe.Model;
using AlraVia.Cafe.Model.Xml;
using AlraVia.Customization.Model.DataDict;
using AlraVia.Customization.Model.DataDict.WS;
using AlraVia.Customization.Model.DataDict.WSExternal;
using AlraVia.Customization.Model.WS;
using AlraVia.Cafe.Util;

namespace AlraVia.Customization.Model.Project.WS
{
    public class DocuLinkFolderPropertyType : XmlModelItem, IDocuLinkFolderPropertyType
    {
        //
        // public members
        //

        public DocuLinkFolderPropertyType() : base("property")
        {
        }
        public DocuLinkFolderPropertyType(string nodeName) : base(nodeName)
        {
        }
        public DocuLinkFolderPropertyType(XmlNode node) : base(node.Name, node)
        {
        }
        public DocuLinkFolderPropertyType(string nodeName, XmlNode node) : base(nodeName, node)
        {
        }

        //
        // AbstractModelItem overridables
        //

        protected override void OnInitAttributes(AttributeCollection attributeCollection)
        {
            base.OnInitAttributes(attributeCollection);

            // DocuLinkPropertyType
            AbstractAttribute attribute = AddXmlModelItemRefAttribute(attributeCollection, "DocuLinkPropertyType", "name", typeof(DocuLinkPropertyType), "ParentItem.ParentItem.Connector.DocuLinkPropertyTypes.GetItemByIdentifier({0})");
            attribute.IsPersistent = true;
            attribute.EnableValidation = false;

            // Identifier
            attribute = AddAttribute(attributeCollection, "Identifier");
            attribute.IsPersistent = true;
            attribute.EnableValidation = false;

            // Type
            attribute = AddXmlAttribute(attributeCollection, "DocuLinkDataTypeName", "type");
            attribute.IsPersistent = true;
            attribute.EnableValidation = false;

            // MaxLength
            attribute = AddXmlAttribute(attributeCollection, "MaxLength", "maxlength");
            attribute.Type = typeof(long);
            attribute.IsPersistent = true;
            // -1 stays in place until a property type is assigned, because the
            // DocuLinkPropertyType setter overwrites it with that type's Length.
            attribute.InitialValue = -1L;
            attribute.EnableValidation = false;

            // Filterable
            attribute = AddXmlAttribute(attributeCollection, "Filterable", "filterable");
            attribute.Type = typeof(bool);
            attribute.IsPersistent = true;
            // A new property is filterable until an assigned property type says otherwise.
            attribute.InitialValue = true;
            attribute.EnableValidation = false;
        }

        public override string Identifier
        {
            get
            {
                return GetAttributeValue("Identifier") as string;
            }
            set
            {
                SetAttributeValue("Identifier", value);
            }
        }

        public override string DisplayIdentifier
        {
            get
            {
                // With no resolved reference, the display form is derived from the stored
                // Identifier; otherwise the referenced type's own display identifier is returned,
                // so a rename there shows up here.
                if (DocuLinkPropertyType == null)
                    return ExternalDataDictionariesUtil.ExtractPropertyTypeDisplayIdentifier(Identifier);
                else
                    return DocuLinkPropertyType.DisplayIdentifier;
            }
            set
            {
                // The value is written to the referenced property type, not to this item, so every
                // folder property sharing that type sees the change.
                DocuLinkPropertyType.DisplayIdentifier = value;
            }
        }

        public virtual IDocuLinkPropertyType DocuLinkPropertyType
        {
            get
            {
                return GetAttributeValue("DocuLinkPropertyType") as IDocuLinkPropertyType;
            }
            set
            {
                // Assigning a type also copies its identifier, XML data type name, length and
                // filterability, which keeps the persisted attributes in step with the reference;
                // value is dereferenced here, so it must not be null.
                SetAttributeValue("DocuLinkPropertyType", value);
                SetAttributeValue("Identifier", value.Identifier);
                SetAttributeValue("DocuLinkDataTypeName", DocuLinkDataTypeUtil.GetDocuLinkDataTypeXmlName(value.DocuLinkDataType));
                SetAttributeValue("MaxLength", value.Length);
                SetAttributeValue("Filterable", value.IsFilterable);
            }
        }

        public virtual DocuLinkDataType DocuLinkDataType
        {
            get
            {
                // This is derived from the stored type name rather than from the reference, so it
                // still answers when the reference is unresolved.
                return DocuLinkDataTypeUtil.GetDocuLinkDataType(DocuLinkDataTypeName);
            }
        }

        public virtual string DocuLinkDataTypeName
        {
            get
            {
                return GetAttributeValue("DocuLinkDataTypeName") as string;
            }
        }

        public virtual long MaxLength
        {
            get
            {
                // This unboxes the attribute, which is typed long and starts at -1L.
                return (long)GetAttributeValue("MaxLength");
            }
        }

        public virtual bool Filterable
        {
            get
            {
                return (bool)GetAttributeValue("Filterable");
            }
        }

        public virtual bool IsKeyProperty
        {
            get
            {
                // Avoid Cyclic dependency
                return ParentItem.Equals((ParentItem.ParentItem as IDocuLinkFolder).DocuLinkFolderKeyPropertyTypes);
            }
        }

        public override string TypeText
        {
            get
            {
                return DorraTecWS.GetString("DisplayType.DocuLinkFolderPropertyType");
            }
        }

        public bool IsUsedInLocalizedName
        {
            get
            {
                IDocuLinkFolder folder = ParentItem.ParentItem as IDocuLinkFolder;
                // Localized names refer to properties as [Identifier]. For example, Identifier
                // Title gives the pattern [Title], which is searched for as a substring of the
                // folder's ShortDisplayName.
                string pattern = "[" + Identifier + "]";
                if (folder.ShortDisplayName.IndexOf(pattern) != -1)
                    return true;
                else
                    return false;
            }
        }

        public string EntityTypeDisplayIdentifier
        {
            get
            {
                // pick the first containing record type
                string entityTypeDI = "";
                // The result stays empty when there is no parent or no resolved property type, and
                // also when the folder's connector is not a DocuLinkConnector.
                if (ParentItem != null && DocuLinkPropertyType != null)
                {
                    // find the record types containing the property type
                    string pt = DocuLinkPropertyType.Identifier;
                    IDocuLinkFolder folder = ParentItem.ParentItem as IDocuLinkFolder;
                    DocuLinkConnector docuLinkConnector = folder.Connector as DocuLinkConnector;
                    if (docuLinkConnector != null)
                    {
                        IProject project = AbstractModelItem.GetParentItemOfType(docuLinkConnector, typeof(IProject)) as IProject;

                        // use all entities in the data dictionary. We MUST determine the name of
                        // a record that uses the propertytype, include virtual ones
                        int nrRecordTypes = 0;
                        // Each entity type is counted at most once: the found flag and the breaks
                        // stop at the first matching primitive, relation or cross-dictionary
                        // relation descriptor. Only the first matching entity supplies the name.
                        foreach (IEntityType entity in docuLinkConnector.EntityContainerType.EntityTypes)
                        {
                            bool found = false;
                            foreach (AlraVia.Customization.Model.DataDict.IPrimitiveDescriptor pd in entity.PrimitiveDescriptors)
                            {
                                if (pd.PropertyType.Identifier == pt)
                                {
                                    found = true;
                                    if (entityTypeDI == "")
                                        entityTypeDI = entity.DisplayIdentifier;
                                    nrRecordTypes++;
                                    break;
                                }
                            }
                            if (!found)
                            {
                                foreach (AlraVia.Customization.Model.DataDict.IRelationDescriptor rd in entity.RelationDescriptors)
                                {
                                    if (rd.PropertyType.Identifier == pt)
                                    {
                                        found = true;
                                        if (entityTypeDI == "")
                                            entityTypeDI = entity.DisplayIdentifier;
                                        nrRecordTypes++;
                                        break;
                                    }
                                }
                            }
                            // check if part of project
                            if (!found && project != null)
                            {
                                // Cross-data-dictionary relations are held by the project's
                                // counterpart of the entity, looked up by the same identifier.
                                // They are checked only when the entity's own descriptors gave no
                                // match.
                                IProjectEntityType projectEntityType = project.ProjectEntityTypes.GetItemByIdentifier(entity.Identifier) as IProjectEntityType;
                                if (projectEntityType != null)
                                {
                                    foreach (AlraVia.Customization.Model.DataDict.IRelationDescriptor rd in projectEntityType.CrossDataDictionaryRelationDescriptors)
                                    {
                                        if (rd.PropertyType.Identifier == pt)
                                        {
                                            found = true;
                                            if (entityTypeDI == "")
                                                entityTypeDI = entity.DisplayIdentifier;
                                            nrRecordTypes++;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        // When more than one entity type uses the property, the name is replaced
                        // by a formatted count. For example, matches in Order and Invoice give
                        // nrRecordTypes 2, and the MultipleRecordTypes text is returned instead of
                        // Order.
                        if (1 < nrRecordTypes)
                            entityTypeDI = DorraTecWS.FormatString("EntityContainerField.MultipleRecordTypes", nrRecordTypes);
                    }
                }
                return entityTypeDI;
            }
        }

		//
		// IModelItem members overrides
		//

		public override IModelItemCollection GetReferencingItems(bool ignoreProjectDependencies)
		{
			// The following steps add the owning folder when its short display name embeds this
			// property. They then add the folder's value, context and ancestor filters, ancestor
			// filters anywhere below the folder, and config parameters whose value equals this
			// Identifier.
			IModelItemCollection<IModelItem> referencingItems = new ModelItemCollection<IModelItem>(ModelItemCollectionKeyMode.Reference, true);
			IDocuLinkFolder docuLinkFolder = ParentItem.ParentItem as IDocuLinkFolder;

			// Check localized names
			if (IsUsedInLocalizedName)
				referencingItems.Add(docuLinkFolder);

			// Check references in filters
			foreach(DocuLinkValueFilter f in docuLinkFolder.ValueFilters)
			{
				// Filters are matched by identifier, not by instance, so a filter that holds
				// another object with the same identifier is also reported.
				if(f.DocuLinkFolderPropertyType.Identifier == Identifier)			
					referencingItems.Add(f);
			}
			foreach(DocuLinkContextFilter f in docuLinkFolder.ContextFilters)
			{
				if(f.DocuLinkFolderPropertyType.Identifier == Identifier)			
					referencingItems.Add(f);
			}
			foreach(DocuLinkAncestorFilter f in docuLinkFolder.AncestorFilters)
			{
				if(f.DocuLinkFolderPropertyType.Identifier == Identifier)			
					referencingItems.Add(f);
			}

			// Check references in ancestor filters of child folders
			foreach (IDocuLinkFolder childFolder in docuLinkFolder.DocuLinkFolders)
				GetReferencedAncestorFilters(childFolder, referencingItems);

			// Check references in config parameters
			foreach(IDocuLinkConfigParameter ancestorFilter in docuLinkFolder.ConfigParameters)
			{
                // The value is compared as a string; a parameter value that is not a string
                // becomes null and matches only a null Identifier.
                if (ancestorFilter.Value as string == Identifier)			
					referencingItems.Add(ancestorFilter);
			}
			return referencingItems;
		}

		public bool IsRelation
		{
			get
			{
				// An unresolved reference is treated as a non-relation.
				if (DocuLinkPropertyType == null || !DocuLinkPropertyType.IsRelation)
					return false;
				else
					return true;
			}
		}

		public string DisplayedType
		{
			get
			{
				// For non-relations, the name of the DocuLinkDataType value derived from the
				// stored type name is shown.
				if (!IsRelation)
					return DocuLinkDataType.ToString();
				else
					return DorraTecWS.GetString("DCProperty.RelationDataType");
			}
		}

		public string DisplayedDescription
		{
			get
			{
				if (DocuLinkPropertyType == null)
					return string.Empty;

				return DocuLinkPropertyType.DisplayedDescription;
			}
		}

        protected override object OnReadAttributeValueFromSource(IModelItemAttribute modelItemAttribute, IModelItemCollection modelItemCollection, ReadAttributeValueMode readAttributeValueMode)
        {
            object modelItemValue = null;

            switch (modelItemAttribute.SourceName)
            {
                // The identifier is taken from the reference name stored for the
                // DocuLinkPropertyType attribute, so it stays in step with the persisted
                // reference.
                case "Identifier":
                    // get identifer from modelItemValue
                    XmlModelItemValue xmlModelItemValue = attributes["DocuLinkPropertyType"] as XmlModelItemValue;
                    modelItemValue = xmlModelItemValue.GetReferenceName();
                    break;
                default:
                    modelItemValue = base.OnReadAttributeValueFromSource(modelItemAttribute, modelItemCollection,
                        readAttributeValueMode);
                    break;
            }

            return modelItemValue;
        }
        protected override void OnWriteAttributeValueToSource(IModelItemAttribute modelItemAttribute, object value)
        {
            // Identifier is persisted only through the reference name, so writes to it are
            // dropped.
            if (modelItemAttribute.SourceName == "Identifier")
                return;

            base.OnWriteAttributeValueToSource(modelItemAttribute, value);
        }

        public override string ToString()
        {
            // This returns the Identifier, which may be null when no name is stored.
            return Identifier;
        }

        protected override ValidateError OnValidate(ValidateMode validateModeDone, ValidateMode validateModeToDo)
        {
            ValidateError validateError = null;

                // Only text validation is done. Each failing branch builds one Invalid error and
                // also logs an application-error message that includes the item type text and
                // identifier.
                if ((validateModeToDo & ValidateMode.Text) != 0)
                {
                    // For a reference that cannot be resolved, the message uses DisplayIdentifier,
                    // which here is derived from the stored Identifier.
                    if (DocuLinkPropertyType == null)
                    {
                        validateError = new ValidateError(ValidateErrorType.Invalid, "",
                            DorraTecWS.FormatString("DocuLinkFolderPropertyType.PropertyDoesNotExist", DisplayIdentifier));
                        string validationErrorMessage = DorraTecWS.FormatString("DmsAbstractModelItem.ErrorText.ValidationError", TypeText.ToLower(CultureInfo.InvariantCulture),
                                                                               Identifier, validateError.Description);
                        CafeLog.WriteMessage(LogType.ApplicationError, validationErrorMessage, false);
                    }
                    else
                    {
                        // check the proper type of the property
                        IPropertyType propertyType = DocuLinkPropertyType.PropertyType;
                        if (propertyType is IPrimitiveType)
                        {
                            IPrimitiveType primitive = propertyType as IPrimitiveType;
                            // A primitive from the data dictionary is checked only for key
                            // coverage: a primary-key column used here must be one of the folder's
                            // key properties. A primitive from any other source is checked only
                            // for the blob type.
                            if (primitive.SourceType == SourceType.DataDictionary)
                            {
                                // check that type is not pk, all pk must be included in the key properties of entity folders
                                if (primitive.IsPrimaryKey && !IsKeyProperty)
                                {
                                    IEntityType entity = GetParentItemOfType(primitive, typeof(IEntityType)) as IEntityType;
                                    IDocuLinkFolder docuLinkFolder = GetParentItemOfType(this, typeof(IDocuLinkFolder)) as IDocuLinkFolder;
                                    validateError = new ValidateError(ValidateErrorType.Invalid, "",
                                        DorraTecWS.FormatString("DocuLinkFolderPropertyType.Validate.ExternalIndexIncomplete",
                                                           primitive.DisplayIdentifier,
                                                               entity.DisplayIdentifier,
                                                               docuLinkFolder.Identifier));
                                    // The project is looked up only to name it in the logged
                                    // message.
                                    IProject project = GetParentItemOfType(this, typeof(IProject)) as IProject;

                                    string validationErrorMessage = DorraTecWS.FormatString("DmsProjectModelItem.ErrorText.ValidationError", TypeText.ToLower(CultureInfo.InvariantCulture),
                                                                                           Identifier, project.DisplayIdentifier, validateError.Description);
                                    CafeLog.WriteMessage(LogType.ApplicationError, validationErrorMessage, false);
                                }
                            }
                            else if (primitive.DataType == DataType.Blob)
                            {
                                // A blob primitive that does not come from the data dictionary is
                                // rejected as an unsupported long string.
                                IDocuLinkFolder docuLinkFolder = GetParentItemOfType(this, typeof(IDocuLinkFolder)) as IDocuLinkFolder;
                                validateError = new ValidateError(ValidateErrorType.Invalid, "",
                                    DorraTecWS.FormatString("DocuLinkFolderPropertyType.Validate.LongStringNotSupported",
                                       primitive.DisplayIdentifier,
                                           docuLinkFolder.Identifier));
                                IProject project = GetParentItemOfType(this, typeof(IProject)) as IProject;

                                string validationErrorMessage = DorraTecWS.FormatString("DmsProjectModelItem.ErrorText.ValidationError", TypeText.ToLower(CultureInfo.InvariantCulture),
                                    Identifier, project.DisplayIdentifier, validateError.Description);
                                CafeLog.WriteMessage(LogType.ApplicationError, validationErrorMessage, false);
                            }
                        }
                    }
                }
            return validateError;
        }
        /// <summary>
        /// This walks the folder subtree depth-first and adds each ancestor filter whose ancestor
        /// folder identifier equals the owning folder's identifier and whose ancestor property
        /// identifier equals this one. Filters that lack either reference are skipped.
        /// </summary>
        private void GetReferencedAncestorFilters(IDocuLinkFolder folder, IModelItemCollection refAncestorFilters)
        {
            // check this folder's ancestor filters
            foreach (DocuLinkAncestorFilter f in folder.AncestorFilters)
            {
                if (f.AncestorDocuLinkFolder != null && f.AncestorDocuLinkFolderPropertyType != null)
                    if (f.AncestorDocuLinkFolder.Identifier == ParentItem.ParentItem.Identifier)
                        if (f.AncestorDocuLinkFolderPropertyType.Identifier == Identifier)
                            refAncestorFilters.Add(f);
            }

            // get this folder's child folders: recursive call
            foreach (IDocuLinkFolder childFolder in folder.DocuLinkFolders)
                GetReferencedAncestorFilters(childFolder, refAncestorFilters);
        }

	
		#region IModelItem members


		public override IModelItem ReferencedModelItem
		{
			get
			{
                // Because the referenced item is the property type, changes to it reach this item
                // through OnReferencedModelItemChanged.
                return DocuLinkPropertyType;
			}
		}

		protected override void OnReferencedModelItemChanged(IModelItem baseItem, ChangeMode changeMode)
		{
			if (baseItem is DocuLinkPropertyType)
			{
				// Reassigning through the property setter copies the identifier, type name, length
				// and filterability again; OnChanged then reports the change of this item.
				this.DocuLinkPropertyType = baseItem as DocuLinkPropertyType;
				OnChanged();
			}
		}
		#endregion

		#region working lists
		/// <summary>
		/// Folder properties with no resolved property type are skipped, so the result can be
		/// shorter than the input.
		/// </summary>
		public static IModelItemCollection<IDocuLinkPropertyType> GetDocuLinkPropertyTypes(IModelItemCollection docuLinkFolderPropertyTypes)
		{

			IModelItemCollection<IDocuLinkPropertyType> docuLinkPropertyTypes = new ModelItemCollection<IDocuLinkPropertyType>(ModelItemCollectionKeyMode.Reference, true);
			IDocuLinkPropertyType docuLinkPropertyType;
			foreach (IDocuLinkFolderPropertyType docuLinkFolderPropertyType in docuLinkFolderPropertyTypes)
			{
				docuLinkPropertyType = docuLinkFolderPropertyType.DocuLinkPropertyType;
				if (docuLinkPropertyType != null)
					docuLinkPropertyTypes.Add(docuLinkFolderPropertyType.DocuLinkPropertyType);
			}
			return docuLinkPropertyTypes;

		}
		#endregion
    }
}

/*
 * Wraps a repository-side entity container object, held in DmsObject, in a model item with
 * attributes for its identifier, display name, entity types, qualifier types, fulltext settings
 * and owning project. OnInitAttributes declares those attributes. OnReadAttributeValueFromSource
 * fills them from the repository object, and OnWriteAttributeValueToSource pushes changes back to
 * it. Connect creates the repository object in the project: a plain container for the default
 * identifier and a dynamic one otherwise. It then writes the current attribute values into it and
 * attaches each entity and qualifier type through ConnectDmsSubItem. Disconnect reverses these
 * steps. DisplayIdentifier, the DocuLink members and the two nested validators adjust naming and
 * validation for DocuLink view and folder containers, the default container and containers named
 * after a single external entity type.
 */
using AlraVia.Customization.Model.DataDict;
using AlraVia.Customization.Model.Project.Xml;
using AlraVia.Cafe.Model;
using AlraVia.Cafe.Model.Serialize;
using AlraVia.Cafe.Exceptions;
using AlraVia.Cafe.Util;
using System.Diagnostics;
using System;
using System.Globalization;
using AlraVia.Customization.Model.WS;
using AlraVia.Customization.Model.DataDict.WSExternal;
using System.Collections.Generic;
using AlraVia.Customization.Model.Project.Adc;

namespace AlraVia.Customization.Model.Project.WS
{
  /// <summary>
  /// Implementation class for <see cref="IEntityContainerType"/> in SOAP interface.
  /// </summary>
  /// <includesource project="ModelWS" file="WS/Project/EntityContainerType.cs" type="class"/>
  ///	<include file="common.xml" path="AlraVia.Customization.Model/EntityContainerType/class/*" />
  public class EntityContainerType : CustType, IEntityContainerType
  {
    #region Constructors
    public EntityContainerType() : base()
    {
      // Every constructor calls Init, so the serializer check runs whichever way the item is
      // created, including when it wraps an existing repository object.
      Init();
    }

    public EntityContainerType(ITypeInternal dmsType) : base(dmsType)
    {
      Init();
    }

    public EntityContainerType(string identifier) : base(identifier)
    {
      Init();
    }

    /// <summary>
    /// Assigns an EntityContainerTypeXmlSerializer only when ItemType has none yet, so the first
    /// construction installs it and later constructions leave whatever serializer is already there.
    /// </summary>
    private void Init()
    {
      if (ItemType.Serializer == null)
      {
        ItemType.Serializer = new EntityContainerTypeXmlSerializer();
      }
    }
    #endregion

    #region Property Identifier

    /// <summary>
    /// Reads and writes the "Identifier" attribute directly. Changes while connected are forwarded
    /// to the repository object by OnAttributeValueModified.
    /// </summary>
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

    protected override void OnInitAttributes(AttributeCollection attributeCollection)
    {
      // The base attributes must exist first, because the Identifier and DisplayName attributes
      // fetched below come from the base collection and are only reconfigured here.
      base.OnInitAttributes(attributeCollection);

      AbstractAttribute attribute = (AbstractAttribute)attributeCollection["Identifier"];
      attribute.Accessibility = Accessibility.Protected;
      // Namespace, disallowed-namespace and regular-expression checks are switched off, so only
      // the validator's remaining checks apply to container identifiers.
      IdentifierValidator identifierValidator = new IdentifierValidator();
      identifierValidator.CheckNamespace = false;
      identifierValidator.CheckDisallowedNamespaces = false;
      identifierValidator.CheckRegularExpression = false;
      attribute.Validator = identifierValidator;

      attribute = attributeCollection["DisplayName"] as AbstractAttribute;
      // ShortDisplayNameValidator caps the name at 40 characters and makes it optional for
      // DocuLink and default containers.
      attribute.Validator = new ShortDisplayNameValidator();

      // Both collections are keyed by identifier and use PersistenceMode.None; their content is
      // filled from the repository object in OnReadAttributeValueFromSource rather than stored
      // with the item.
      AddGenericModelItemCollectionAttribute(attributeCollection, AttrNameEntityTypes,
        typeof(IEntityType), PersistenceMode.None, ModelItemCollectionKeyMode.Identifier,
        true, false, true, false, Accessibility.Protected, true, true, true);

      AddGenericModelItemCollectionAttribute(attributeCollection, "QualifierTypes",
        typeof(IQualifierType), PersistenceMode.None, ModelItemCollectionKeyMode.Identifier,
        true, false, true, false, Accessibility.Protected, true, true, true);

      // The project reference is resolved on demand in OnGetDynamicReferenceAttributeValue,
      // falling back to the nearest IProject parent.
      AddDynamicReferenceAttribute(attributeCollection, "Project", typeof(IProject), false);

      attribute = AddAttribute(attributeCollection, AttrNameFulltextEnabled);
      // The false initial value matters because the FulltextEnabled getter unboxes the attribute
      // value straight to bool.
      attribute.InitialValue = false;
      attribute.IsPersistent = true;
      attribute.IsMandatory = false;
      attribute.Accessibility = Accessibility.Protected;

      attribute = AddAttribute(attributeCollection, AttrNameFulltextId);
      attribute.InitialValue = string.Empty;
      attribute.IsPersistent = true;
      attribute.IsMandatory = false;
      attribute.Accessibility = Accessibility.Protected;
      // FulltextIdValidator warns only when fulltext is enabled and this id is an empty string.
      attribute.Validator = new FulltextIdValidator();
    }

    #endregion

    #region Internal Properties

    /// <summary>
    /// Null whenever DmsObject is unset, for example before Connect or after Disconnect, or when it
    /// does not implement this interface.
    /// </summary>
    private IEntityContainerTypeInternal EntityContainerTypeInternal
    {
      get
      {
        return DmsObject as IEntityContainerTypeInternal;
      }
    }

    /// <summary>
    /// Connect creates the default container with CreateEntityContainerType and all others with
    /// CreateDynamicEntityContainerType. Qualifier-type and fulltext code tests this cast for null
    /// before using it.
    /// </summary>
    private IDynamicEntityContainerTypeInternal DynamicEntityContainerTypeInternal
    {
      get
      {
        return DmsObject as IDynamicEntityContainerTypeInternal;
      }
    }

    #endregion

    #region Public Properties

    /// <summary>
    /// The project associated with this <see cref="IEntityContainerType"/>.
    /// <para>
    /// Grouping attribute "Project". Dynamic reference. Optional.
    /// </para>
    /// </summary>
    public IProject Project
    {
      get
      {
        // The value comes from OnGetDynamicReferenceAttributeValue, not from stored data alone.
        return GetAttributeValue("Project") as IProject;
      }
    }

    /// <summary>
    /// <see cref="IEntityType"/>s contained in this <see cref="IEntityContainerType"/>.
    /// <para>
    /// <see cref="IQueryValue"/> attribute "EntityTypes". Multiple. Mandatory. Ordered.
    /// </para>
    /// </summary>
    public IModelItemCollection<IEntityType> EntityTypes
    {
      get
      {
        // Returns the collection built by OnReadAttributeValueFromSource from the repository
        // container's entity types.
        return GetAttributeValue(AttrNameEntityTypes) as IModelItemCollection<IEntityType>;
      }
    }

    /// <summary>
    /// <see cref="IQualifierType"/>s contained in this <see cref="IEntityContainerType"/>.
    /// <para>
    /// <see cref="IQueryValue"/> attribute "QualifierTypes". Multiple. Mandatory. Ordered.
    /// </para>
    /// </summary>
    public IModelItemCollection<IQualifierType> QualifierTypes
    {
      get
      {
        return GetAttributeValue("QualifierTypes") as IModelItemCollection<IQualifierType>;
      }
    }

    #endregion

    #region More Public Properties
    /// <summary>
    /// These constants serve both as attribute names and as source names in the read and write
    /// switches below.
    /// </summary>
    private const string AttrNameEntityTypes = "EntityTypes";
    /// <summary>
    /// The singular "QualifierType" names one qualifier type set on the dynamic container, separate
    /// from the "QualifierTypes" collection.
    /// </summary>
    private const string AttrNameQualifierType = "QualifierType";

    // Fulltext
    private const string AttrNameFulltextEnabled = "FulltextEnabled";
    private const string AttrNameFulltextId = "FulltextId";

    // Expert Attributes

    /// <summary>
    /// Flag indicating if the extended fulltext search feature is enabled.
    /// </summary>
    /// <value>True if enabled, false otherwise.</value>
    /// <seealso cref="FulltextId">FullText Id</seealso>
    public virtual bool FulltextEnabled
    {
      get
      {
        // Unboxes directly; it depends on the attribute always holding a bool, which the initial
        // value of false provides.
        return (bool)GetAttributeValue(AttrNameFulltextEnabled);
      }
      set
      {
        SetAttributeValue(AttrNameFulltextEnabled, value);
      }
    }

    /// <summary>
    /// The id of the associated fulltext index. The affiliation between DC records and
    /// full text fields is made by sharing the same inxed id.
    /// </summary>
    /// <value>The id or null.</value>
    /// <seealso cref="FulltextEnabled">Enable/Disable</seealso>
    public virtual string FulltextId
    {
      get
      {
        // When read from the source this is never null; missing fulltext settings come back as an
        // empty string.
        return GetAttributeValue(AttrNameFulltextId) as string;
      }
      set
      {
        SetAttributeValue(AttrNameFulltextId, value);
      }
    }

    #endregion

    #region Connect / Disconnect

    public override void Connect(IModelItem parentModelItem)
    {
      // Connecting an item that is already connected does nothing, so repeated calls do not create
      // a second repository object.
      if (!Connected)
      {
        base.Connect(parentModelItem);

        // base.Connect runs before this so the project can be resolved, either from the stored
        // reference or through the newly set parent.
        Project project = Project as Project;
        IProjectInternal projectInternal = project.ProjectInternal;
        string identifier = Identifier;
        // A container is created only when the project has none with this identifier; otherwise a
        // ModelException with the DuplicateEntityContainerType text is thrown.
        if (projectInternal.getEntityContainerType(identifier) == null)
        {
          IEntityContainerTypeInternal entityContainerTypeInternal = null;
          // Only the identifier "ixos.ido:DefaultEntityContainer" gets a plain container; every
          // other identifier gets a dynamic one, which supports qualifier types and fulltext.
          if (IsDefaultEntityContainerType)
          {
            entityContainerTypeInternal = projectInternal.CreateEntityContainerType(identifier, true);
          }
          else
          {
            entityContainerTypeInternal = projectInternal.CreateDynamicEntityContainerType(identifier, true);
          }
          // DmsObject must be set before WriteAttributeValuesToSource, because the write hooks
          // reach the repository through the casts of DmsObject; unset, the qualifier and fulltext
          // writes would be skipped.
          DmsObject = entityContainerTypeInternal;
          WriteAttributeValuesToSource();
          // Registers for changes of ReferencedModelItem, the DocuLink node, which arrive in
          // OnReferencedModelItemChanged.
          RegisterReferencedModelItemChangedEvent();

          // Each sub-item is attached through ConnectDmsSubItem, which skips types the project
          // does not know and types already present.
          foreach (IEntityType entityType in EntityTypes)
          {
            ConnectDmsSubItem(entityType);
          }

          foreach (IQualifierType queryQualifierType in QualifierTypes)
          {
            ConnectDmsSubItem(queryQualifierType);
          }
        }
        else
        {
          string s = "Project.ErrorText.DuplicateEntityContainerType";
          object[] sFormatArgs = { identifier };
          throw new ModelException(DorraTecWS.FormatString(s, sFormatArgs));
        }
      }
    }

    public override void Disconnect(IModelItem parentModelItem)
    {
      // Only a connected item is torn down, so calling this twice is harmless.
      if (Connected)
      {
        Project project = Project as Project;
        IProjectInternal projectInternal = project.ProjectInternal;

        // Steps run in the reverse order of Connect: the change listener goes first, then the
        // repository object, then the base disconnect.
        UnregisterReferencedModelItemChangedEvent();

        projectInternal.removeEntityContainerType(Identifier);
        // After this, both internal casts return null, so later reads and writes skip the
        // repository.
        DmsObject = null;

        base.Disconnect(parentModelItem);
      }
    }

    public override void ConnectDmsSubItem(IModelItem subModelItem)
    {
      // The base step always runs, but the repository is touched only when connected; before that,
      // Connect calls this method again for every sub-item.
      base.ConnectDmsSubItem(subModelItem);

      if (Connected)
      {
        if (subModelItem is IEntityType)
        {
          IEntityType entityType = subModelItem as IEntityType;
          IProjectInternal projectInternal = ((Project)Project).ProjectInternal;
          // The repository entity type comes from the project by identifier. If the project has no
          // entry, nothing is added and no message is traced.
          IProjectEntityTypeInternal projectEntityType = projectInternal.GetProjectEntityType(entityType.Identifier);
          if (projectEntityType != null)
          {
            IEntityType entityTypeInternal = projectEntityType.EntityType;
            string identifier = entityTypeInternal.Identifier;
            // Duplicates are detected by identifier. For example, if the collection holds "A"
            // twice, the second call finds "A" already in the container, traces "Ignore" and
            // returns.
            foreach (IEntityType existingInternalEntityType in EntityContainerTypeInternal.getEntityTypes())
            {
              if (existingInternalEntityType.Identifier.Equals(identifier))
              {
                System.Diagnostics.Trace.WriteLine(
                  "Ignore Entity Type [" + identifier + "] for :" +
                  Project.DisplayIdentifier +
                  "\\" + Identifier
                );
                return;
              }
            }
            // Only reached when no repository entity type with the same identifier is present.
            EntityContainerTypeInternal.addEntityType(entityTypeInternal);
            System.Diagnostics.Trace.WriteLine(
              "Add Entity Type [" + identifier + "] to :" +
              Project.DisplayIdentifier +
              "\\" + Identifier
            );
          }
        }
        else
        {
          if (subModelItem is IQualifierType)
          {
            IQualifierType queryQualifierType = subModelItem as IQualifierType;
            IProjectInternal projectInternal = ((Project)Project).ProjectInternal;
            // Qualifier types are resolved through the project by identifier, like entity types,
            // and added only to the dynamic container.
            IQualifierTypeInternal qualifierTypeInternal = projectInternal.GetQualifierType(queryQualifierType.Identifier);
            if (qualifierTypeInternal != null)
            {
              string identifier = qualifierTypeInternal.getIdentifier();
              foreach (IQualifierTypeInternal existingQualifierTypeInternal in DynamicEntityContainerTypeInternal.getQualifierTypes())
              {
                // String == compares content, so this matches the Equals test used for entity
                // types.
                if (existingQualifierTypeInternal.getIdentifier() == identifier)
                {
                  System.Diagnostics.Trace.WriteLine(
                    "Ignore qualifier Type [" + identifier + "] for :" +
                    Project.DisplayIdentifier +
                    "\\" + Identifier
                  );
                  return;
                }
              }
              DynamicEntityContainerTypeInternal.AddQualifierType(qualifierTypeInternal);
              System.Diagnostics.Trace.WriteLine(
                "Add Qualifier Type [" + identifier + "] to :" +
                Project.DisplayIdentifier +
                "\\" + Identifier
              );
            }
          }
        }
      }
    }

    public override void DisconnectDmsSubItem(IModelItem subModelItem)
    {
      base.DisconnectDmsSubItem(subModelItem);

      // If the project no longer knows the type, the item itself (or its repository object) is
      // removed instead. Unlike connecting, this does not test Connected, only that a repository object exists.
      if (subModelItem is IEntityType && EntityContainerTypeInternal != null)
      {
        string identifier = subModelItem.Identifier;
        IEntityType entityType = ((Project)Project).ProjectInternal.GetEntityType(identifier);
        if (entityType != null)
        {
          // The project's own entity type object is removed, matching what ConnectDmsSubItem
          // added.
          EntityContainerTypeInternal.removeEntityType(entityType);
        }
        else if (subModelItem is DataDict.WS.EntityType)
        {
          // Fallback for a type the project no longer knows: the model item itself is passed for
          // removal.
          EntityContainerTypeInternal.removeEntityType(subModelItem as DataDict.WS.EntityType);
        }
      }
      if (subModelItem is IQualifierType && DynamicEntityContainerTypeInternal != null)
      {
        string identifier = subModelItem.Identifier;
        IQualifierTypeInternal queryQualifierType = ((Project)Project).ProjectInternal.GetQualifierType(identifier);
        if (queryQualifierType != null)
        {
          DynamicEntityContainerTypeInternal.RemoveQualifierType(queryQualifierType);
        }
        else if (subModelItem is QualifierType)
        {
          // Fallback: the qualifier's own repository object is removed when the project lookup by
          // identifier finds nothing.
          queryQualifierType = (subModelItem as QualifierType).DmsObject as IQualifierTypeInternal;
          DynamicEntityContainerTypeInternal.RemoveQualifierType(queryQualifierType);
        }
      }
    }

    #endregion

    #region Validate

    protected override ValidateError OnValidate(ValidateMode validateModeDone, ValidateMode validateModeToDo)
    {
      // Only the first error is kept. A DocuLink error suppresses the empty-container check, and
      // any error here skips base validation.
      ValidateError error = null;

      // These checks run only when the Source validation mode is requested.
      if ((validateModeToDo & ValidateMode.Source) != 0)
      {
        // make sure the associated DocuLink item exists
        if (IsDocuLinkViewEntityContainerType || IsDocuLinkFolderEntityContainerType)
        {
          // DocuLinkNode is null when the project has no DocuLink model or no view or folder
          // matches the mapped name.
          if (DocuLinkNode == null)
          {
            ValidateErrorType validateErrorType = ValidateErrorType.Invalid;
            string attributeName = "";
            string s = "EntityContainerType.DocuLinkViewDoesNotExist";
            object[] sFormatArgs = { Identifier };
            error = new ValidateError(validateErrorType, attributeName, DorraTecWS.FormatString(s, sFormatArgs));

            string errorDescr = DorraTecWS.FormatString("DmsProjectModelItem.ErrorText.ValidationError", TypeText.ToLower(CultureInfo.InvariantCulture), Identifier, Project.DisplayIdentifier, error.Description);
            // The error is both returned and written to the log with a localized description
            // naming the type, identifier and project.
            CafeLog.WriteMessage(LogType.Error, errorDescr, new object[1] { false });
          }
        }
        // An empty container is reported as Information on the EntityTypes attribute, not as an
        // error. For example, a DocuLink view container whose view is missing returns Invalid and
        // never reaches this check.
        if (error == null && EntityTypes.Count == 0)
        {
          string errorDescription = DorraTecWS.FormatString("EntityContainerType.ValidationError.ShouldNotBeEmpty", DisplayIdentifier);
          error = new ValidateError(ValidateErrorType.Information, AttrNameEntityTypes, errorDescription);
        }
      }
      if (error == null)
      {
        // Base validation runs only when this method found nothing.
        error = base.OnValidate(validateModeDone, validateModeToDo);
      }
      return (error);
    }

    #endregion

    #region OnReadAttributeValueFromSource, OnWriteAttributeValueToSource

    protected override object OnReadAttributeValueFromSource(IModelItemAttribute modelItemAttribute, IModelItemCollection modelItemCollection, ReadAttributeValueMode readAttributeValueMode)
    {
      object retVal = null;

      // Each case builds a value from the repository object; the collection cases fill the
      // collection passed in and return that same instance.
      switch (modelItemAttribute.SourceName)
      {
        case AttrNameEntityTypes:
          {
            bool modified = false;
            // Each repository entity type is matched to the project's entity type of the same
            // identifier; unmatched ones are logged as warnings and skipped.
            foreach (IEntityType internalEntityType in EntityContainerTypeInternal.getEntityTypes())
            {
              string identifier = internalEntityType.Identifier;
              IProjectEntityType projectEntityType = Project.ProjectEntityTypes.GetItemByIdentifier(identifier) as IProjectEntityType;
              if (projectEntityType != null)
              {
                // The internal or external label is used only in the trace message.
                string type = !Model.CustomizationContextInternal.IsEofObject(internalEntityType) ? "internal" : "external";
                System.Diagnostics.Trace.WriteLine("Add " + type + " Entity Type [" + identifier + "] to : " + Project.DisplayIdentifier + "\\" + Identifier);
                IEntityType entityType = projectEntityType.ReferencedEntityType;
                if (entityType == null)
                {
                  // When the referenced type cannot be resolved but the identifier is external, a
                  // placeholder ExternalEntityTypeInvalid keeps the entry in the collection
                  // instead of dropping it.
                  if (ExternalDataDictionariesUtil.IsExternalIdentifier(identifier))
                  {
                    entityType = new ExternalEntityTypeInvalid(identifier);
                  }
                }
                if (entityType != null)
                {
                  modelItemCollection.Add(entityType);
                  modified = true;
                }
                else
                  CafeLog.WriteMessage(LogType.Warning,
                    "Missing record type '" + identifier + "' referenced by query specification type '" + Identifier + "' ignored.");
              }
              else
                CafeLog.WriteMessage(LogType.Warning,
                  "Missing project record type '" + identifier + "' referenced by query specification type '" + Identifier + "' ignored.");
            }
            // OnChanged fires once after the loop, and only if at least one type was added.
            if (modified)
              modelItemCollection.OnChanged();
            retVal = modelItemCollection;
          }
          break;

        case "QualifierTypes":
          {
            // The default container has no dynamic object, so its QualifierTypes collection comes
            // back unchanged.
            if (DynamicEntityContainerTypeInternal != null)
            {
              bool modified = false;
              foreach (IQualifierTypeInternal qualifierTypeInternal in DynamicEntityContainerTypeInternal.getQualifierTypes())
              {
                string identifier = qualifierTypeInternal.getIdentifier();
                // Qualifier types are matched to the project by identifier; unknown ones are
                // logged and skipped.
                IQualifierType queryQualifierType = Project.QualifierTypes.GetItemByIdentifier(identifier) as IQualifierType;
                if (queryQualifierType != null)
                {
                  modelItemCollection.Add(queryQualifierType);
                  modified = true;
                }
                else
                  CafeLog.WriteMessage(LogType.Warning,
                    "Unknown qualifier type '" + identifier + "' referenced by entity container type '" + Identifier + "' - ignored!");
              }
              if (modified)
                modelItemCollection.OnChanged();
            }
            retVal = modelItemCollection;
          }
          break;

        case "ixos.dms:Id":
          {
            // Read straight from the repository; OnWriteAttributeValueToSource ignores writes to
            // this source name.
            retVal = EntityContainerTypeInternal.getIdentifier();
          }
          break;

        case AttrNameQualifierType:
          {
            if (DynamicEntityContainerTypeInternal != null)
            {
              IQualifierTypeInternal qualifierTypeInternal = DynamicEntityContainerTypeInternal.getQualifierType();
              // An error item is wrapped in a new QualifierType, while a normal one is looked up
              // in the project by identifier, which returns null if the project lacks it.
              if (qualifierTypeInternal is IErrorItem)
              {
                retVal = new QualifierType(qualifierTypeInternal);
              }
              else if (qualifierTypeInternal != null)
              {
                retVal = Project.QualifierTypes.GetItemByIdentifier(DynamicEntityContainerTypeInternal.getQualifierType().getIdentifier());
              }
              else
                retVal = null;
            }
            else
              retVal = null;
          }
          break;

        case AttrNameFulltextEnabled:
          {
            // Fulltext is not stored as a flag: it counts as enabled exactly when the dynamic
            // container has a fulltext qualifier, and as disabled when there is no dynamic
            // container.
            if (DynamicEntityContainerTypeInternal != null)
            {
              retVal = (DynamicEntityContainerTypeInternal.getFulltextQualifier() != null);
              break;
            }

            retVal = false;
          }
          break;

        case AttrNameFulltextId:
          {
            // Starts empty, so a missing dynamic container or a missing fulltext qualifier both
            // give an empty string.
            string identifier = string.Empty;
            if (DynamicEntityContainerTypeInternal != null)
            {
              QualifierItemFullTextInternal qualifierItemFullText = DynamicEntityContainerTypeInternal.getFulltextQualifier();

              if (qualifierItemFullText != null)
                identifier = qualifierItemFullText.getFulltextId();

            }
            // A null id from the qualifier is turned into an empty string too. For example, a
            // qualifier whose getFulltextId returns null reads as "".
            if (identifier != null)
            {
              retVal = identifier;
              break;
            }

            retVal = string.Empty;
          }
          break;

        default:
          {
            // All other attributes are read by the base implementation.
            retVal = base.OnReadAttributeValueFromSource(modelItemAttribute, modelItemCollection, readAttributeValueMode);
          }
          break;
      }
      return (retVal);
    }

    protected override void OnWriteAttributeValueToSource(IModelItemAttribute modelItemAttribute, object value)
    {
      // The repository identifier is only read here; renames reach it through
      // OnAttributeValueModified instead.
      if (modelItemAttribute.SourceName == "ixos.dms:Id")
      {
        // read only attribute -> ignore!
        return;
      }

      if (modelItemAttribute.SourceName.Equals(AttrNameQualifierType))
      {
        if (value != null)
        {
          if (DynamicEntityContainerTypeInternal != null)
          {
            // The value's own repository object is preferred; when it has none, the qualifier is
            // looked up in the project by identifier.
            IQualifierTypeInternal qualifierTypeInternal = (value as QualifierType).DmsObject as IQualifierTypeInternal;
            if (qualifierTypeInternal == null)
            {
              qualifierTypeInternal = ((Project)Project).ProjectInternal.GetQualifierType((value as IQualifierType).Identifier);
            }
            DynamicEntityContainerTypeInternal.setQualifierType(qualifierTypeInternal);
            System.Diagnostics.Trace.WriteLine(
              "Add QualifierType [" + qualifierTypeInternal.getIdentifier() + "] to :" +
              Project.DisplayIdentifier +
              "\\" + Identifier
            );
          }
        }
        else
        {
          if (DynamicEntityContainerTypeInternal != null)
          {
            // Writing null clears the single qualifier type on the dynamic container.
            DynamicEntityContainerTypeInternal.setQualifierType(null);
          }
        }
      }
      else if (modelItemAttribute.SourceName.Equals(AttrNameFulltextEnabled))
      {
        if (DynamicEntityContainerTypeInternal != null)
        {
          // Enabling creates a fulltext qualifier from the current FulltextId attribute; disabling
          // removes the qualifier, and with it the stored id.
          bool enabled = (bool)value;
          if (enabled)
          {
            // The id is read from the model attribute, so an id set while fulltext was off becomes
            // active here.
            string identifier = GetAttributeValue(AttrNameFulltextId) as string;
            DynamicEntityContainerTypeInternal.setFulltextQualifier(new QualifierItemFullTextInternal(identifier));
          }
          else
          {
            // Remove any fulltext setup.
            DynamicEntityContainerTypeInternal.setFulltextQualifier(null);
          }
          return;
        }
      }
      else if (modelItemAttribute.SourceName.Equals(AttrNameFulltextId))
      {
        // An id written while fulltext is off is not sent to the repository; it stays in the
        // attribute until FulltextEnabled is set to true, which reads it.
        if (DynamicEntityContainerTypeInternal != null)
        {
          bool enabled = (bool)GetAttributeValue(AttrNameFulltextEnabled);
          if (enabled)
          {
            // Writing the id replaces the whole fulltext qualifier rather than updating the
            // existing one.
            DynamicEntityContainerTypeInternal.setFulltextQualifier(new QualifierItemFullTextInternal(value as string));
          }
          return;
        }
      }
      else
      {
        // Only attributes not handled above reach the base writer.
        base.OnWriteAttributeValueToSource(modelItemAttribute, value);
      }
    }

    #endregion

    protected override IModelItem OnGetDynamicReferenceAttributeValue(IModelItemAttributeInternal modelItemAttribute)
    {
      IModelItem retVal = null;

      switch (modelItemAttribute.Name)
      {
        // An explicitly stored project wins; otherwise the nearest ancestor implementing IProject
        // is used.
        case "Project":
          {
            retVal = modelItemAttribute.ValueInternal as IModelItem;
            if (retVal == null)
            {
              retVal = AlraVia.Cafe.Model.AbstractModelItem.GetParentItemOfType(this, typeof(IProject));
            }
          }
          break;

        default:
          {
            retVal = base.OnGetDynamicReferenceAttributeValue(modelItemAttribute);
          }
          break;
      }
      return (retVal);
    }

    #region OnAttributeValueModified

    /// <summary>
    /// Overridden to set new display identifier in underlying DMS object.
    /// </summary>
    /// <param name="modelItemAttribute"></param>
    /// <param name="valueOld"></param>
    /// <param name="valueNew"></param>
    public override void OnAttributeValueModified(IModelItemAttribute modelItemAttribute, object valueOld, object valueNew)
    {
      // Identifier changes are forwarded only while connected; unconnected items pass their
      // identifier to Connect instead.
      if ((modelItemAttribute.Name == "Identifier") && Connected)
      {
        // Keeps the repository identifier, read back through "ixos.dms:Id", equal to the model
        // identifier.
        EntityContainerTypeInternal.setProperty("ixos.dms:Id", valueNew as string);
        foreach (var entityType in EntityTypes)
        {
          // An external entity type is renamed when its identifier equals the new container
          // identifier. For example, renaming the container to external id X while it holds
          // external type X calls renameEntityType(old, X).
          if (ExternalDataDictionariesUtil.IsExternalIdentifier((entityType as IModelItem).Identifier) && (entityType as IModelItem).Identifier == (string)valueNew)
          {
            EntityContainerTypeInternal.renameEntityType(valueOld as string, valueNew as string);
          }
        }
      }
      // The base handler runs for every attribute, whether or not the identifier branch ran.
      base.OnAttributeValueModified(modelItemAttribute, valueOld, valueNew);
    }

    #endregion

    #region View Spec Methods

    public override IModelItem ReferencedModelItem
    {
      // The DocuLink view or folder this container mirrors, or null for ordinary containers.
      get { return DocuLinkNode; }
    }

    protected override void OnReferencedModelItemChanged(IModelItem baseItem, ChangeMode changeMode)
    {
      // The node kind picks the naming scheme, so views and folders map to different container
      // prefixes.
      bool isView = (baseItem is IDocuLinkView);
      string identifier = DocuLinkUtil.MapDCNodeNameToECTName(baseItem.Identifier, isView);
      // The identifier is assigned and OnChanged raised only when the mapped name differs, so an
      // unchanged node name produces no change event.
      if (Identifier != identifier)
      {
        Identifier = identifier;
        OnChanged();
      }
    }

    #endregion

    #region Clone

    public override IModelItem Clone()
    {
      // Cloning is left entirely to the base class; neither overload adds container-specific
      // steps.
      IModelItem cloneToReturn = base.Clone();
      return (cloneToReturn);
    }

    public override IModelItem Clone(CopyMode copyMode, List<string> shallowCloneAttributeNames)
    {
      return (base.Clone(copyMode, shallowCloneAttributeNames));
    }

    #endregion

    #region CafeCore Interface Implementation

    public override string TypeText
    {
      // A localized type label; OnValidate lowercases it for the validation log message.
      get { return (DorraTec.GetString("DisplayType.EntityContainerType")); }
    }

    public override string DisplayIdentifier
    {
      get
      {
        string id = this.Identifier;
        // The single item is fetched first, but it is only dereferenced after the Count == 1 test.
        IEntityType singleEntityType = EntityTypes.GetSingleItem() as IEntityType;
        if (IsDocuLinkFolderEntityContainerType || IsDocuLinkViewEntityContainerType)
        {
          // DocuLink containers show only the part after the first colon. For example,
          // "ixos.biz.doculink.view:Orders" shows as "Orders".
          int index = id.IndexOf(":");
          if (index >= 0)
          {
            id = id.Substring(index + 1);
          }
        }
        else if (EntityTypes.Count == 1 && ExternalDataDictionariesUtil.IsExternalIdentifier(singleEntityType.Identifier) && singleEntityType.Identifier == Identifier)
        {
          // A container named after its only external entity type shows that type's extracted
          // display identifier instead of its raw identifier.
          id = ExternalDataDictionariesUtil.ExtractExternalEntityTypeDisplayIdentifier(id);
        }
        // "ixos." (5 characters) is shown as "alravia.". For example, "ixos.ido:X" shows as
        // "alravia.ido:X".
        if (WSAbstractModelItem.MaskIxosInIdentifiers && id != null && id.StartsWith("ixos."))
        {
          id = "alravia." + id.Substring(5);
        }
        return id;
      }

      // DocuLink and ordinary containers take the value as given; only the single external entity
      // type case maps it back to a full identifier.
      set
      {
        string identifier = this.Identifier;
        string newIdentifier = value;
        IEntityType singleEntityType = EntityTypes.GetSingleItem() as IEntityType;
        if (IsDocuLinkFolderEntityContainerType || IsDocuLinkViewEntityContainerType)
        {
          newIdentifier = value;
        }
        else if (EntityTypes.Count == 1 && singleEntityType is ExternalEntityType)
        {
          string identifierEntityType = value;
          // When the value equals the entity type's display identifier, the type's full identifier
          // is used, so the container keeps matching its entity type.
          if (singleEntityType.DisplayIdentifier == value)
          {
            identifierEntityType = singleEntityType.Identifier;
          }
          newIdentifier = identifierEntityType;
        }
        else
        {
          newIdentifier = value;
        }
        // This reverses the masking in the getter: "alravia." (8 characters) goes back to
        // "ixos.", but only when the current identifier already starts with "ixos.". For example,
        // "alravia.ido:X" becomes "ixos.ido:X".
        if (WSAbstractModelItem.MaskIxosInIdentifiers && !string.IsNullOrEmpty(identifier) && !string.IsNullOrEmpty(newIdentifier) && identifier.StartsWith("ixos.") && newIdentifier.StartsWith("alravia."))
        {
          newIdentifier = "ixos." + newIdentifier.Substring(8);
        }
        // Assigning Identifier goes through OnAttributeValueModified, which updates the repository
        // when connected.
        Identifier = newIdentifier;
      }
    }


    public override bool ReadOnly
    {
      get
      {
        // An item is read only once it has an identifier and its SourceType is Base.
        return ((this.Identifier != null) && (this.SourceType == SourceType.Base));
      }
    }

    #endregion

    /// <summary>
    /// Test if this entity container is ido:DefaultEntityContainer.
    /// </summary>
    public bool IsDefaultEntityContainerType
    {
      get
      {
        // Compares against the raw attribute value, so a null identifier yields false instead of
        // throwing.
        return ("ixos.ido:DefaultEntityContainer".Equals(GetAttributeValue("Identifier")));
      }
    }

    #region DocuLink Support

    /// <summary>
    /// This prefix test and the folder test below choose the DocuLink branches in
    /// DisplayIdentifier, OnValidate, DocuLinkNode and ShortDisplayNameValidator.
    /// </summary>
    public bool IsDocuLinkViewEntityContainerType
    {
      get
      {
        return (Identifier.StartsWith("ixos.biz.doculink.view:"));
      }
    }

    public bool IsDocuLinkFolderEntityContainerType
    {
      get
      {
        return (Identifier.StartsWith("ixos.biz.doculink.folder:"));
      }
    }

    public IDocuLinkNode DocuLinkNode
    {
      get
      {
        // No DocuLink model means no node, and OnValidate then reports DocuLink containers as
        // invalid.
        DocuLinkModel docuLinkModel = Project.DocuLinkModel as DocuLinkModel;
        if (docuLinkModel != null)
        {
          if (IsDocuLinkViewEntityContainerType)
          {
            // The container identifier is mapped to the node name, and the first view with an
            // equal identifier is returned.
            string identifier = DocuLinkUtil.MapECTNameToDCNodeName(Identifier);
            foreach (IDocuLinkView docuLinkView in docuLinkModel.DocuLinkViews)
            {
              if (identifier.Equals(docuLinkView.Identifier))
              {
                return (docuLinkView);
              }
            }
          }
          else if (IsDocuLinkFolderEntityContainerType)
          {
            string identifier = DocuLinkUtil.MapECTNameToDCNodeName(Identifier);
            // Folders are searched recursively through GetDocuLinkFoldersRecursive, unlike views,
            // which are searched in a single flat list.
            foreach (IDocuLinkFolder docuLinkFolder in docuLinkModel.GetDocuLinkFoldersRecursive(false))
            {
              if (identifier.Equals(docuLinkFolder.Identifier))
              {
                return (docuLinkFolder);
              }
            }
          }
        }
        return (null);
      }
    }
    #endregion

    #region Validator Short Display Name

    /// <summary>
    /// Validater for yhe short display name. In case of docu link entity container types. It may be empty.
    /// </summary>
    public class ShortDisplayNameValidator : GenericModelItemAttributeValidator
    {
      public ShortDisplayNameValidator()
        : base()
      {
        // Display names longer than 40 characters fail validation, and a missing value is reported
        // as a warning.
        this.MaxLength = 40;
        this.CheckLength = true;
        this.CheckMandatoryAsWarning = true;

      }

      public override ValidateError Validate(IModelItemAttribute modelItemAttribute, object value, ValidateHint validateHint)
      {
        ValidateError validateError = null;
        EntityContainerType entityContainerType = modelItemAttribute.ParentItem as EntityContainerType;
        // The current flag is saved because CheckMandatory is changed on this instance for the
        // single call and restored afterwards.
        bool checkMantadory = CheckMandatory;
        // For DocuLink Entity Container Types the short display name may be empty 
        CheckMandatory = !entityContainerType.IsDocuLinkViewEntityContainerType && !entityContainerType.IsDocuLinkFolderEntityContainerType && !entityContainerType.IsDefaultEntityContainerType;
        validateError = base.Validate(modelItemAttribute, value, validateHint);
        // Restoring the flag keeps the container-specific setting from leaking into later
        // validations.
        CheckMandatory = checkMantadory;

        return validateError;
      }
    }

    #endregion

    #region Validator Full Text

    /// <summary>
    /// Validater for the FulltextId.
    /// </summary>
    public class FulltextIdValidator : IModelItemAttributeValidator
    {
      public virtual ValidateError Validate(IModelItemAttribute modelItemAttribute, object value, ValidateHint validateHint)
      {
        ValidateError validateError = null;
        IEntityContainerType entityContainerType = modelItemAttribute.ParentItem as IEntityContainerType;
        string fulltextId = value as string;

        bool fullTextEnabled = false;
        // A caller can pass the enabled state through EntityContainerFulltextValidateHint instead
        // of relying on the stored FulltextEnabled value.
        if (validateHint is EntityContainerFulltextValidateHint)
        {
          fullTextEnabled = (validateHint as EntityContainerFulltextValidateHint).FullTextEnabled;
        }
        else
        {
          fullTextEnabled = entityContainerType.FulltextEnabled;
        }
        // Only an exact empty string triggers the warning; a null or non-string value gives a null
        // fulltextId, which does not equal string.Empty. For example, enabled with "" warns, but
        // enabled with null does not.
        if (fullTextEnabled && (fulltextId == string.Empty))
        {
          validateError = new ValidateError(ValidateErrorType.Warning, AttrNameFulltextId, DorraTecWS.GetString("EntityContainerType.ValidationError.FulltextIdEmpty"));
        }
        return validateError;
      }
    }

    #endregion
  }
}

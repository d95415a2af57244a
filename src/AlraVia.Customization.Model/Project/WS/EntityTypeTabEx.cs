/*
 * Models one entity type's tab inside a UI profile, where each attribute is declared in
 * OnInitAttributes and read through GetAttributeValue. Fields are loaded on first read by a child
 * of the item type's serializer, which Init puts in place when missing. The references
 * ReferencedEntityType, UIProfile and DefaultProfileTab are resolved on demand by
 * OnGetDynamicReferenceAttributeValue, from a stored value or else from the project, the parent
 * chain or the default profile. OnValidate checks the profile links first and then validates
 * Fields and Tabs, stopping at the first error.
 */
using System;

using AlraVia.Cafe.Model;

using AlraVia.Customization.Model.DataDict;
using AlraVia.Customization.Model.Project;
using AlraVia.Customization.Model.Project.Serialize;
using AlraVia.Customization.Model.Project.WS;
using AlraVia.Customization.Model.WS;
using AlraVia.Customization.Model.WS.Validation;
using AlraVia.Customization.Util.WS;
using AlraVia.Cafe.Model.Serialize;

using System.Collections;

using AlraVia.Cafe.Model.Navigation;
using AlraVia.Cafe.Util;
using AlraVia.Customization.Model.Project.Serialize.Rewrite;
using System.Collections.Generic;
using AlraVia.Customization.Util.WS.Validation;
using System.Globalization;



namespace AlraVia.Customization.Model.Project.WS
{
  /// <summary>
  /// WS override of the EntityTypeTab class.
  /// </summary>
  public class EntityTypeTabEx : NonEntityProjectPart, IEntityTypeTab
  {
    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="EntityTypeTabEx"/> class.
    /// </summary>
    public EntityTypeTabEx()
    {
      // Init runs between setting StateLocked to true and back to false here and in the
      // (uiProfile, identifier) constructor; the two constructors taking an IEntityType call Init
      // without this.
      StateLocked = true;

      // With a null identifier, Init writes no identifier and only makes sure the serializer
      // exists.
      Init(null);

      StateLocked = false;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="EntityTypeTabEx"/> class.
    /// </summary>
    /// <param name="uiProfile">The UIProfile.</param>
    /// <param name="entityTypeIdentifier">The EntityType name of the referenced IdoModel.</param>
    public EntityTypeTabEx(IUIProfile uiProfile, string entityTypeIdentifier)
      : base(entityTypeIdentifier, uiProfile)
    {
      StateLocked = true;

      Init(entityTypeIdentifier);

      StateLocked = false;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="EntityTypeTabEx"/> class.
    /// </summary>
    /// <param name="uiProfile">The UIProfile.</param>
    /// <param name="entityType">The referenced EntityType.</param>
    public EntityTypeTabEx(IUIProfile uiProfile, IEntityType entityType)
      : base(entityType != null ? entityType.Identifier : null, uiProfile)
    {
      // A null entityType passes null to both the base constructor and Init, so no identifier
      // attribute is written.
      Init(entityType != null ? entityType.Identifier : null);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="EntityTypeTabEx"/> class.
    /// </summary>
    /// <param name="entityType">The referenced EntityType.</param>
    public EntityTypeTabEx(IEntityType entityType)
    {
      Init(entityType != null ? entityType.Identifier : null);
    }

    /// <summary>
    /// Extra initialization of the EntityTypeTabEx model object. Called from all constructors.
    /// </summary>
    /// <param name="entityTypeIdentifier">Identifier of referenceEntityType.</param>
    private void Init(string entityTypeIdentifier)
    {
      // An empty string is treated like null and leaves the identifier attribute untouched.
      if (!string.IsNullOrEmpty(entityTypeIdentifier))
      { // Set the tab's identifier here in case there is no serializer to do it.
        this.SetAttributeValue(ATTR_TABIDENTIFIER, entityTypeIdentifier);
      }

      // The serializer is assigned only when missing, so one already set on ItemType is kept;
      // loading Fields in OnReadAttributeValueFromSource depends on it being present.
      if (ItemType.Serializer == null)
      {
        // When we need to create or rewrite a LiveLink file we need the serializer.
        ItemType.Serializer = new UIProfileEntityTypeTabSerializer();
      }
    }
    #endregion

    /// <summary>
    /// For example, Identifier "Order" on this type gives "OrderEntityTypeTabEx", which differs
    /// from another item type's key for the same entity type.
    /// </summary>
    public override string HashKey
    {
      get
      {
        // Identifier is based on the entity type name which is not unique in cases multiple
        // UI profile item types share an entity type. Add the item type name to get uniqueness.
        return Identifier + GetType().Name;
      }
    }

    /// <summary>
    /// Display the AS type identifier of the referenced entity type.
    /// </summary>
    public override string DisplayIdentifier
    {
      // When no entity type resolves, the base display identifier is used instead.
      get { return ReferencedModelItem != null ? ReferencedModelItem.DisplayIdentifier : base.DisplayIdentifier; }
    }

    #region Attributes

    /// <summary>
    /// OnInitAttributes is called by the Attributes property and should only be called once.
    /// </summary>
    /// <param name="attributeCollection">The attribute collection to init attributes for.</param>
    protected override void OnInitAttributes(AttributeCollection attributeCollection)
    {
      base.OnInitAttributes(attributeCollection);
      // Identifier is read-only and not persisted; Init sets it directly through
      // ATTR_TABIDENTIFIER.
      AddAttribute(attributeCollection, "Identifier", typeof(string), false, PersistenceMode.Ignored, null, false, Accessibility.Read, true, false, false, null);
      // These three references hold no persisted value and are computed when read by
      // OnGetDynamicReferenceAttributeValue.
      AddDynamicReferenceAttribute(attributeCollection, "ReferencedEntityType", typeof(IEntityType), false);
      AddDynamicReferenceAttribute(attributeCollection, "UIProfile", typeof(IUIProfile), false);
      AddDynamicReferenceAttribute(attributeCollection, "DefaultProfileTab", typeof(ITab), false);
      // The three visibility flags start false, persist through LiveLink and are read and written
      // per FormType by GetUseDefaultVisibility and SetUseDefaultVisibility.
      AddAttribute(attributeCollection, "UseDefaultNewVisibility", typeof(bool), false, PersistenceMode.LiveLink, false, false, Accessibility.ReadWrite, true, false, false, null);
      AddAttribute(attributeCollection, "UseDefaultEditVisibility", typeof(bool), false, PersistenceMode.LiveLink, false, false, Accessibility.ReadWrite, true, false, false, null);
      AddAttribute(attributeCollection, "UseDefaultInspectVisibility", typeof(bool), false, PersistenceMode.LiveLink, false, false, Accessibility.ReadWrite, true, false, false, null);
      // Fields persists through LiveLink and is keyed by identifier, while Tabs uses
      // PersistenceMode.None.
      AddGenericModelItemCollectionAttribute(attributeCollection, "Fields", typeof(IField), PersistenceMode.LiveLink, ModelItemCollectionKeyMode.Identifier, false, false, true, false, Accessibility.ReadWrite, true, true, true);
      AddGenericModelItemCollectionAttribute(attributeCollection, "Tabs", typeof(ITab), PersistenceMode.None, ModelItemCollectionKeyMode.Identifier, false, false, true, false, Accessibility.ReadWrite, true, true, true);
      // FetchLimit and HitlistSortOrder have no initial value; the property names HitListSortOrder
      // and the attribute name "HitlistSortOrder" differ in case, so the string here must match
      // the one used in the property.
      AddAttribute(attributeCollection, "FetchLimit", typeof(object), false, PersistenceMode.LiveLink, null, false, Accessibility.ReadWrite, true, false, false, null);
      AddAttribute(attributeCollection, "HitlistSortOrder", typeof(IList), false, PersistenceMode.LiveLink, null, false, Accessibility.ReadWrite, true, false, false, null);
    }

    #endregion Attributes

    /// <summary>
    /// ConnectSubItem is called by Connect in Connected state.
    /// </summary>
    public override void ConnectSubItem(IModelItem modelItem)
    {
      // Only IField items that are AbstractModelItem instances and not yet connected are connected
      // to this tab; every other sub-item is left alone.
      AbstractModelItem modelItemAbstract = modelItem as AbstractModelItem;
      if (modelItemAbstract != null && !modelItemAbstract.Connected)
      {
        if (modelItem is IField)
        {
          modelItemAbstract.Connect(this);
          return;
        }
      }
    }

    /// <summary>
    /// DisconnectSubItem is called by Disconnect in Connected state.
    /// </summary>
    public override void DisconnectSubItem(IModelItem modelItem, bool reversible)
    {
      // The reverse of ConnectSubItem: only connected IField items are disconnected from this tab.
      AbstractModelItem modelItemAbstract = modelItem as AbstractModelItem;
      if (modelItemAbstract != null && modelItemAbstract.Connected)
      {
        if (modelItem is IField)
        {
          modelItemAbstract.Disconnect(this);
          return;
        }
      }
    }

    #region Validation

    /// <summary>
    /// Called by the Validate operation of the ModelItem infrastructure.
    /// </summary>
    protected override ValidateError OnValidate(ValidateMode validateModeDone, ValidateMode validateModeToDo)
    {
      ValidateError validateError = null;

      // Checks run only when the Model flag is set in validateModeToDo; otherwise null is
      // returned.
      if ((validateModeToDo & ValidateMode.Model) != 0)
      {
        if (UIProfile == null)
        {
          // A missing profile is an integrity error and is logged as a diagnostic warning, with
          // empty strings passed for the profile and project identifiers because neither can be
          // read.
          validateError = new ValidateError(ValidateErrorType.Integrity, "", DorraTecWS.FormatString("EntityTypeTab.UIProfileDoesNotExist", Identifier));
          string errorMsg = DorraTecWS.FormatString("DmsUIProfileModelItem.ErrorText.ValidationError", TypeText.ToLower(CultureInfo.InvariantCulture), Identifier, "", "", validateError.Description);

          CafeLog.WriteMessage(LogType.DiagWarn, errorMsg, false);
        }
        else if (UIProfile.IsDefaultProfile == false && DefaultProfileTab == null)
        {
          validateError = new ValidateError(ValidateErrorType.Integrity, "", DorraTecWS.FormatString("EntityTypeTab.DefaultTabDoesNotExist", Identifier));
          string errorMsg = DorraTecWS.FormatString("DmsUIProfileModelItem.ErrorText.ValidationError", TypeText.ToLower(CultureInfo.InvariantCulture), Identifier, UIProfile.Identifier, Project.DisplayIdentifier, validateError.Description);

          CafeLog.WriteMessage(LogType.DiagWarn, errorMsg, false);
        }

        // The first error wins, so Fields is validated only if the profile checks passed, and Tabs
        // only if Fields passed too.
        if (validateError == null)
        {
          validateError = Fields.Validate(validateModeToDo, false);
        }
        if (validateError == null)
        {
          validateError = Tabs.Validate(validateModeToDo, false);
        }
      }
      return validateError;
    }

    #endregion

    protected override object OnReadAttributeValueFromSource(AlraVia.Cafe.Model.IModelItemAttribute modelItemAttribute, AlraVia.Cafe.Model.IModelItemCollection modelItemCollection, AlraVia.Cafe.Model.ReadAttributeValueMode readAttributeValueMode)
    {
      object returnValue = null;

      bool needSendChangedEvents = false;

      switch (modelItemAttribute.SourceName)
      {
        case "Fields":
          
          // The item type's serializer supplies a child serializer for "Fields", which fills
          // modelItemCollection for this tab's Identifier.
          IModelObjectSerializer modelObjectSerializer = ItemType.Serializer;
          IModelObjectSerializer serializer = modelObjectSerializer.GetSerializer(modelItemAttribute.SourceName);
          serializer.Load(modelItemCollection, this, Identifier);


          needSendChangedEvents = true;
          returnValue = modelItemCollection;
          break;

        default:
          {
            returnValue = base.OnReadAttributeValueFromSource(modelItemAttribute, modelItemCollection, readAttributeValueMode);
          }
          break;
      }

      // OnChanged is raised once, after loading completes, and only for the Fields case.
      if (needSendChangedEvents)
      { // Excute delayed fire of modifications
        modelItemCollection.OnChanged();
      }

      return returnValue;
    }

    protected override IModelItem OnGetDynamicReferenceAttributeValue(IModelItemAttributeInternal modelItemAttribute)
    {
      IModelItem returnValue = null;

      switch (modelItemAttribute.Name)
      {
        case "ReferencedEntityType":
          // A stored value is used first; otherwise the first project entity type whose identifier
          // equals this tab's Identifier supplies the reference, and no match leaves it null.
          returnValue = modelItemAttribute.ValueInternal as IModelItem;
          if (returnValue == null)
          { // Not assigned in Connect, use serialized identifier to get referenced entitytype
            foreach (IProjectEntityType projectEntityType in Project.ProjectEntityTypes)
            {
              if (((IModelItem)projectEntityType).Identifier == Identifier)
              {
                returnValue = projectEntityType.ReferencedEntityType;
                break;
              }
            }
          }
          break;

        case "UIProfile":
          returnValue = modelItemAttribute.ValueInternal as IModelItem; 	        
          if (returnValue == null)
          {
            // Without a stored value, the nearest parent implementing IUIProfile is used.
            returnValue = GetParentItemOfType(this, typeof(IUIProfile));
          }
          break;

        case "DefaultProfileTab":
          returnValue = modelItemAttribute.ValueInternal as IModelItem;
          if (returnValue == null)
          {
            // In the default profile the tab is its own default tab; this requires UIProfile to
            // resolve, or the dereference fails.
            if (UIProfile.IsDefaultProfile)
            {
              returnValue = this;
            }
            else
            {
              IEntityTypeTab referenceTab;
              // The default profile's tabs are scanned with recursive true, and the first entity
              // type tab referencing the same entity type is taken; no match leaves the result
              // null.
              foreach (ITab referenceModelItem in UIProfile.DefaultUIProfile.GetTabs(true, false))
              {
                if (referenceModelItem is IEntityTypeTab)
                {
                  referenceTab = referenceModelItem as IEntityTypeTab;
                  if (referenceTab.ReferencedEntityType == ReferencedEntityType)
                  {
                    returnValue = referenceModelItem;
                    break;
                  }
                }
              }
            }
          }
          break;
        default:
          {
            returnValue = base.OnGetDynamicReferenceAttributeValue(modelItemAttribute);
          }
          break;
      }

      return returnValue;
    }


    #region IEnityTypeTab Members

    #region Properties

    public IEntityType ReferencedEntityType
    {
      get
      {
        return GetAttributeValue(ATTR_REFENTITYTYPE) as IEntityType;
      }
    }

    #endregion

    #endregion

    #region IEntityTypeTab Members


    public IField CreateEntityTypeField(IPropertyDescriptor propertyDescriptor)
    {
      // The field takes the descriptor's identifier, starts in the New state with this tab as
      // parent, and is not added to Fields here.
      EntityTypeFieldEx field = new EntityTypeFieldEx(((IModelItem)propertyDescriptor).Identifier, ModelItemState.New, this);
      field.StateLocked = true;

      // The field descriptors are initialized while the field's StateLocked is true, and the lock
      // is released before the field is returned.
      field.InitFieldDescriptors();

      field.StateLocked = false;

      return field;
    }
    #endregion

    #region INonEntityProjectItem Members

    public override IModelItem ReferencedModelItem
    {
      get { return ReferencedEntityType; }
    }

    #endregion

    #region ITab Members

    public IUIProfile UIProfile
    {
      get { return GetAttributeValue(ATTR_UIPROFILE) as IUIProfile; }
    }

    public IModelItemCollection<IField> Fields
    {
      get { return GetAttributeValue("Fields") as IModelItemCollection<IField>; }
    }

    public IModelItemCollection<ITab> Tabs
    {
      get { return GetAttributeValue("Tabs") as IModelItemCollection<ITab>; }
    }

    /// <summary>
    /// Always yields an empty sequence, whatever the arguments and whatever the Tabs attribute
    /// holds.
    /// </summary>
    public IEnumerable<ITab> GetTabs(bool recursive, bool bottomUp)
    {
      yield break;
    }

    public bool GetUseDefaultVisibility(FormType formType)
    {
      // FormType values other than New, Edit and Inspect return false; the casts rely on the
      // attributes' false initial values.
      bool returnValue = false;
      switch (formType)
      {
        case FormType.New:
          returnValue = (bool)GetAttributeValue("UseDefaultNewVisibility");
          break;
        case FormType.Edit:
          returnValue = (bool)GetAttributeValue("UseDefaultEditVisibility");
          break;
        case FormType.Inspect:
          returnValue = (bool)GetAttributeValue("UseDefaultInspectVisibility");
          break;
      }
      return returnValue;
    }

    public void SetUseDefaultVisibility(FormType formType, bool value)
    {
      // FormType values other than New, Edit and Inspect are ignored without any error.
      switch (formType)
      {
        case FormType.New:
          SetAttributeValue("UseDefaultNewVisibility", value);
          break;
        case FormType.Edit:
          SetAttributeValue("UseDefaultEditVisibility", value);
          break;
        case FormType.Inspect:
          SetAttributeValue("UseDefaultInspectVisibility", value);
          break;
      }
    }

    /// <summary>
    /// Full text fields are not supported on this tab: the getter always returns false and the
    /// setter discards its value.
    /// </summary>
    public bool GetShowFullTextField(FormType formType)
    {
      return false;
    }

    public void SetShowFullTextField(FormType formType, bool showFullTextField)
    {
    }



    #endregion

    #region IUITabItem Members

    public void SetAttributesToUseDefault(bool recursive)
    {
      // Every FormType value is passed in, and any beyond New, Edit and Inspect is ignored by
      // SetUseDefaultVisibility.
      foreach (FormType formType in Enum.GetValues(typeof(FormType)))
      {
        SetUseDefaultVisibility(formType, true);
      }

      foreach (IField field in Fields)
      {
        foreach (FormType formType in Enum.GetValues(typeof(FormType)))
        {
          // For each field and form type, a descriptor that exists is reset to use defaults for
          // read-only, mandatory and default value; a null descriptor is skipped.
          IFieldDescriptor fieldDescriptor = field.GetFieldDescriptor(formType);

          if (fieldDescriptor != null)
          {
            fieldDescriptor.IsReadOnly = TriState.UseDefault;
            fieldDescriptor.IsMandatory = TriState.UseDefault;
            fieldDescriptor.UseDefaultDefaultValue = true;
          }
        }
      }

      // Sub-tabs are reset only when recursive is true, and each of them is also reset
      // recursively.
      if (recursive)
      {
        foreach (ITab tab in Tabs)
        {
          tab.SetAttributesToUseDefault(true);
        }
      }
    }

    #endregion

    #region IFetchable Members

    public object FetchLimit
    {
      get
      {
        // Returns the stored object as is; nothing constrains its type.
        return GetAttributeValue("FetchLimit");
      }
      set
      {
        SetAttributeValue("FetchLimit", value);
      }
    }

    public IList HitListSortOrder
    {
      get
      {
        return GetAttributeValue("HitlistSortOrder") as IList;
      }
      set
      {
        SetAttributeValue("HitlistSortOrder", value);
      }
    }

    /// <summary>
    /// Both flags are fixed at false, and their setters discard the value.
    /// </summary>
    public bool CaseInsensitiveSearch
    {
      get { return false; }
      set { }
    }

    public bool BatchEditingEnabled
    {
      get { return false; }
      set { }
    }          

    #endregion

    #region attribute names


    /// <summary>
    /// These names must match the attribute names declared in OnInitAttributes, or
    /// GetAttributeValue will not find them.
    /// </summary>
    private const string ATTR_REFENTITYTYPE = "ReferencedEntityType";
    private const string ATTR_UIPROFILE = "UIProfile";
    private const string ATTR_TABIDENTIFIER = "Identifier";

    public ITab DefaultProfileTab
    {
      // Resolved on each read through the DefaultProfileTab case of
      // OnGetDynamicReferenceAttributeValue unless a value is stored.
      get { return GetAttributeValue("DefaultProfileTab") as ITab; }
    }

    #endregion
  }
}

/*
 * Describes how one field appears on a form: visibility, read-only and mandatory states, default
 * value, grouping and whether a value range may be used. OnInitAttributes registers every setting
 * as a named attribute, and the properties read and write those attributes. FormType is derived
 * from the stored value and the descriptor's identifier. Field is a dynamic reference that falls
 * back to the nearest parent IField. InitProperties then combines the form type with traits of the
 * field to hide fields that do not belong on that form.
 */
using System;

using AlraVia.Cafe.Model;
using AlraVia.Cafe.Model.Serialize;
using AlraVia.Customization.Model.DataDict;

namespace AlraVia.Customization.Model.Project.WS
{
  public class EntityContainerTypeFieldDescriptorEx : NonEntityProjectPart, IFieldDescriptor
  {
    #region Constructors

    public EntityContainerTypeFieldDescriptorEx()
    {
    }

    public EntityContainerTypeFieldDescriptorEx( string identifier, ModelItemState state, IField field )
      : base( identifier, state )
    {
      // Field and the UseRange accessibility are set while StateLocked is true, and the lock is
      // cleared again before the constructor returns.
      StateLocked = true;

      Field = field;

      // UseRange is made inaccessible when the field is null, is not primitive, or is a string,
      // long string, boolean or multivalue primitive.
      if( !CanUseRange( field ) )
      {
        // Relies on OnInitAttributes having registered "UseRange" before this constructor body
        // runs.
        AbstractAttribute useRangeAttribute = this.attributes["UseRange"] as AbstractAttribute;
        useRangeAttribute.Accessibility = Accessibility.None;
      }

      StateLocked = false;
    }

    #endregion Constructors

    #region IFieldDescriptor implementation

    /// <summary>
    /// The unboxing casts in these getters depend on the defaults registered in OnInitAttributes:
    /// Visible, Undefined for both TriStates, true for UseDefaultDefaultValue and false for
    /// UseRange.
    /// </summary>
    public Visibility Visibility
    {
      get
      {
        return (Visibility)GetAttributeValue( "Visibility" );
      }
      set
      {
        SetAttributeValue( "Visibility", value );
      }
    }

    public TriState IsReadOnly
    {
      get
      {
        return (TriState)GetAttributeValue( "IsReadOnly" );
      }
      set
      {
        SetAttributeValue( "IsReadOnly", value );
      }
    }

    public TriState IsMandatory
    {
      get
      {
        return (TriState)GetAttributeValue( "IsMandatory" );
      }
      set
      {
        SetAttributeValue( "IsMandatory", value );
      }
    }

    public object DefaultValue
    {
      get
      {
        return GetAttributeValue( "DefaultValue" );
      }
      set
      {
        SetAttributeValue( "DefaultValue", value );
      }
    }

    public bool UseDefaultDefaultValue
    {
      get
      {
        return (bool)GetAttributeValue( "UseDefaultDefaultValue" );
      }
      set
      {
        SetAttributeValue( "UseDefaultDefaultValue", value );
      }
    }

    /// <summary>
    /// The string casts accept null, which is the registered default for both group attributes.
    /// </summary>
    public string MandatoryGroup
    {
      get
      {
        return (string)GetAttributeValue( "MandatoryGroup" );
      }
      set
      {
        SetAttributeValue( "MandatoryGroup", value );
      }
    }

    public string MergeGroup
    {
      get
      {
        return (string)GetAttributeValue( "MergeGroup" );
      }
      set
      {
        SetAttributeValue( "MergeGroup", value );
      }
    }

    public bool UseRange
    {
      get
      {
        return (bool)GetAttributeValue( "UseRange" );
      }
      set
      {
        SetAttributeValue( "UseRange", value );
      }
    }

    #endregion IFieldDescriptor implementation

    #region EntityProjectPart overrides

    public override string HashKey
    {
      // Field must be set or resolvable here. An identifier "Query" with FieldType.Property gives
      // the key "QueryProperty".
      get { return Identifier + Field.FieldType.ToString(); }
    }

    protected override void OnInitAttributes( AttributeCollection attributeCollection )
    {
      base.OnInitAttributes( attributeCollection );

      // overridden these atributes in order to be able to set the readonly and serializable flags
      base.AddAttribute( attributeCollection, "Identifier", typeof( string ),
         false, PersistenceMode.Cache, null, false, Accessibility.ReadOnly, true, false, false, null );

      // derived attributes
      base.AddDerivedAttribute( attributeCollection, "FormType", typeof( FormType ),
        FormType.Form, false, false, null );

      // dynamic references
      base.AddDynamicReferenceAttribute( attributeCollection, "Field", typeof( AlraVia.Customization.Model.Project.WS.IField ), false );

      // specific attributes of EntityContainerTypeFieldDescriptorEx
      base.AddAttribute( attributeCollection, "Visibility", typeof( Visibility ),
         false, PersistenceMode.Skey, Visibility.Visible, false, Accessibility.All, true, false, false, null );

      // TriState.Undefined leaves read-only and mandatory open rather than forcing either answer.
      base.AddAttribute( attributeCollection, "IsReadOnly", typeof( TriState ),
        false, PersistenceMode.Skey, TriState.Undefined, false, Accessibility.All, true, false, false, null );

      base.AddAttribute( attributeCollection, "IsMandatory", typeof( TriState ),
        false, PersistenceMode.Skey, TriState.Undefined, false, Accessibility.All, true, false, false, null );

      base.AddAttribute( attributeCollection, "DefaultValue", typeof( object ),
        false, PersistenceMode.Skey, null, false, Accessibility.All, true, false, false, null );

      // Defaults to true while DefaultValue defaults to null.
      base.AddAttribute( attributeCollection, "UseDefaultDefaultValue", typeof( bool ),
        false, PersistenceMode.Skey, true, false, Accessibility.All, true, false, false, null );

      base.AddAttribute( attributeCollection, "MandatoryGroup", typeof( string ),
        false, PersistenceMode.Skey, null, false, Accessibility.All, true, false, false, null );

      base.AddAttribute( attributeCollection, "MergeGroup", typeof( string ),
        false, PersistenceMode.Skey, null, false, Accessibility.All, true, false, false, null );

      base.AddAttribute( attributeCollection, "UseRange", typeof( bool ),
        false, PersistenceMode.Skey, false, false, Accessibility.All, true, false, false, null );
    }

    public override bool CompareWith( IModelItem item, CopyMode copyMode )
    {
      bool sameContent = base.CompareWith( item, copyMode );

      if( sameContent )
      {
        // overriden, because Form type is not serializable anymore,
        //  so comparison is not avail via serialization
        EntityContainerTypeFieldDescriptorEx desc = item as EntityContainerTypeFieldDescriptorEx;

        // Compares the derived form types, so two descriptors with the same stored value but the
        // identifiers "Query" and "Hitlist" are not equal.
        if( FormType != desc.FormType )
          sameContent = false;
      }

      return sameContent;
    }

    protected override object OnGetDerivedAttributeValue( IModelItemAttributeInternal modelItemAttribute )
    {
      object result = null;

      switch( modelItemAttribute.Name )
      {
        // Only a stored Form is remapped by identifier: stored Form with "Hitlist" gives Hitlist,
        // and with any other unlisted identifier it stays Form. A stored Query stays Query
        // whatever the identifier.
        case "FormType":
          result = modelItemAttribute.ValueInternal;
          FormType formType = (FormType)result;

          if( formType == FormType.Form )
          {
            switch( Identifier )
            {
              case "Query":
                result = FormType.Query;
                break;
              case "Hitlist":
                result = FormType.Hitlist;
                break;
              case "VersionHistory":
                result = FormType.Versions;
                break;
              default:
                break;
            }
          }
          break;

        default:
          result = base.OnGetDerivedAttributeValue( modelItemAttribute );
          break;
      }

      return result;
    }

    protected override IModelItem OnGetDynamicReferenceAttributeValue( IModelItemAttributeInternal modelItemAttribute )
    {
      IModelItem result = null;

      switch( modelItemAttribute.Name )
      {
        case "Field":
          // An explicitly set Field takes precedence; otherwise the nearest ancestor IField is
          // used, so descriptors nested under a field need no explicit reference.
          result = modelItemAttribute.ValueInternal as IModelItem;

          if( result == null )
            result = AbstractModelItem.GetParentItemOfType( this, typeof( IField ) );

          break;

        default:
          result = base.OnGetDynamicReferenceAttributeValue( modelItemAttribute );
          break;
      }

      return result;
    }

    #endregion

    #region EntityContainerTypeFieldDescriptorEx methods
    /// <summary>
    /// Declared with new, so it runs only through a reference of this type. It only ever sets
    /// Hidden and never restores Visible, and plain Form descriptors are left unchanged.
    /// </summary>
    public new void InitProperties()
    {
      switch( FormType )
      {
        case FormType.Query:
          // On query forms, a field is hidden in these cases: it is not a parameter and its
          // container has qualifiers, or it is a flattened property, a system type or a long
          // string.
          if( (!IsParameterDescriptor && EntityContainerHasQualifier) ||
              IsFlattenedPropertyDescriptor || IsSystemTypeFieldDescriptor || IsLongStringFieldDescriptor )
          {
            // Field has system type or is a qualifier and will not be shown
            Visibility = Visibility.Hidden;
          }
          break;
        case FormType.Hitlist:
          // On hit lists, parameter, system-type and long-string fields are hidden.
          if( IsParameterDescriptor || IsSystemTypeFieldDescriptor || IsLongStringFieldDescriptor )
          {
            Visibility = Visibility.Hidden;
          }
          break;
        case FormType.Versions:
          // On version forms, only fields whose identifier carries the version prefix stay
          // visible.
          if( false == IsVersionTypeFieldDescriptor )
          {
            Visibility = Visibility.Hidden;
          }
          break;
        default:
          break;
      }
    }

    public IField Field
    {
      get
      {
        return GetAttributeValue( "Field" ) as IField;
      }
      set
      {
        SetAttributeValue( "Field", value );
      }
    }

    public FormType FormType
    {
      get
      {
        return (FormType)GetAttributeValue( "FormType" );
      }
    }

    /// <summary>
    /// This and the predicates below all return false when Field resolves to null.
    /// </summary>
    private bool IsParameterDescriptor
    {
      get
      {
        bool result = false;

        IField field = Field;
        if( field != null )
        {
          result = field.FieldType == FieldType.DefaultParameter;
        }

        return result;
      }
    }

    private bool IsSystemTypeFieldDescriptor
    {
      get
      {
        bool result = false;

        IField field = Field;
        if( field != null )
        {
          IPropertyType ownerType = field.PropertyType;
          // Default-parameter fields never count as system-type, even when their property type is
          // a system type.
          result = ownerType != null && ownerType.IsSystemType && !(field.FieldType == FieldType.DefaultParameter);
        }

        return result;
      }
    }

    private bool EntityContainerHasQualifier
    {
      get
      {
        bool result = false;

        IField field = Field;
        if( field != null )
        {
          ITab tab = field.Tab;
          if( tab != null )
          {
            // Expects the tab's referenced item to be an IEntityContainerType. Any qualifier type
            // on that container counts.
            IEntityContainerType entityContainerType = tab.ReferencedModelItem as IEntityContainerType;
            result = (0 < entityContainerType.QualifierTypes.Count);
          }
        }

        return result;
      }
    }

    private bool IsFlattenedPropertyDescriptor
    {
      get
      {
        bool result = false;

        IField field = Field;
        if( field != null )
        {
          result = (field.FieldType == FieldType.Property);
        }

        return result;
      }
    }

    private bool IsLongStringFieldDescriptor
    {
      get
      {
        bool result = false;

        IField field = Field;
        if( field != null )
        {
          IPrimitiveType primitiveType = field.PropertyType as IPrimitiveType;
          result = primitiveType != null && primitiveType.DataType == DataType.LongString;
        }

        return result;
      }
    }

    private bool IsVersionTypeFieldDescriptor
    {
      get
      {
        bool result = false;

        IField field = Field;
        if( field != null )
        {
          // A null identifier counts as not being a version field.
          result = field.Identifier != null && field.Identifier.StartsWith( "nordaza.dms:Vers" );
        }

        return result;
      }
    }

    /// <summary>
    /// Returns false for a null field or a non-primitive property type before reaching the public
    /// overload.
    /// </summary>
    private static bool CanUseRange( IField field )
    {
      bool result = false;

      if( field != null )
      {
        IPrimitiveType primitiveType = field.PropertyType as IPrimitiveType;
        if( primitiveType != null )
          result = CanUseRange( primitiveType );
      }

      return result;
    }

    /// <summary>
    /// primitiveType must be non-null. A single-valued integer type gives true, while a multivalue
    /// one or a string, long string or boolean type gives false.
    /// </summary>
    public static bool CanUseRange( IPrimitiveType primitiveType )
    {
      return
        primitiveType.DataType != DataType.String &&
        primitiveType.DataType != DataType.LongString &&
        primitiveType.DataType != DataType.Boolean &&
        !primitiveType.IsMultivalue;
    }

    #endregion EntityContainerTypeFieldDescriptorEx methods
  }
}

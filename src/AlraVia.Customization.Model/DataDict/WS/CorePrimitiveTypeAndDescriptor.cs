/*
 * Describes a built-in primitive data type as a model item that also serves as its own property
 * type, descriptor and entity. The OnInitAttributes override registers each named attribute with
 * its CLR type, access, persistence flag and initial value. The typed properties read and write
 * those slots through GetAttributeValue and SetAttributeValue by the same string names, so a name
 * used in a property must match one registered there. The entity, ACL, version and rendition
 * members return fixed values such as null, empty strings, true or the current time, and their
 * setters discard input.
 */
using System;
using System.Data;
using AlraVia.Cafe.Model;
using AlraVia.Customization.Model;
using AlraVia.Customization.Model.WS;



namespace AlraVia.Customization.Model.DataDict.WS
{
	/// <summary>
	/// PropertyType returns this, so a caller that asks this descriptor for its property type gets
	/// the same object back.
	/// </summary>
	public class CorePrimitiveTypeAndDescriptor : AbstractModelItem, IPrimitiveType, IPrimitiveDescriptor, IPropertyType, IEntity

	{
		public CorePrimitiveTypeAndDescriptor()
		{
		}

		/// <summary>
		/// Only Identifier and DataType are assigned here; every other attribute keeps the initial
		/// value registered in OnInitAttributes, for example Precision 10 and Scale 0.
		/// </summary>
		public CorePrimitiveTypeAndDescriptor(string identifier, DataType dataType)
		{
			SetAttributeValue("Identifier", identifier);
			SetAttributeValue("DataType", dataType);
		}

		/// <summary>
		/// The base attributes are registered first; each AddAttribute call returns a new
		/// attribute, which the following lines configure before the shared local is reused for the
		/// next name.
		/// </summary>
		protected override void OnInitAttributes(AttributeCollection attributeCollection)
		{
			base.OnInitAttributes(attributeCollection);

			AbstractAttribute attribute;

			// Only Identifier, IsMultivalue, IsPrimaryKey, IsMandatory, VersioningBehaviour and
			// Accessibility are marked persistent; the display texts, Precision, Scale, DataType,
			// Unit and the search flag are not.
			attribute = AddAttribute(attributeCollection, "Identifier");
			attribute.Type = typeof(System.String);
			attribute.Accessibility = Accessibility.ReadOnly;
			attribute.IsPersistent = true;
			attribute.InitialValue = "";

			attribute = AddAttribute(attributeCollection, "ShortDisplayName");
			attribute.Type = typeof(System.String);
			attribute.Accessibility = Accessibility.ReadOnly;
			attribute.IsPersistent = false;
			attribute.InitialValue = "";

			attribute = AddAttribute(attributeCollection, "ShortDisplayNameEx");
			attribute.Type = typeof(AlraVia.Cafe.Model.LocalizedString);
			attribute.Accessibility = Accessibility.ReadOnly;
			attribute.IsPersistent = false;
			attribute.InitialValue = null;

			attribute = AddAttribute(attributeCollection, "LongDisplayName");
			attribute.Type = typeof(System.String);
			attribute.Accessibility = Accessibility.ReadOnly;
			attribute.IsPersistent = false;
			attribute.InitialValue = "";

			attribute = AddAttribute(attributeCollection, "LongDisplayNameEx");
			attribute.Type = typeof(AlraVia.Cafe.Model.LocalizedString);
			attribute.Accessibility = Accessibility.ReadOnly;
			attribute.IsPersistent = false;
			attribute.InitialValue = null;

			attribute = AddAttribute(attributeCollection, "Description");
			attribute.Type = typeof(System.String);
			attribute.Accessibility = Accessibility.ReadOnly;
			attribute.IsPersistent = false;
			attribute.InitialValue = "";

			attribute = AddAttribute(attributeCollection, "DescriptionEx");
			attribute.Type = typeof(AlraVia.Cafe.Model.LocalizedString);
			attribute.Accessibility = Accessibility.ReadOnly;
			attribute.IsPersistent = false;
			attribute.InitialValue = null;

			// The L suffix keeps the boxed default an Int64, because the Precision getter unboxes
			// with (long) and unboxing a boxed int to long throws InvalidCastException; Scale's 0L
			// follows the same rule.
			attribute = AddAttribute(attributeCollection, "Precision");
			attribute.Type = typeof(System.Int64);
			attribute.Accessibility = Accessibility.ReadOnly;
			attribute.IsPersistent = false;
			attribute.InitialValue = 10L;

			attribute = AddAttribute(attributeCollection, "Scale");
			attribute.Type = typeof(System.Int64);
			attribute.Accessibility = Accessibility.ReadOnly;
			attribute.IsPersistent = false;
			attribute.InitialValue = 0L;

			// String is the DataType, and therefore the source of the Type property, for any
			// instance built with the parameterless constructor.
			attribute = AddAttribute(attributeCollection, "DataType");
			attribute.Type = typeof(DataType);
			attribute.Accessibility = Accessibility.ReadOnly;
			attribute.IsPersistent = false;
			attribute.InitialValue = DataType.String;

			attribute = AddAttribute(attributeCollection, "Unit");
			attribute.Type = typeof(System.String);
			attribute.Accessibility = Accessibility.ReadOnly;
			attribute.IsPersistent = false;
			attribute.InitialValue = "";

			attribute = AddAttribute(attributeCollection, "IsCaseInsensitiveSearchable");
			attribute.Type = typeof(System.Boolean);
			attribute.Accessibility = Accessibility.ReadOnly;
			attribute.IsPersistent = false;
			attribute.InitialValue = true;

			attribute = AddAttribute(attributeCollection, "IsMultivalue");
			attribute.Type = typeof(System.Boolean);
			attribute.Accessibility = Accessibility.ReadOnly;
			attribute.IsPersistent = true;
			attribute.InitialValue = false;

			attribute = AddAttribute(attributeCollection, "IsPrimaryKey");
			attribute.Type = typeof(System.Boolean);
			attribute.Accessibility = Accessibility.ReadOnly;
			attribute.IsPersistent = true;
			attribute.InitialValue = false;

			attribute = AddAttribute(attributeCollection, "IsMandatory");
			attribute.Type = typeof(System.Boolean);
			attribute.Accessibility = Accessibility.ReadOnly;
			attribute.IsPersistent = true;
			attribute.InitialValue = false;

			attribute = AddAttribute(attributeCollection, "VersioningBehaviour");
			attribute.Type = typeof(VersioningBehaviour);
			attribute.Accessibility = Accessibility.ReadOnly;
			attribute.IsPersistent = true;
			attribute.InitialValue = VersioningBehaviour.AlwaysCopy;

			// The Accessibility setting on the attribute makes the attribute itself read-only,
			// while InitialValue ReadWrite is the value the Accessibility property returns until
			// it is set.
			attribute = AddAttribute(attributeCollection, "Accessibility");
			attribute.Type = typeof(Accessibility);
			attribute.Accessibility = Accessibility.ReadOnly;
			attribute.IsPersistent = true;
			attribute.InitialValue = Accessibility.ReadWrite;			
		}

        #region "System data"

        /// <summary>
        /// These four overrides return constants, so the item counts as a system type and is
        /// read-only in both model and UI whatever its attribute values.
        /// </summary>
        public override bool IsSystemType
		{
			get {return true;}
		}

		public override bool ConnectedAndPersisted
		{
			get {return true;}
		}

		public override bool ReadOnly
		{
			get { return true; }
		}

		public override bool ReadOnlyUI
		{
			get {return true;}
		}

		#endregion
		#region myUserExperience: IEntity
		public virtual IEntityType EntityType
		{
			get {return null; }
		}

		public IModelItemCollection<IEntityVersion> Versions
		{ 
			get {return null; }
		}

		public IModelItemCollection<IEntityRendition> Renditions
		{ 
			get {return null; }
		}

		public IEntityRendition OriginalRendition
		{ 
			get {return null; }
		}

		public IEntityRendition CreateRendition()
		{
			return null;
		}

		/// <summary>
		/// Grants any requested right without consulting an ACL; ACL always returns null here.
		/// </summary>
		public bool UserHasRight(AccessRights accessRight)
		{
			return true;
		}

		public string SourceText
		{ 
			get {return "Repository Bridge";}
		}

		/// <summary>
		/// Reads and writes go straight to Identifier, so assigning a display identifier changes
		/// the persistent Identifier attribute.
		/// </summary>
		public override string DisplayIdentifier
		{
			get {return Identifier;}
			set {Identifier = value;}
		}

		public string EntityTypeIdentifier
		{
			get {return null; }
		}

		#region Pseudo-mode

		/// <summary>
		/// Always InMemory, independent of attribute state.
		/// </summary>
		public override SourceType SourceType
		{
			get {return SourceType.InMemory;}
		}

		#endregion

		#endregion
		#region myUserExperience: UI extensions
		/// <summary>
		/// The display text is looked up by a fixed resource key on each read.
		/// </summary>
		public override string TypeText
		{
			get {return DorraTec.GetString("DisplayType.CorePrimitiveTypeAndDescriptor");} 
		}
		#endregion
		#region IEntity_Members

		/// <summary>
		/// Always empty, and assignments are dropped; the display texts live in the
		/// ShortDisplayName and LongDisplayName attributes instead.
		/// </summary>
		public string DisplayName
		{
			get {return "";} 
			set {} 
		}

		/// <summary>
		/// DateTime.Now is read on every access, so two reads of CreatedAt or LastModifiedAt return
		/// different times; assignments are discarded.
		/// </summary>
		public DateTime CreatedAt
		{
			get {return DateTime.Now;} 
			set {} 
		}

		public string Creator
		{
			get {return "";} 
		}

		public DateTime LastModifiedAt
		{
			get {return DateTime.Now;} 
			set {} 
		}

		public string Modifier
		{
			get {return "";} 
		}

		public IACL ACL
		{
			get {return null;} 
			set {} 
		}

		public IACL CreateAcl()
		{
			return null;
		} 

		public object OwnerId
		{
			get {return null;} 
			set {} 
		}

		/// <summary>
		/// The getter casts with (string); the registered default is "", so null comes back only if
		/// null was stored.
		/// </summary>
		public string ShortDisplayName
		{
			get {return (string)GetAttributeValue("ShortDisplayName");}
			set {SetAttributeValue("ShortDisplayName", value);}

		}

		public string LongDisplayName
		{
			get {return (string)GetAttributeValue("LongDisplayName");}
			set {SetAttributeValue("LongDisplayName", value);}

		} 
		
		public string Description
		{
			get {return (string)GetAttributeValue("Description");}
			set {SetAttributeValue("Description", value);}

		}
		
        /// <summary>
        /// These getters return null without reading the registered Ex attributes, and assigned
        /// values are dropped, so the attribute slots keep their null initial value.
        /// </summary>
        public LocalizedString ShortDisplayNameEx
		{
			get {return null;}
			set {}
		}
		
		public LocalizedString LongDisplayNameEx
		{
			get {return null;}
			set {}
		}
		
		public LocalizedString DescriptionEx
		{
			get {return null;}
			set {}
		}
		
		public long Precision
		{
			get {return (long)GetAttributeValue("Precision");}
			set {SetAttributeValue("Precision", value);}
		}
		
		public long Scale
		{
			get {return (long)GetAttributeValue("Scale");}
			set {SetAttributeValue("Scale", value);}
		}

		public DataType DataType
		{
			get {return (DataType)GetAttributeValue("DataType");}
			set {SetAttributeValue("DataType", value);}
		}
		
		public string Unit
		{
			get {return (string) GetAttributeValue("Unit");}
			set {SetAttributeValue("Unit", value);}
		}
		
		public bool IsCaseInsensitiveSearchable
		{
			get {return (bool) GetAttributeValue("IsCaseInsensitiveSearchable");}
			set {SetAttributeValue("IsCaseInsensitiveSearchable", value);}
		}
		
		public bool IsMultivalue
		{
			get {return (bool) GetAttributeValue("IsMultivalue");}
			set {SetAttributeValue("IsMultivalue", value);}
		}
		
		public bool IsPrimaryKey
		{
			get {return (bool) GetAttributeValue("IsPrimaryKey");}
			set {SetAttributeValue("IsPrimaryKey", value);}
		}

		/// <summary>
		/// Fixed at true.
		/// </summary>
		public bool Inherited
		{
			get {return true;}
		}

		/// <summary>
		/// Computed on each read from DataType through WSConvert.ToType, so changing DataType
		/// changes Type as well.
		/// </summary>
		public System.Type Type
		{
			get {return WSConvert.ToType(DataType);}
		}

		public IPropertyType PropertyType
		{
			get {return this;}
		}

		/// <summary>
		/// Always null, and the setter ignores its value; DefaultValueAsText below likewise returns
		/// "".
		/// </summary>
		public object DefaultValue //primitiveType obj
		{
			get {return null;} 
			set {} 
		}

		public bool IsMandatory
		{
			get {return (bool)GetAttributeValue("IsMandatory");}
			set {SetAttributeValue("IsMandatory", value);}
		}

		public VersioningBehaviour VersioningBehaviour
		{
			get {return (VersioningBehaviour)GetAttributeValue("VersioningBehaviour");}
			set {SetAttributeValue("VersioningBehaviour", value);}
		}

		public Accessibility Accessibility
		{
			get {return (Accessibility)GetAttributeValue("Accessibility");}
			set {SetAttributeValue("Accessibility", value);}
		}

		#endregion

		/// <summary>
		/// Accepts every type, including null.
		/// </summary>
		public override bool IsCompatible(System.Type type)
		{
			return true;
		}


		public string DefaultValueAsText
		{
			get {return "";}
		}

		public string DatabaseColumnName
		{
			get {return "";}
		}

		/// <summary>
		/// Returns null, while getIdentifier returns Identifier, so only getIdentifier yields the
		/// name given to the constructor.
		/// </summary>
		public string getId()
		{
			return null;
		}

		public string getIdentifier()
		{
			return Identifier;
		}

		/// <summary>
		/// Name-based access returns null for any name, and setProperty discards its value; it
		/// never reaches the attribute collection, which is reachable only through the typed
		/// properties or GetAttributeValue.
		/// </summary>
		public override object getProperty(string name)
		{
			return null;
		}

		public override void setProperty(string name, object val)
		{
		}
	}
}

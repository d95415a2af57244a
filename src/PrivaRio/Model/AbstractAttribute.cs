namespace AlraVia.Cafe.Model
{
	#region Using Directives

	using System;
	using System.Diagnostics;

	using AlraVia.Cafe.Options;
	using AlraVia.Cafe.Util;

	#endregion
	
	#region Class AbstractAttribute

	/// <summary>
	/// Base class for IModelItemAttribute
	/// </summary>
	public abstract class AbstractAttribute : IModelItemAttributeInternal
	{
		#region Fields for AbstractAttribute
        /// <summary>
        /// These counters are static and unsynchronized. InstanceCount is increased in the
        /// constructors and Clone and decreased in the finalizer, so it only tracks instances still
        /// alive up to GC timing.
        /// </summary>
        public static int InstanceCount;
        public static int TypeCount;

		private string			name					= string.Empty;	// Name defaults to string.Empty
		private bool			isCloneable				= true;			// Call Clone on old instance when used in a new instance
		private bool			isCopyable				= true;			// Copy by value on old instance when its coming in a new instance
		private string 			validateMessage			= string.Empty;
		private Accessibility 	accessibility 			= Accessibility.Readable;
		private bool			isMandatory				= false;
		private bool			enableValidation		= true;
		private bool			enableWriteThrough 		= true;
		private PersistenceMode persistenceMode 		= PersistenceMode.Unspecified;
		private bool			isPersistent 			= false;
		private bool			isSystemType 			= false;
		private bool			valueTransportable		= false;
		private bool			browsable				= true;	// Whether to display in browse window
		private bool			readOnlyInModel			= false;
		private bool			isChangeIconRelevant		= true;	// Should change my overlay icon
		private object			tag						= null;
		private string			sourceName				= null;	// Source property name
		/// <summary>
		/// Assigned as a property but not used by Validate here; validation goes through the parent
		/// item.
		/// </summary>
		private IModelItemAttributeValidator
								attributeValidator		= null;
		private bool			cacheValue				= true;
		protected AbstractModelItem
								parentItem				= null;
		private bool			isModelItemAttribute	= false;
		private bool			modified				= false;
		private bool			loaded					= false;
		private bool			initialized				= false;
		private bool			isByReference			= false;

		#endregion

		#region AbstractAttribute Constructors
		public AbstractAttribute()
		{
            InstanceCount++;
		}

		public AbstractAttribute (string name, bool isByReference)
		{
            InstanceCount++;
			this.name = name;
			this.isByReference = isByReference;
		}
		#endregion

		#region Destructor
		~AbstractAttribute()
		{
            InstanceCount--;
		}
		#endregion

		#region Public Methods for AbstractAttribute

		/// <summary>
		/// Used to reload attributes.
		/// Currently implemented by until LazyAttribute implementation
		/// in ModelItem.AbstractAttribute and handles the case 
		/// where no attribute value is set.
		/// </summary>
		public virtual void Reload()
		{
		}

		/// <summary>
		/// Used to cleanup pointers, to be overridden for custom handling <see cref="VersionHistory"/>
		/// where reload gets stuck if the old underlying item still holds a reference
		/// after model reinit.
		/// </summary>
		public virtual void CleanUp()
		{
		}

		#endregion

		#region Public Properties for AbstractAttribute

		public virtual string Name 
		{
			get {return name;}
		}

		/// <summary>
		/// Gets if the attribute has been initialized.
		/// Especially useful for lazy attribute initialization
		/// where we need to store additional attribute
		/// informations when accessing the attribute first,
		/// which we do not want to store for create, because
		/// they might be overwritten in the implementation (assert).
		/// </summary>
		public bool Initialized
		{
			set { initialized = value; }
			get { return initialized; }
		}

		public virtual string Text 
		{
			get
			{
				// The local variable shadows the property name but holds the value read once.
				object Value = this.Value;
				return Value == null ? "<null>" : Value.ToString();
			}
		}

        /// <summary>
        /// Returns a localized version of this objects' text. Enums are localized.
        /// Return Text if there's no localized version.
        /// </summary>
        public virtual string LocalizedText 
        {
            get
            {
                string retVal = "";
                object value = this.Value;

                if (value is Enum)
                {
                    // An enum value is looked up by position, so GetEnumNames and GetEnumValues
                    // must return arrays in the same order. The base versions return null, so the
                    // plain ToString is used then.
                    string[] enumNames = GetEnumNames(EnumRange.All);
                    Array enumValues = GetEnumValues(EnumRange.All);
                    if (enumNames != null && enumValues != null)
                    {
                        int index = 0;
                        foreach (Enum e in enumValues)
                        {
                            if (e.Equals(Value as Enum))
                            {
                                retVal = enumNames[index];
                                break;
                            }
                            ++index;
                        }
                    }
                }

                // A null value gives "", while Text gives "<null>".
                if (retVal == "" && value != null)
                {
                    retVal = value.ToString();
                }

                return retVal;
            }
        }
        
        /// <summary>
		/// Indicate if the attributes can be edited, check
        /// the assigned accessibility and either return, or take
        /// into account if the underlying item is not connected
        /// to the server and is not new and has no original.
        /// Then return the Readonly flag of the underlying item.
		/// </summary>
		public virtual bool ReadOnly 
		{	
			get
			{
				// The parent decides only when no accessibility rule forces read-only. Readable
				// with a connection, Initializable once saved, Inaccessible, or the model flag all
				// give true. If none applies, the parent decides; without a parent it gives false.
				if ((accessibility != Accessibility.Readable
                        || (!this.Connected && !this.OriginalConnected))
						&&
						(accessibility != Accessibility.Initializable
                        || !IsSaved)
						&&
						(accessibility != Accessibility.Inaccessible
						&& !ReadOnlyInModel))
				{
					return ParentItem != null && ParentItem.ReadOnly;
				}
				return true;
			}
			set
			{
				// The setter only sets the model flag; the getter may still return true through
				// accessibility or the parent.
				ReadOnlyInModel = value;
			}
		}

		/// <summary>
		/// Whether the attribute is read-only in the model
		/// </summary>
		public bool ReadOnlyInModel
		{
			get { return readOnlyInModel; }
			set { readOnlyInModel = value; }
		}

        /// <summary>
        /// Indicate if the attributes can be edited in the UI, check
        /// the assigned accessibility and either return, or take
        /// into account if the underlying item is not connected
        /// to the server and is not new and has no original.
        /// Then return the ReadonlyUI flag of the underlying item.
        /// </summary>
        public virtual bool ReadOnlyUI
        {
            get
            {
                // The same rule as ReadOnly, except that Inaccessible alone does not force
                // read-only here.
                if ((accessibility != Accessibility.Readable
                        || (!this.Connected && !this.OriginalConnected))
                          &&
                          (accessibility != Accessibility.Initializable
                        || !IsSaved))
                    if (!ReadOnlyInModel)
                    {
                        return ParentItem != null && ParentItem.ReadOnlyUI;
                    }
                return true;
            }
        }
        
        public virtual bool IsMandatory 
		{	
			get
			{
				return isMandatory; 
			}
			set
			{
				isMandatory = value;
			}
		}

        /// <summary>
        /// If enables the validation then the Validate() method
        /// can be called, if not by default the Validate() method
        /// returns true.
        /// </summary>
		public virtual bool EnableValidation
		{
			get
			{
				return enableValidation;
			}
			set
			{
				enableValidation = value;
			}
		}

		public bool EnableWriteThrough
		{
			get
			{
				return enableWriteThrough;
			}
			set
			{
				enableWriteThrough = value;
			}
		}

		public IModelItemAttributeValidator Validator 
		{	
			get
			{
				return attributeValidator; 
			}
			set
			{
				attributeValidator = value;
			}
		}

        /// <summary>
        /// Calls the items ValidateAttribute to check if the
        /// value is valid.
        /// </summary>
		public virtual bool Validate(ValidateHint validateHint)
		{
			// The message is reset on each call, so without a parent item the attribute always
			// validates.
			validateMessage = "";
			if (parentItem != null)
			{
				ValidateError validateError = 
					parentItem.ValidateAttribute(Name, Value, IsMandatory, validateHint);

				if (validateError != null)
				{
					validateMessage = validateError.Description;
				}
			}
			// Returns true when there is no error or the error description is empty.
			return (validateMessage == string.Empty) ? true : false;
		}

		public virtual string ValidateMessage
		{
			get { return validateMessage; }
		}

		public virtual System.Array GetEnumValues(EnumRange enumRange)
		{
			return null;
		}

		public virtual string[] GetEnumNames(EnumRange enumRange)
		{
			return null;
		}

		/// <summary>
		/// The IModelItem handling this attribute.
		/// </summary>
		public virtual IModelItem ParentItem
		{
			get 
			{
				return parentItem;
			}
			set
			{	
				// A parent that is not an AbstractModelItem is stored as null.
				parentItem = value as AbstractModelItem;
			}
		}

        /// <summary>
        /// Retrieves the connected status of the underlying item.
        /// </summary>
		public virtual bool Connected
		{
			get 
			{
				return parentItem != null && parentItem.Connected;
			}
		}

        /// <summary>
        /// Retrieves the original connected status of the underlying item.
        /// </summary>
		public virtual bool OriginalConnected
		{
			get 
			{
				return parentItem != null && parentItem.OriginalConnected;
			}
		}

		/// <summary>
		/// PersistenceMode for attributes. (Persistent attributes are written when item is saved)
		/// </summary>
		public virtual PersistenceMode PersistenceMode 
		{
			get { return persistenceMode; }
			set { persistenceMode = value; }
		}

		/// <summary>
		/// IsPersistent for attributes. For ModelItemAttributes, saving the item will
		/// save the underlying ModelItem if its PersistenceMode is Persistent or
		/// it's IsPersistent is set to true.
		/// </summary>
		public virtual bool IsPersistent 
		{
			get { return isPersistent; }
			set { isPersistent = value; }
		}

		public virtual Accessibility Accessibility 
		{	
			get	
			{
				return accessibility; 
			}
			set
			{
				accessibility = value;
			}
		}

		public virtual object InitialValue
		{
			get { return null; }
			set {}
		}

		/// <summary>
		/// Cache the value locally to reduce calls to the server. Only affects Persistent LazyAttributes.
		/// </summary>
		public virtual object CachedValue
		{
			get { return null; }
			set {}
		}

		/// <summary>
		/// Whether to cache the value of server-based attributes
		/// </summary>
		public virtual bool CacheValue
		{
			get { return cacheValue; }
			set { cacheValue = value; }
		}

        /// <summary>
        /// Retrieves the BYREF of either the originating modelitem attribute if the attribute is a modelitem attribute or the versionhistory item.
        /// </summary>
		public virtual bool IsByReference
		{
			get { return isByReference; }
		}

		public virtual bool IsCloneable
		{
			get { return isCloneable; }
			set { isCloneable = value; }
		}

		public virtual bool IsCopyable
		{
			get { return isCopyable; }
			set { isCopyable = value; }
		}

		public virtual bool IsSystemType
		{
			get { return isSystemType; }
			set { isSystemType = value; }
		}

		public virtual bool ValueTransportable
		{
			get { return valueTransportable; }
			set { valueTransportable = value; }
		}

		public virtual bool Browsable
		{
			get { return browsable; }
			set { browsable = value; }
		}

		public virtual bool IsModelItemAttribute
	    {
		    set
		    {
			    isModelItemAttribute = value;
		    }
		    get
		    {
			    return isModelItemAttribute;
		    }
	    }

		public virtual bool IsModelItemCollectionAttribute
		{
			get
			{
				return false;
			}
		}

		public virtual bool IsHidden
		{
			set
			{

			}
			get
			{

				return false;
			}
		}
		

		public virtual bool IsChangeIconRelevant
		{
			get
			{
				return isChangeIconRelevant;
			}
			set
			{
				isChangeIconRelevant = value;
			}
		}
		public bool Loaded
		{
			set
			{
				loaded = value;
			}
			get
			{
				return loaded;
			}
		}

		public object Tag
	    {
		    set
		    {
			    tag = value;
		    }
		    get
		    {
			    return tag;
		    }
	    }

		#endregion

		#region Virtual Methods
		/// <summary>
		/// Name of the underlying property source. For example, the underlying source
		/// of IModelItemAttribute is the modelItem.GetAttribute().
		/// </summary>
		public virtual string SourceName 
		{
			get 
			{
				return sourceName != null ? sourceName : Name;
			}
			set
			{
				// Setting the source name equal to Name is ignored, so SourceName keeps falling
				// back to Name. A value set earlier is not cleared by that.
				if (Name != value) 
				{
					sourceName = value;
				} 
			}
		}

        /// <summary>
        /// Returns the description of an attribute.
        /// Include: source property type,
        /// readonly indicator
        /// mandatory indicator
        /// persistency indicator
        /// Return empty string if none apply.
        /// </summary>
		public virtual string Description 
		{
			get	
			{
				string retVal = "";

				if (Name != SourceName)
				{
					// The double space after "The" is part of the text.
					if (Name != null && SourceName != null)
						retVal += "The  '" + Name + "' property based on the '" + SourceName + "' property type. ";
				}

				if (!IsPersistent)
					retVal += "This property is not persistent. ";

				if (ReadOnly)
					retVal += "This property is read-only. ";

				if (isMandatory)
					retVal += "This property is mandatory. ";

				// Each sentence ends with a space, so Trim removes only the final one. The result
				// is "" when nothing applies.
				return retVal.Trim();
			}
		}

        /// <summary>
        /// When getting the modified status, we just return the internal modified flag,
        /// however when setting it we not only set the internal flag to modified but
        /// also set the parentitemstate, if the state is not newly created,
        /// and the item is persistent.
        /// </summary>
		public virtual bool Modified 
		{
			get
			{ 
				return modified; 
			}
			set
			{
				// While the parent's state is locked the write is dropped altogether, including
				// the local flag.
				if (ParentItem != null)
				{
					// If the stateLocked is set, we are inside another command
					// the action does not typically change the state.
					if (!ParentItem.StateLocked)
					{
						modified = value;

						// Do not set the state if locked.
						if (value && ParentItem.State != ModelItemState.NewlyCreated
							&& (IsPersistent 
							    || PersistenceMode == PersistenceMode.Persistent 
								|| PersistenceMode == PersistenceMode.PersistentExternal))
						{
							ParentItem.SetStateModified();
						}
					}
				}
				else
				{
					modified = value;
				}
			}
		}

        /// <summary>
        /// Could be override if a special transformation of it's internal value
        /// must occur, before it's returned. Otherwise returns the same.
        /// </summary>
		public virtual object ConvertFromSourceValue(object value)
		{
			// no special conversion. This method
			// can be override e.g. to convert a string format
			// into a date.
			return value;
		}

        /// <summary>
        /// Could be override if a special transformation of the passed objectvalue
        /// must occur, before another function call will be made to do it's work.
        /// Otherwise returns the same.
        /// </summary>
		public virtual object ConvertToSourceValue(object value)
		{
			// no special conversion. This method
			// can be override e.g. to convert a date
			// into a predefined string format.
			return value;
		}
		#endregion

		#region Polymorphic Methods
		/// <summary>
		/// Compares the attribute   + it's value 
		/// with the passed one.
		/// </summary>
		public virtual bool CompareWith(IModelItemAttribute att, CopyMode copyMode)
		{
			AbstractAttribute attribute = att as AbstractAttribute;

			// Only metadata is compared, not Value or Tag; copyMode is ignored.
			return attribute != null 
			       && GetType() == attribute.GetType() 
				   && IsMultiValue == attribute.IsMultiValue 
				   && Type == attribute.Type 
				   && Name == attribute.Name 
				   && this.Accessibility == attribute.Accessibility 
				   && IsMandatory == attribute.IsMandatory 
				   && this.PersistenceMode == attribute.PersistenceMode 
				   && IsPersistent == attribute.IsPersistent 
				   && IsCloneable == attribute.IsCloneable 
				   && IsCopyable == attribute.IsCopyable
				   && IsByReference == attribute.IsByReference
				   && Browsable == attribute.Browsable 
				   && ReadOnlyInModel == attribute.ReadOnlyInModel 
				   && IsChangeIconRelevant == attribute.IsChangeIconRelevant 
				   && EnableValidation == attribute.EnableValidation 
				   && EnableWriteThrough == attribute.EnableWriteThrough
				   && IsModelItemAttribute == attribute.IsModelItemAttribute
				   && Validator == attribute.Validator;
		}

		/// <summary>
		///  Create a clone of this attribute (and its value)
		/// </summary>
		/// <remarks>
		/// <para>
		/// It is suggested that a specific MemberwiseClone
		/// be implemented when using a deriving class with additional member variables.
		/// Note that the Reference-Semantic of Strings
		/// and references in general might break functionality of the clone method.
		/// </para>
		/// </remarks>
		public virtual IModelItemAttribute Clone()
		{
			// The copy is shallow: parentItem, tag and validator are shared with the source. The
			// copy's Initialized is reset so that lazy set-up runs again.
			AbstractAttribute att = MemberwiseClone() as AbstractAttribute;
			
            att.Initialized = false;
            // The finalizer decreases the count for clones too, so the clone has to add one.
            InstanceCount++;

			return att;

		}

		public virtual bool UpdateFrom(IModelItemAttribute attribute, CopyMode copyMode)
		{
			bool dirty = false;
			
			if (attribute != null)
			{
				// Type, multi-value or name differences mark the result dirty but are never copied
				// over.
				dirty |= GetType() != attribute.GetType();
				dirty |= IsMultiValue != attribute.IsMultiValue;
				dirty |= Name != attribute.Name;

				// A non-AbstractAttribute argument gives null here, and the next line throws.
				AbstractAttribute abstractAttribute = attribute as AbstractAttribute;

				if (Accessibility != abstractAttribute.Accessibility
					|| IsMandatory != abstractAttribute.IsMandatory
					|| PersistenceMode != abstractAttribute.PersistenceMode
					|| IsPersistent != abstractAttribute.IsPersistent
					|| IsCloneable != abstractAttribute.IsCloneable
					|| IsCopyable != abstractAttribute.IsCopyable
					|| Tag != abstractAttribute.Tag
					|| Browsable != abstractAttribute.Browsable
					|| ReadOnlyInModel != abstractAttribute.ReadOnlyInModel
					|| Type != abstractAttribute.Type
					|| IsChangeIconRelevant != abstractAttribute.IsChangeIconRelevant
					|| EnableValidation != abstractAttribute.EnableValidation
					|| EnableWriteThrough != abstractAttribute.EnableWriteThrough
					|| IsModelItemAttribute != abstractAttribute.IsModelItemAttribute
					|| Validator != abstractAttribute.Validator) 
				{
					Accessibility = abstractAttribute.Accessibility;
					IsMandatory = abstractAttribute.IsMandatory;
					PersistenceMode = abstractAttribute.PersistenceMode;
					IsPersistent = abstractAttribute.IsPersistent;
					IsCloneable = abstractAttribute.IsCloneable;
					IsCopyable = abstractAttribute.IsCopyable;
					Tag = abstractAttribute.Tag;
					Browsable = abstractAttribute.Browsable;
					ReadOnlyInModel = abstractAttribute.ReadOnlyInModel;
			        Type = abstractAttribute.Type;
					IsChangeIconRelevant = abstractAttribute.IsChangeIconRelevant;
					EnableValidation = abstractAttribute.EnableValidation;
					EnableWriteThrough = abstractAttribute.EnableWriteThrough;
			        IsModelItemAttribute = abstractAttribute.IsModelItemAttribute;
			        Validator = abstractAttribute.Validator;

					// All metadata is copied together whenever any single field differs.
					dirty = true;
	        	}
			}
			return dirty;
		}
		#endregion

		#region Protected Properties/Methods For AbstractAttribute

		/// <summary>
		/// Check if the associated item is connected and saved
		/// fails if the underlying ModelItem is not connected or 
		/// there is not parentItem.
		/// </summary>
		protected bool IsSaved 
		{
			get	
			{
				return ParentItem != null 
					   && ParentItem.ConnectedAndPersisted;
			}
		}
		#endregion

		#region Public Abstract Properties
		public abstract object Value
		{
			get;
			set;
		}

		public abstract object ValueInternal
		{
			get;
			set;
		}

		public abstract System.Type Type 
		{
			get;
			set;
		}
		public abstract bool IsMultiValue 
		{
			get;
		}
		#endregion

		#region Public Methods for AbstractAttribute

		/// <summary>
		/// Internally used to display value in the log window
		/// </summary>
		public virtual void Dump(int depth)
		{
			Trace.WriteLine("name              = " + Name);
			Trace.WriteLine("sourceName        = " + SourceName);
		}

        /// <summary>
        /// Converts the given xmlstring to an object value
        /// </summary>
        /// <param name="modelItemAttribute">IModelItemAttribute instance</param>
        /// <param name="valueAsString">string value</param>
        /// <returns>object value</returns>
		public static object ConvertToTargetType(IModelItemAttribute modelItemAttribute, string valueAsString)
		{
			object retVal = null;
			if (valueAsString != null)
			{
				// Only string, Int32 and Int64 are converted; any other type yields null. Convert
				// throws on text that is not numeric or that overflows.
				switch (modelItemAttribute.Type.FullName)
				{
					case "System.String":
						retVal = valueAsString;
						break;
					case "System.Int32":
						retVal = Convert.ToInt32(valueAsString);
						break;
					case "System.Int64":
						retVal = Convert.ToInt64(valueAsString);
						break;
				}
			}
			return retVal;
		}

        /// <summary>
        /// Returns a value indicating if all necessary parts of the attribute compares equal i.e. (type and values).
        /// </summary>
        /// <param name="obj">IModelItemAttribute instance</param>
        /// <returns>True or False</returns>
        public virtual bool CompareWith(object obj)
        {
            bool retVal = false;

            if (obj != null)
            {
                IModelItemAttribute attribute = obj as IModelItemAttribute;

                // Attributes count as equal only if their Type matches and both values are null,
                // or both are non-null and CompareValuesInternal agrees.
                if (attribute != null && this.Type.Equals(attribute.Type))
                {
                    object thisValue = this.Value;
                    object objValue = attribute.Value;
                    
                    if (thisValue == null && objValue == null)
                        retVal = true;
                    else if (thisValue != null && objValue != null)
                        retVal = CompareValuesInternal(thisValue, objValue);
                }
            }
            return retVal;
        }

        /// <summary>
        /// Returns a value indicating if the value parts of this attribute compares equal to the passed attribute's value part.
        /// </summary>
        /// <param name="value1">object</param>
        /// <param name="value2">object</param>
        /// <returns>True or False</returns>
        public bool CompareValues(object value1, object value2)
        {
            if (value1 == null && value2 == null)
                return true;
            else if (value1 != null && value2 != null)
                return CompareValuesInternal(value1, value2);
            else
                return false;
        }

        /// <summary>
        /// Returns a value indicating if the value parts of this attribute compares equal to the passed attribute's value part.
        /// </summary>
        /// <param name="value1">object</param>
        /// <param name="value2">object</param>
        /// <returns>True or False</returns>
        protected virtual bool CompareValuesInternal(object value1, object value2)
        {
            // Override this for types where Equals is reference equality, such as arrays. Both
            // arguments are non-null when called from this class.
            return value1.Equals(value2);
        }

		#endregion //Public Methods for ModelItem

    }
	#endregion //AbstractAttribute
}

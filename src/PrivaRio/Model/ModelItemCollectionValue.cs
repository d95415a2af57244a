using System;
using AlraVia.Cafe.Exceptions;



namespace AlraVia.Cafe.Model
{
	/// <summary>
	/// Attribute holding a collection of model items.
	/// </summary>
	public class ModelItemCollectionValue : AbstractAttribute
	{
		/// <summary>
		/// The collection itself holds the type, state, hidden flag and reload support; the members
		/// of this attribute forward to it.
		/// </summary>
		public IModelItemCollectionInternal col;

		/// <summary>	Initialise an instance of this class.
		/// 
		///  Parameters:	name		name of attribute
		///				type		runtime type of objects in collection
		///				keyMode		defines whether key is string or int
		///				isByReference	defines whether value is external reference or indepentent object
		///				</summary>		
		public ModelItemCollectionValue(string name, Type type, ModelItemCollectionKeyMode keyMode,
			bool isByReference)
			: base(name, false)
		{
			// With this constructor the collection's persistence follows from the by-reference
			// flag alone.
			col = ModelItemCollection<IModelItem>.CreateInstance(type, keyMode, isByReference);
			col.SourceName = name;
			Type = type;
		}
        public ModelItemCollectionValue(string name, Type type, ModelItemCollectionKeyMode keyMode,
            PersistenceMode persistenceMode)
            : base(name, false)
        {
            col = ModelItemCollection<IModelItem>.CreateInstance(type, keyMode, persistenceMode);
            col.SourceName = name;
            Type = type;
        }


		#region IModelItemAttribute Members

		/// <summary>
		/// Get/Set reference to a parent <see cref="IModelItem"/>
		/// </summary>
		public override IModelItem ParentItem
		{
			get
			{
				return parentItem;
			}
			set
			{
                parentItem = value as AbstractModelItem;
				// The collection gets the parent too, because it loads and reports changes on
				// behalf of the owning item.
				col.ParentItem = value;
			}
		}

		/// <summary>
		/// Get/Set value of attribute.<BR></BR>
		/// AbstractAttribute sets attribute to be modified.
		/// </summary>
		public override object Value
		{
			get
			{
				try
				{
					// The source name is pushed to the collection on every read, so a name set
					// after construction still reaches it before use. Any failure other than a
					// ModelException is wrapped and logged.
					col.SourceName = SourceName;
				}
                catch (ModelException)
                {
                	throw;
                }
                catch (Exception ex)
                {
                    throw new ModelException(ex.Message, ex, CafeExceptionOptions.LogIt);
                }

				return col;
			}
			// Assigning is ignored on purpose. The collection object is kept and its items are
			// edited in place.
			set
			{
				//information is partly in the collection. Uses SourceName
			}
		}

		/// <summary>
		/// Get/Set the value of attribute without lazy initialisation<BR></BR>
		/// </summary>
		public override object ValueInternal
		{
			get
			{
				return col;
			}
			set
			{
				// A value that is not an IModelItemCollectionInternal leaves col null, and the
				// members that use col do not check for that.
				col = value as IModelItemCollectionInternal;
			}
		}

		public override object CachedValue
		{
			get
			{
				// There is no separate cache. The cached value is the collection itself.
				return Value;
			}
			set
			{
				Value = value;
			}
		}
		public override Type Type
		{
			get
			{
				return col.Type;
			}
			set
			{
				col.Type = value;
			}
		}

        /// <summary>
        /// Tells the cafe framework that this collection attribute supports intelligent
        /// reloading when the delayed loaded modelitem is freed. The reload option should
        /// then be set to the value <c>ReadAttributeValueMode.DelayedLoadSaveReload</c>.
        /// </summary>
        public bool SupportsIntelligentReload
        {
            get { return col.SupportsIntelligentReload; }
            set { col.SupportsIntelligentReload = value; }
        }
        
        /// <summary>
		/// True if the attribute stores multiple values
		/// </summary>
		public override bool IsMultiValue
		{
			get
			{
				return true;
			}
		}

        public override bool IsHidden
        {
            get { return col.IsHidden; }
            set { col.IsHidden = value; }
        }

		/// <summary>
		/// Reports modified when the base flag is set, or when the collection's state is anything
		/// other than the two saved states.
		/// </summary>
		public override bool Modified
		{
			get
			{
				bool result = false;
				if (null != col)
				{
					result = (col.State != ModelItemState.SavedAndLoaded &&
						col.State != ModelItemState.SavedAndNotLoaded);
				}
				if (base.Modified)
				{
					return true;
				}
				else
				{
					return result;
				}
			}
			set
			{
				if (false == value)
				{
					// Clearing must also reset the collection state. Otherwise the getter would
					// keep reporting modified from the collection.
					col.ResetState(true);
				}
				base.Modified = value;
			}
		}


		/// <summary>
		/// True if the attribute stores ModelItems
		/// </summary>
		public override bool IsModelItemAttribute
		{
			get
			{
				return true;
			}
		}

		public override bool IsModelItemCollectionAttribute
		{
			get
			{
				return true;
			}
		}

		public override bool CompareWith(IModelItemAttribute attribute, CopyMode copyMode)
		{
			// The collections are compared only when the base attribute settings already match.
			bool compareResult = base.CompareWith(attribute, copyMode);
			if (compareResult)
			{
				IModelItemCollection thisList = Value as IModelItemCollection;
				IModelItemCollection compList = attribute.Value as IModelItemCollection;
				compareResult = thisList.CompareWith(compList, copyMode);
			}
			return compareResult;
		}

		/// <summary>
		/// Clone existing values.
		/// </summary>
		public override IModelItemAttribute Clone()
		{
			bool isList = col.IsByReference;
			ModelItemCollectionValue att = null;
			// A non-default persistence mode is carried over as a mode; otherwise the by-reference
			// flag is used. Only settings are cloned, not the items.
			if (PersistenceMode.Unspecified != PersistenceMode)
			{
				att = new ModelItemCollectionValue(this.Name, Type, this.col.KeyMode, this.PersistenceMode);
			}
			else
			{
				att = new ModelItemCollectionValue(this.Name, Type, this.col.KeyMode, isList);
			}
			att.IsPersistent = this.IsPersistent;
			att.IsMandatory = IsMandatory;
			att.Accessibility = this.Accessibility;
			att.SourceName = this.SourceName;
			att.Browsable = this.Browsable;
			att.ReadOnlyInModel = this.ReadOnlyInModel;
			att.IsChangeIconRelevant = this.IsChangeIconRelevant;
			att.EnableValidation = this.EnableValidation;
			att.EnableWriteThrough = this.EnableWriteThrough;
			att.Validator = this.Validator;
            att.SupportsIntelligentReload = this.SupportsIntelligentReload;
			return att;
		}

		/// <summary>
		/// Update values from another attribute.
		/// </summary>
		/// <param name="attribute">Attribute to update from.</param>
		public override bool UpdateFrom(IModelItemAttribute attribute, CopyMode copyMode)
		{
			bool result = false;
			try
			{
				result = base.UpdateFrom(attribute, copyMode);
				// The result is true when either the base settings or the collection reported a
				// change.
				if (col.UpdateFrom(attribute.Value as IModelItem, copyMode))
				{
					result = true;
				}
				// In Copy mode the attribute keeps its own modified flag.
				if (copyMode != CopyMode.Copy)
				{
					Modified = attribute.Modified;
				}
			}
		  catch (ModelException)
			{
				throw;
			}
			catch (Exception ex)
			{
				throw new ModelException(ex.Message, ex, CafeExceptionOptions.LogIt);
			}
			return result;
		}

		public override void Reload()
		{
			try
			{
                // Item collections are reloaded immediately instead of waiting for the
                // Value property to be read.
                if (IsPersistent && Connected )
				{
                    col.Load(this, ReadAttributeValueMode.Reload);
					col.OnChanged();
				}
			}
		  catch (ModelException)
			{
				throw;
			}
            catch (Exception ex)
            {
                throw new ModelException(ex.Message, ex, CafeExceptionOptions.LogIt);
            }
		}

		#endregion

	}
}

using System;

using AlraVia.Cafe.Exceptions;

namespace AlraVia.Cafe.Model 
{
	/// <summary>
	/// Encapsulates an attribute that represents a single ValueInternal.
	/// </summary>
	public class AbstractSingleValue : AbstractAttribute
	{
		#region Private members
		/// <summary>
		/// The single value
		/// </summary>
		protected object val;
		/// <summary>
		/// The previous single value for the attribute.
		/// Used if an undo is invoked.
		/// </summary>
		private object previousVal;
		/// <summary>
		/// The initial value for the attribute.
		/// </summary>
		protected object initVal;
		/// <summary>
		/// The type
		/// </summary>
		private Type type;
		#endregion

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="name">Atrribute name</param>
		/// <param name="isByReference">If true, construct an attribute meant to reference another object.</param>
		public AbstractSingleValue(string name, Boolean isByReference)
			: base(name, isByReference)
		{
		}

		#region Public properties and methods

		/// <summary>
		/// Public accessor for attribute ValueInternal.
		/// </summary>
		public override Object Value
		{
			// Read behaviour depends on PersistenceMode; every branch falls back to InitialValue
			// when nothing else supplies a value.
			get
			{
				try
				{
					switch(PersistenceMode)
					{
						case PersistenceMode.Transient:
						// Local modes get InitialValue once on first read; after that only the
						// setter changes val.
						case PersistenceMode.StaticReference:
							/* 
							 * If we haven't been initialized yet, set the value to the initial value.
							 * THIS MEANS THAT THE CALLER CAN SIMPLY RELY ON THE INITIAL
							 * VALUE WITHOUT HAVING TO MANUALLY SET IT FIRST!
							 */
							if (false == Initialized)
							{
								val = InitialValue;
								Initialized = true; // Set initialized to true since we just initialized the ValueInternal
							}
							break;
						case PersistenceMode.DynamicReference:
							if (false == Initialized)
							{
								val = InitialValue;
							}
							// Dynamic and derived values come from the parent item on every read,
							// so nothing is cached between reads.
							val = parentItem.GetDynamicReferenceAttributeValue(this);
							Initialized = true;
							break;
						case PersistenceMode.Derived:
							if (false == Initialized)
							{
								val = InitialValue;
							}
							val = parentItem.GetDerivedAttributeValue(this);
							Initialized = true;
							break;
						case PersistenceMode.PersistentExternal:
							if (false == Initialized)
							{
								// Only model-item and model-item-collection attributes are fetched
								// from the parent, and only on the first read; others keep
								// InitialValue.
								if (IsModelItemAttribute || IsModelItemCollectionAttribute)
								{
									val = parentItem.GetPersistentExternalAttributeValue(this);
								}
								else
								{
									val = InitialValue; 
								}
								Initialized = true;
							}
							break;
						default:
							/* 
							 * If we haven't been loaded yet or useCachedValue is false,
							 * read the ValueInternal from the source.
							 */
							if( ((null == val) || (false == CacheValue)) && 
								(true == IsPersistent) && (true == Connected) && (false == Loaded))
							{
								// A fetch happens at most once per Loaded cycle. CacheValue only
								// matters while val is null, because Loaded already blocks a
								// repeat fetch.
								val = parentItem.ReadAttributeValueFromSource(this, null, ReadAttributeValueMode.Full);
								Loaded = true;
							}
							else
								if ((true == IsByReference) && 
									(false == IsModelItemAttribute)) // byref, non-ItemModel attributes
							{
								// By-reference attributes that are not model items are re-read
								// from the source on every access.
								val = parentItem.ReadAttributeValueFromSource(this, null, ReadAttributeValueMode.Full);
								Loaded = true;
							}

							/* 
							 * If that load failed, or this is a reference to a non-loaded item,
							 * then set the ValueInternal to the initial (default) value.
							 */
							if ((null == val) && (false == Modified))
							{
								// A null result becomes InitialValue and is stored. A Modified
								// attribute keeps an explicit null.
								val = InitialValue;
							}
							break;
					}
				}
				catch (ModelException)
				{
					// ModelException is rethrown as is so it is not wrapped twice; other errors
					// are wrapped and logged.
					throw;
				}
				catch(System.Exception ex)
				{
					throw new ModelException(ex.Message, 
						ex, CafeExceptionOptions.LogIt);
				}
				return val;
			}
			set
			{
				switch(PersistenceMode)
				{
					case PersistenceMode.PersistentExternal:
					case PersistenceMode.Transient:
					case PersistenceMode.StaticReference:
					case PersistenceMode.DynamicReference:
						// Assigning an equal value leaves previousVal and the state flags
						// untouched.
						if (false == CompareValues(value, val))
						{
							// previousVal holds one step of history for undo.
							previousVal = val;
							val = value;
							Modified = true;
							Loaded = true; // User has set the ValueInternal, so it's valid regardless of attribute state.
							Initialized = true; // Now initialized since the ValueInternal has been set.
						}
						break;
					case PersistenceMode.Derived:
						// Derived values are owned by the parent item; val, previousVal and
						// Modified are not touched here.
						parentItem.SetDerivedAttributeValue(this, value);
						break;
					default:
						try
						{
							/* 
							 * If this attribute is associated with a source for a connected ModelItem,
							 * write the ValueInternal to the source.
							 */
							if( ((true == IsPersistent) && (true == Connected)) || 
								((true == IsByReference) && (false == IsModelItemAttribute)) ) // byref, non-ItemModel attributes)
							{
								/* If CUD not ReadOnly  AND enableWriteThrough is true then Store attribute directly to datasource*/
								if (ReadOnly == false && this.EnableWriteThrough == true )
									parentItem.WriteAttributeValueToSource(this, value);
							}

							/* Only update if the ValueInternal has changed */
							if (false == CompareValues(value, val))
							{
								previousVal = val;
								val = value;
								Modified = true;
								Loaded = true; // User has set the ValueInternal, so it's valid regardless of attribute state.
							}
						}
						catch (ModelException)
						{
							throw;
						}
						catch(System.Exception ex)
						{
							throw new ModelException(ex.Message, 
								ex, CafeExceptionOptions.LogIt);
						}
						break;
				}
			}
		}

		/// <summary>
		/// Internal accessor for attribute ValueInternal.
		/// </summary>
		public override Object ValueInternal
		{
			// Raw access that skips loading, the InitialValue fallback and change tracking.
			get { return val; }
			set { val = value; }
		}
				
		/// <summary>
		/// Accessor for cached version value
		/// </summary>
		public override Object CachedValue
		{
			get 
			{ 
				// A null val is replaced by InitialValue and stored. If InitialValue is also null,
				// null is returned.
				if (val == null)
				{
					// The val field should be initialized to the initial value when
					// the attribute is assigned during the ModelItem intialization phase.
					// This logic simply ensures that the empty values are returned as InitialValues.
					val = InitialValue;
				}

				return val; 
			}
			set { val = value; }
		}

		/// <summary>
		/// Gets the Attribute null type if the Value is null, else returns the type
		/// of the attribute <see cref="AbstractAttribute.Value"/>.
		/// </summary>
		public override Type Type
		{
			get
			{ 
				// The runtime type of the value wins; the assigned type is only used while the
				// value is null.
				if (val != null)
				{
					return val.GetType();
				}
				else
				{
					// this is to handle frame multi-attrs 
					// whose iniitial values are empty array list:
					if(type != null)
					{
						return type;
					}

					return null;
				}
			}
			set { type = value; }
		}

		/// <summary>
		/// Returns false for single value attributes
		/// </summary>
		public override bool IsMultiValue
		{
			get { return false; }
		}

		/// <summary>
		/// Reloads this attribute from the source
		/// </summary>
		public override void Reload()
		{
			try
			{
				// Unlike the getter, this ignores CacheValue and Loaded and always reads in Reload
				// mode.
				if (true == IsPersistent)
				{
					if ( (true == Connected) || 
						((true == IsByReference) && (false == IsModelItemAttribute)) ) 
					{
						val = parentItem.ReadAttributeValueFromSource(this, null, ReadAttributeValueMode.Reload);
						Loaded = true;
					}
				}
			}
			catch (ModelException)
			{
				throw;
			}
			catch(System.Exception ex)
			{
				throw new ModelException(ex.Message, 
					ex, CafeExceptionOptions.LogIt);
			}
		}

		/// <summary>
		/// Dereferences the attribute
		/// </summary>
		public override void CleanUp()
		{
			base.CleanUp ();

			initVal = null;
			val = null;
			// With val null and Loaded false, the next default-mode read can fetch from the source
			// again.
			Loaded = false;
			previousVal = null;
		}
		#endregion
		
		/// <summary>
		/// Initial ValueInternal accessor.
		/// </summary>
		public override Object InitialValue
		{
			get { return initVal; }
			set { initVal = value; }
		}
	}
}

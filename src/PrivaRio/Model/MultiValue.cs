/*
 * Attribute holding a list of values that is loaded lazily. Reading Value fetches the list from
 * the parent's source when the attribute is persistent and connected, converting each element, and
 * otherwise falls back to the initial value or an empty list. Assigning Value converts each
 * element, and only on a real change writes through to the source, marks the attribute modified
 * and notifies the parent. ValueInternal and CachedValue reach the field without loading or
 * notification.
 */
using System;
using System.Collections;
using AlraVia.Cafe.Exceptions;

namespace AlraVia.Cafe.Model
{
	/// <summary>
	/// Attribute storing a list of values.
	/// </summary>
	public class MultiValue : AbstractAttribute
	{
		protected ArrayList list;
		/// <summary>
		/// The list that was replaced by the last assignment to Value that changed it.
		/// </summary>
		private ArrayList previousList;
		protected Type type;		
		
		
		/// <summary>
		/// Used when nothing was loaded or assigned.
		/// </summary>
		protected ArrayList initialValue;
		
		/// <summary>
		/// Construct a new <see cref="MultiValue"/> object.
		/// </summary>
		/// <param name="name">Name of the attribute.</param>
		/// <param name="type">Type of values stored in this attribute.</param>
		public MultiValue(string name, Type type, bool isByReference) : base(name, isByReference)
		{			
			this.type = type;
			this.list = null;
		}

			#region IModelItemAttribute Interface
		
		public override IModelItem ParentItem
		{
			get
			{
				return parentItem;
			}
			set
			{
				parentItem = value as AbstractModelItem;
			}
		}

		/// <summary>
		/// Gets the InitialValue of this attribute
		/// </summary>
		/// <returns>Initial value.</returns>
		public override object  InitialValue
		{
			get
			{
                return initialValue;     
			}
			set
			{
				initialValue = value as ArrayList;
			}
		}

		/// <summary>
		/// For lazy initialization.
		/// </summary>
		public override object Value
		{
			get
			{
				try 
				{
					// A null or empty list triggers the source read, so an empty list is read
					// again on every get.
					if (IsPersistent && Connected && (null == list || list.Count == 0)) 
					{
						IList tmp = parentItem.ReadAttributeValueFromSource(this, null, ReadAttributeValueMode.Full) as IList;
						if (null != tmp) 
						{
							list = new ArrayList();
							foreach (object val in tmp) 
							{
								object value = ConvertFromSourceValue(val);
								list.Add(value);
							}
						}
						Loaded = true;
					}
					// The initial list object itself becomes the value; CachedValue uses a clone
					// instead.
					if ((null == list || list.Count == 0) && null != InitialValue && InitialValue is ArrayList) 
					{
						list = InitialValue as ArrayList;
					}
					if (null == list) 
					{
						list = new ArrayList();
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

				return list;
			}
			set
			{
				try 
				{
					ArrayList val = null;
					if (null != value) 
					{
						// Any non-null value must be an IList; null leaves val null, and a later
						// get then reloads it or creates an empty list.
						IList tmp = value as IList;
						val = new ArrayList();
						foreach (object obj in tmp) 
						{
							object con = ConvertToSourceValue(obj);
							val.Add(con);
						}
					}

					// Equal contents cause no write-through, no modified flag and no notification.
					if (false == CompareValues(val, list)) 
					{
						if (IsPersistent && Connected && !ReadOnly && EnableWriteThrough) 
						{
							parentItem.WriteAttributeValueToSource(this, val);
						}
						previousList = list;
						Modified = true;
						// The parent is notified with the new and old lists before the field
						// changes, so the field still holds the old list during the call.
						parentItem.OnAttributeValueModified(this, val, list);
						list = val;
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
		}

		public override object ValueInternal
		{
			get {
				return list;
			}
			set {
				list = value as ArrayList;
			}
		}

		public override object CachedValue 
		{ 
			get 
			{
				// Never reads from the source; the initial list is cloned so later edits of the
				// list leave InitialValue unchanged.
				if (null == list) 
				{
					ArrayList tmp = InitialValue as ArrayList;
					if (null != tmp) 
					{
						list = tmp.Clone() as ArrayList;
					} 
					else 
					{
						list = new ArrayList();
					}
				}
				return list;
			}
			set 
			{
				list = value as ArrayList;
			}
		}
		
		/// <summary>
		/// Get/Set runtime type of values stored in this attribute.
		/// </summary>
		public override Type Type
		{
			get
			{
				return type;
			}
			set
			{
				type = value;
			}
		}
		
		
		
		/// <summary>
		/// True is attribute stores multiple values.
		/// </summary>
		public override bool IsMultiValue
		{
			get
			{
				return true;
			}
		}
		#endregion

		public override bool CompareWith(IModelItemAttribute attribute, CopyMode copyMode)
		{
			// Both sides are read through Value, so either list may be loaded from its source
			// first.
			return base.CompareWith(attribute, copyMode) && CompareValues(Value, attribute.Value);
		}

		public override bool UpdateFrom(IModelItemAttribute attribute, CopyMode copyMode)
		{
			bool result = base.UpdateFrom(attribute, copyMode);
			if (false == CompareWith(attribute, copyMode))
			{
				ArrayList sourceVal = attribute.Value as ArrayList;
				// A shallow clone, so the elements are shared with the source while the list is
				// not, and assigning it runs the full Value setter.
				Value = sourceVal.Clone() as ArrayList;
				result = true;
			}
			Modified = attribute.Modified;
			return result;
		}

		protected override bool CompareValuesInternal(object value1, object value2)
		{
			IList myValue = value1 as IList;
			IList sourceValue = value2 as IList;
			if (myValue.Count != sourceValue.Count) 
			{
				return false;
			}
			for (int i = 0; i < list.Count; i++) 
			{
				if (!myValue[i].Equals(sourceValue[i])) 
				{
					return false;
				}
			}
			return true;
		}
	}
}

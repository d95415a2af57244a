/*
 * Attribute whose value is a single model item, either referenced (IsByReference) or owned. For an
 * owned item the attribute keeps the item's ParentItem equal to its own when values are read,
 * assigned, cached or reloaded, and clears it when the item is removed. Cloning, updating,
 * comparing, read-only and modified checks go through the owned item itself, while a referenced
 * item is compared by identifier and replaced as a whole.
 */
using System;

namespace AlraVia.Cafe.Model
{
    /// <summary>
    /// Default implementation for <see cref="AbstractAttribute">attributes</see> a
    /// ModelItem in memory.<BR></BR>
    /// The value is represented as a <see cref="IModel"/> object.
    /// </summary>
    public class ModelItemValue : AbstractSingleValue
    {
         #region tors
        /// <summary>
        /// Constructs a new ModelItemValue object for the given name.
        /// </summary>
        /// <param name="name">Name of the ModelItemValue object.</param>
        /// <param name="type">
        /// The type of the <see cref="IModelItem">IModelItems</see> this attribute allows.
        /// </param>
        public ModelItemValue(string name, Type type, bool isByReference)
            : base(name, isByReference)
        {
			Type = type;
        }
        #endregion
        #region properties
        public IModelItem ModelItem
        {
            get
            {
                return Value as IModelItem;
            }
        }
        #endregion
               
		/// <summary>
		/// Clones the attribute including all its values.
		/// </summary>
		/// <returns>Cloned attribute.</returns>
		public override IModelItemAttribute Clone()
		{
			// base.Clone copies the stored values as they are, so owned items are cloned again
			// here to keep the copy from sharing them with this attribute.
			ModelItemValue att = base.Clone() as ModelItemValue;
			if (!IsByReference && val != null) 
			{
				att.val = (val as IModelItem).Clone();
			}
			if (!IsByReference && initVal != null) 
			{
				att.initVal = (initVal as IModelItem).Clone();
			}
			return att;
		}

		/// <summary>
		/// Update values from another attribute.
		/// </summary>
		/// <param name="attribute">Attribute to update from.</param>
		public override bool UpdateFrom(IModelItemAttribute attribute, CopyMode copyMode)
		{
			bool result = false;
			result = base.UpdateFrom(attribute, copyMode);
			//base will encapsulate value! For update we must use ModelItemInternal object instead
			IModelItem thisValue = ModelItem;
			IModelItem sourceValue = attribute.Value as IModelItem;
			// Cases: both null (no change), only this null (take or copy source), only source null
			// (clear), by reference (swap if a different object), both owned (update in place).
			if (null == thisValue && null == sourceValue) 
			{
				result = false;
			}
			else if (null == thisValue) 
			{
				if (IsByReference) {
					Value = sourceValue;
				} else {
					// Updating into a missing item cannot work in place, so Update becomes Clone
					// and a new copy of the source is made.
					if (copyMode == CopyMode.Update) {
						copyMode = CopyMode.Clone;
					}
					Value = sourceValue.Clone(copyMode);
				}
				result = true;
			} 
			else if (null == sourceValue) 
			{
				// Assigning null through Value first sets the old owned item's ParentItem to null.
				Value = sourceValue;
				result = true;
			} 
			else if (IsByReference) 
			{
				if (thisValue != sourceValue) 
				{
					Value = sourceValue;
					result = true;
				}
			} 
			else 
			{
				bool tmp = ModelItem.UpdateFrom(sourceValue, copyMode);
				result |= tmp;
			}
			// In Copy mode this attribute keeps its own modified flag; every other mode takes the
			// source's flag.
			if (copyMode != CopyMode.Copy) 
			{
				Modified = attribute.Modified;
			}
			return result;
		}

		public override bool CompareWith(IModelItemAttribute attribute, CopyMode copyMode)
		{
			IModelItem thisValue = ModelItem;
            IModelItem sourceValue = attribute.Value as IModelItem;
            bool result = false;
			if (null == thisValue && null == sourceValue) 
			{
				result = true;
			}
			else if ((null != thisValue && null == sourceValue) || (null == thisValue && null != sourceValue)) 
			{
				result = false;
			} 
			else if (IsByReference) 
			{
				// Referenced items count as equal when their identifiers match, even if their
				// contents differ.
				result = thisValue.Identifier.Equals(sourceValue.Identifier);
			}
			else 
			{
				result = thisValue.CompareWith(sourceValue, copyMode);
			}
			return result;
	}
	
        #region IModelItemAttribute Merbers
        override public object Value
		{
			get
			{
				// When the item is owned and nothing is stored yet, whatever base.Value returns
				// gets this attribute's parent as its own.
				bool fakeValue = !IsByReference && val == null;
				object result = base.Value;
				if (fakeValue && result is AbstractModelItem) 
				{
					AbstractModelItem item = result as AbstractModelItem;
					item.ParentItem = ParentItem;
				}
				return result;
			}
			set
			{
				// An owned item about to be removed is detached from the parent before base.Value
				// changes.
				if (null == value && !IsByReference && null != ModelItem) {
					AbstractModelItem oldItem = ModelItem as AbstractModelItem;
					oldItem.ParentItem = null;
				}
				base.Value = value;
				if (null != value && !IsByReference && null != ModelItem) {
					AbstractModelItem newItem = ModelItem as AbstractModelItem;
					newItem.ParentItem = ParentItem;
				}
			}
		}
        public override object CachedValue 
        { 
            get
            {
                return base.CachedValue;
            }
            set
            {
                // Writes the field directly, bypassing the Value setter; the item takes this
                // parent only if it has none yet.
                val = value;
                AbstractModelItem newItem = ModelItem as AbstractModelItem;
                if (null != newItem && null == newItem.ParentItem)
                {
                    newItem.ParentItem = ParentItem;
                }
            }
        }

		public override void Reload()
		{
			base.Reload ();
			AbstractModelItem newItem = ModelItem as AbstractModelItem;
			// An item loaded by base.Reload without a parent gets this attribute's parent.
			if (null != newItem && null == newItem.ParentItem) {
				newItem.ParentItem = ParentItem;
			}
		}
    
    
        /// <summary>
        /// A referenced item follows the attribute's own flag; an owned item decides itself, and a
        /// missing one is writable.
        /// </summary>
        public override bool ReadOnly
        {
            get 
            {
                if (IsByReference) 
                {
                    return base.ReadOnly;
                }
                else if (ModelItem == null) 
                {
                    return false;
                }
                else 
                {
                    return ModelItem.ReadOnly;
                }
            }

        }
		public override bool Modified
		{
			get
			{
				bool result = false;
				if (null != val)
				{
					// Any state other than SavedAndLoaded or SavedAndNotLoaded, for example
					// NewlyCreated, counts as modified even if the base flag is clear.
					result = ((Value as IModelItem).State != ModelItemState.SavedAndLoaded &&
						(Value as IModelItem).State != ModelItemState.SavedAndNotLoaded);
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
					// Clearing the flag also resets the state of an owned item; a referenced item
					// keeps its state.
					if ((null != val) && (!IsByReference))
					{
						(Value as IModelItem).ResetState(true);
					}
				}
				base.Modified = value;
			}
		}
		public override bool IsModelItemAttribute
		{
			get
			{
				return true;
			}
		}
		#endregion
	}
}

/*
 * Holds one attribute value that is converted between a model form and a stored source form, with
 * change tracking. Reads rewind streams and convert from the source form. Writes clone cloneable
 * values unless the attribute stores a reference, convert them to the source form, store them, and
 * notify the parent item only when the value actually changed. The field val caches the last
 * stored or read source value and supplies the old value for that check. CompareValuesInternal
 * decides equality per type and backs both change notification and UpdateFrom.
 */
using System;
using System.IO;

namespace AlraVia.Cafe.Model
{
    public class SingleValue : AbstractSingleValue
    {
        public SingleValue(String name, Boolean isByReference) 
            : base(name, isByReference)
        {
        }
        
        public override Object Value
        {
            get
            {
                // The cached field is refreshed here, so the setter's next old value is the last
                // one read or written.
                val = base.Value;

                // A stream is rewound on every read so each caller sees it from its first byte.
                if (val is System.IO.Stream)
                {
                    (val as System.IO.Stream).Seek(0, System.IO.SeekOrigin.Begin); 
                }

                Object rtnVal = this.ConvertFromSourceValue(val);
                return rtnVal;
            }
            set
            {
                Object oldValue = val;
                Object newValue = null;
                // Reference persistence modes keep the caller's instance; other modes store a
                // clone so later changes to the caller's object don't alter this attribute.
                if (value is System.ICloneable && this.PersistenceMode != PersistenceMode.StaticReference && this.PersistenceMode != PersistenceMode.DynamicReference)
                {
                    newValue = (value as System.ICloneable).Clone();
                }
                else
                {
                    newValue = value;
                }
                
                newValue = this.ConvertToSourceValue(newValue);
                base.Value = newValue;

                // Equal values, as judged by CompareValues, raise no modification event.
                if (!CompareValues(oldValue, newValue))
                {
                    this.parentItem.OnAttributeValueModified(this, oldValue, newValue);
                }
            }
        }
 		
        public override IModelItemAttribute Clone()
        {
            SingleValue cloneAttribute = base.Clone() as SingleValue;
            // Cloneable current and initial values are copied so the clone and the original don't
            // share mutable instances.
            if (val is System.ICloneable)
            {
                cloneAttribute.val = (val as System.ICloneable).Clone();
            }
            if (initVal is System.ICloneable)
            {
                cloneAttribute.initVal = (initVal as System.ICloneable).Clone();
            }
            
            return cloneAttribute;
        }

        public override bool Modified
        {
            get
            {
                return base.Modified;
            }
            set
            {
                if (value == false)
                {
                    // When the flag is cleared, a contained model item that is owned rather than
                    // referenced and is neither saved-and-loaded nor newly created has its state
                    // reset as well.
                    if (val is IModelItem && (val as IModelItem).State != ModelItemState.SavedAndLoaded && (val as IModelItem).State != ModelItemState.NewlyCreated && !this.IsByReference)
                    {
                        (val as IModelItem).ResetState(true);
                    }
                }
                base.Modified = value;
            }
        }

        public override Boolean CompareWith(IModelItemAttribute attribute, CopyMode copyMode)
        {
            // A connected, uncached, read-only attribute counts as equal without reading its
            // value.
            if (this.Connected && this.CacheValue == false && this.Accessibility == Accessibility.Readable)
            {
                return true;
            }
            return
                base.CompareWith(attribute, copyMode) &&
                CompareValues(this.Value, attribute.Value);
        }

        public override Boolean UpdateFrom(IModelItemAttribute attribute, CopyMode copyMode)
        {
            // The return value reports whether a copy happened.
            Boolean modified = !this.CompareWith(attribute, copyMode);
    
            if (modified)
            {
                base.UpdateFrom(attribute, copyMode);
                this.Value = attribute.Value;
            }

            // The modified flag is taken from the source even when the values already match.
            this.Modified = attribute.Modified;

            return modified;

        }


        override protected bool CompareValuesInternal(object oldValue, object newValue)
        {
            bool isEqual = false;
            // Differing runtime types are never equal, so an int 5 and a long 5 compare unequal
            // even though the integer branch below widens both to Int64.
            if (oldValue.GetType() != newValue.GetType())
            {
                isEqual = false;
            }
            else if (oldValue is String)
            {
                String oldString = oldValue as String;
                String newString = newValue as String;
                if (oldString == newString)
                {
                    isEqual = true;
                }
            }
            else if (oldValue is Boolean)
            {
                Boolean oldBoolean = (Boolean)oldValue;
                Boolean newBoolean = (Boolean)newValue;
                if (oldBoolean == newBoolean)
                {
                    isEqual = true;
                }
            }
            else if (oldValue is short || oldValue is int || oldValue is long)
            {
                Int64 oldInteger = Convert.ToInt64(oldValue);
                Int64 newInteger = Convert.ToInt64(newValue);
                if(oldInteger == newInteger)
                {
                    isEqual = true;
                }
            }
            else if (oldValue is Decimal)
            {
                Decimal oldDecimal = Convert.ToDecimal(oldValue);
                Decimal newDecimal = Convert.ToDecimal(newValue);
                if (oldDecimal == newDecimal)
                {
                    isEqual = true;
                }
            }
            else if (oldValue is DateTime)
            {
                DateTime oldDateTime = (DateTime)oldValue;
                DateTime newDateTime = (DateTime)newValue;
                if (oldDateTime == newDateTime)
                {
                    isEqual = true;
                }
            }
            else if (oldValue is Enum)
            {
                Enum oldEnum = (Enum)oldValue;
                Enum newEnum = (Enum)newValue;
                if (oldEnum.Equals(newEnum))
                {
                    isEqual = true;
                }
            }
            else if (oldValue is System.Xml.XmlNode)
            {
                // XML nodes compare by the text their ToString returns.
                if (oldValue.ToString().CompareTo(newValue.ToString()) == 0)
                {
                    isEqual = true;
                }
            }
            else if (oldValue is Stream)
            {
                Stream oldStream = oldValue as Stream;
                Stream newStream = newValue as Stream;
                long oldSteamLenght = oldStream.Length;
                long newStreamLenght = newStream.Length;
                // Two empty streams are equal; otherwise the lengths must match and Equals must
                // hold.
                if ((oldSteamLenght == 0 && newStreamLenght == 0) || (oldSteamLenght == newStreamLenght && oldStream.Equals(newStream)))
                {
                    isEqual = true;
                }
            }
            else if (oldValue.Equals(newValue))
            {
                isEqual = true;
            }

            return isEqual;
        }
    }
}

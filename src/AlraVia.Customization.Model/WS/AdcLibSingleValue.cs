/*
 * Wraps a primitive descriptor as a persistent single value and decides when its value has
 * changed. The constructor copies the identifier, mandatory flag, data type and accessibility from
 * the descriptor's primitive property type. The comparison treats placeholders and localized
 * strings specially before falling back to the base comparison. A static flag, shared by every
 * instance, is exposed through UseLocalTimeZone.
 */
using AlraVia.Cafe.Model;
using AlraVia.Customization.Model.DataDict;
using System;

namespace AlraVia.Customization.Model.WS
{
    public class AdcLibSingleValue : SingleValue
    {
        /// <summary>
        /// Static, so one assignment through UseLocalTimeZone changes it for every instance; it
        /// starts as true.
        /// </summary>
        private static bool useLocalTimeZone = true;

        protected object dataType;
        IPrimitiveType dmsPrimType;

        public static bool UseLocalTimeZone
        {
            get { return AdcLibSingleValue.useLocalTimeZone; }
            set { AdcLibSingleValue.useLocalTimeZone = value; }
        }

        protected virtual CustomizationModel Model { get { return CustomizationModel.GetModel(); } }

        public AdcLibSingleValue(string name, bool isByReference, IPrimitiveDescriptor dmsPrimDesc) : base(name, isByReference)
        {
            // PropertyType must be an IPrimitiveType, otherwise the as-cast yields null and
            // reading Identifier two lines below throws.
            dmsPrimType = dmsPrimDesc.PropertyType as IPrimitiveType;
            IsPersistent = true;
            SourceName = dmsPrimType.Identifier;
            IsMandatory = dmsPrimDesc.IsMandatory;
            dataType = dmsPrimType.DataType;
            Accessibility = dmsPrimDesc.Accessibility;
        }

        protected override bool CompareValuesInternal(object oldValue, object newValue)
        {
            bool result = false;

            // one of the values is a placeholder
            if ((oldValue is Placeholder) || (newValue is Placeholder))
            {
                // the other one is a placeholder too , so we test if the content of the placeholers is the same
                if ((oldValue is Placeholder) && (newValue is Placeholder))
                {
                    // Placeholders match only other placeholders, by comparing their ToString
                    // text.
                    result = (oldValue as Placeholder).ToString().Equals((newValue as Placeholder).ToString());
                }
                else
                {
                    result = false;
                }
            }
            else if (oldValue is LocalizedString)
            {
                LocalizedString oldLocalizedValue = oldValue as LocalizedString;
                // A newValue that is not a LocalizedString arrives here as null, so the result
                // rests on how LocalizedString.Equals handles null.
                LocalizedString newLocalizedValue = newValue as LocalizedString;
                if (oldLocalizedValue.Equals(newLocalizedValue))
                    result = true;
            }
            else
            {
                // A null oldValue also reaches this branch, unless newValue is a placeholder.
                result = base.CompareValuesInternal(oldValue, newValue);
            }

            return result;
        }

        public override string Text
        {
            get
            {
                object result = Value;
                return base.Text;
            }
        }

        public override string Description
        {
            get
            {
                string result = "";
                // Concatenating onto an empty string gives an empty result rather than null when
                // base.Description is null.
                result += base.Description;
                return result;
            }
        }
    }
}

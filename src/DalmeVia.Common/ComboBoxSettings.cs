/*
 * A serializable list of combo box entries, each pairing a stored value with an optional display
 * text.
 */
using System;
using System.Collections.Generic;

namespace DalmeVia.Common
{
    [Serializable]
    
    public class ComboBoxSettings
    {
        public List<ComboBoxItem> List { get; set; } = new List<ComboBoxItem>();
    }

    [Serializable]
    public class ComboBoxItem
    {
        public ComboBoxItem()
        {
            
        }

        /// <summary>
        /// DisplayValue stays null, so ToString returns Value.
        /// </summary>
        public ComboBoxItem(string value) : this(value, null)
        {
            Value = value;
        }

        public ComboBoxItem(string value, string displayValue)
        {
            Value = value;
            DisplayValue = displayValue;
        }

        public string DisplayValue { get; set; }

        public string Value { get; set; }

        /// <summary>
        /// Falls back to Value only when DisplayValue is null; an empty DisplayValue is still
        /// returned as is.
        /// </summary>
        public override string ToString()
        {
            if (DisplayValue == null) return Value;
            return DisplayValue;
        }
    }
}

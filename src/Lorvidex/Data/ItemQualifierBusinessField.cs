/*
 * A qualifier field for invoice items whose allowed values are the combo-box entries from
 * ItemQualifier.GetQualifierList, loaded once and cached. Verification first runs the base check,
 * then accepts an empty value or a case-insensitive match on an entry's DisplayValue.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Microsoft.Practices.Unity;
using DrabeTix.Data.Xml;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Rules;
using DalmeVia.Common;

#endregion

namespace Lorvidex.Data
{
    public class ItemQualifierBusinessField : InvoiceItemBusinessField
    {

        public ItemQualifierBusinessField
            (
                IUnityContainer services,
                BusinessDocument parent,
                BusinessField parentField,
                Field model,
                InvoiceTableHeaderField headerField
            )
            : base(services, parent, parentField, model, headerField)
        {
        }

        /// <summary>
        /// Filled on the first Values read; each read then returns a new array copied from it.
        /// </summary>
        List<ComboBoxItem> values;

        public ComboBoxItem[] Values
        {
            get
            {
                if (values == null)
                {
                   
                    values = ItemQualifier.GetQualifierList(this.OutputField, this.Document);
                }

                return values.ToArray();
            }
        }

        public override ValueVerifyResult OnVerifyValue(string value)
        {
            // A base failure is returned unchanged, and a null base result counts as a pass.
            ValueVerifyResult baseResult = base.OnVerifyValue(value);
            if (baseResult != null)
            {
                if (!baseResult.Success)
                {
                    return baseResult;
                }
            }

            if (String.IsNullOrEmpty(value))
            {
                return new ValueVerifyResult(value, true);
            }
            foreach (ComboBoxItem displayvalue in Values)
            {
                // Only DisplayValue is compared, ignoring case under the invariant culture, so
                // "abc" matches "ABC".
                if (value.Equals(displayvalue.DisplayValue, StringComparison.InvariantCultureIgnoreCase))
                {
                    return new ValueVerifyResult(value, true);
                }
            }
            // The failure message is formatted from a resource string with the rejected value.
            string message = String.Format(Properties.Resources.Value0NotInValueList, value);
            return new ValueVerifyResult(value, false, message);
        }

        public override bool TransferValueWithErrors
        {
            get
            {
                return false;
            }
        }
    }
}

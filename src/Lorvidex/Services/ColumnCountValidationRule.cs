/*
 * Validates a typed column count against the minimum and maximum of the layout service's current
 * field layout, and on success writes the count into that layout as a side effect.
 */
using System.Globalization;
using System.Windows.Controls;
using Lorvidex.Data.Properties;
using Microsoft.Practices.Unity;

namespace Lorvidex.Services
{
    class ColumnCountValidationRule : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            string asStr = value.ToString();
            if (asStr == null || asStr == "")
            {
                return new ValidationResult(false, Resources.InvalidNumber);
            }

            LayoutService ls = RootService.Instance.Resolve<LayoutService>();

            if(ls == null)
                return new ValidationResult(false, Resources.LayoutServiceNotFound);

            var layout = ls.CurrentFieldLayout;

            if(layout == null)
                return new ValidationResult(false, Resources.LayoutNotFound);
            int i;
            try
            {
                // int.Parse throws on non-numeric or out-of-range text such as "3a", and the catch
                // turns that into the invalid-number result.
                i = int.Parse(asStr);
            }
            catch (System.Exception)
            {
                return new ValidationResult(false, Resources.InvalidNumber);
            }

            // Both bounds are inclusive: with a maximum of 4, an input of 4 passes and 5 fails,
            // and the message ends with the limit.
            if (i > layout.MaxFieldColumns)
                return new ValidationResult(false, Resources.MaximumColumnCountIs + layout.MaxFieldColumns);

            if (i < layout.MinFieldColumns)
                return new ValidationResult(false, Resources.MinimumColumnCountIs + layout.MinFieldColumns);

            // Reached only after every check passes, so the layout never takes a rejected count.
            layout.FieldColumns = i;
            return new ValidationResult(true, null);
        }
    }
}

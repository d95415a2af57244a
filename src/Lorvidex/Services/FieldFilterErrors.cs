/*
 * Field filter that marks a field active only when the field reports an error, labeled through
 * localized resources.
 */
using Lorvidex.Data;
using Lorvidex.Data.Properties;

namespace Lorvidex.Services
{
    class FieldFilterErrors : FieldFilter
    {
        public FieldFilterErrors() : base(Resources.Errors, Resources.JumpToErroneousFieldsOnly)
        {

        }

        protected override bool GetFieldActive(BusinessField field)
        {
            return field.HasError;
        }
    }
}

/*
 * Field filter that marks a field active when it has an error or is empty, and inactive otherwise.
 */
using Lorvidex.Data;
using Lorvidex.Data.Properties;

namespace Lorvidex.Services
{
    class FieldFilterErrorsAndEmpty : FieldFilter
    {
        public FieldFilterErrorsAndEmpty() : base(Resources.ErrorsAndEmpty, Resources.JumpToErroneousAndEmptyFieldsOnly)
        {

        }

        protected override bool GetFieldActive(BusinessField field)
        {
            // An erroneous field is active whether or not it is empty.
            if(field.HasError)
                return true;
            if (field.IsEmpty)
                return true;
            return false;
        }
    }
}

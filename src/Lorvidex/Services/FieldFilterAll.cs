/*
 * Field filter that marks every field active, with a name and description taken from localized
 * resources.
 */
using Lorvidex.Data;
using Lorvidex.Data.Properties;

namespace Lorvidex.Services
{
    class FieldFilterAll : FieldFilter
    {
        public FieldFilterAll() : base(Resources.All, Resources.JumpToEveryField)
        {

        }

        protected override bool GetFieldActive(BusinessField field)
        {
            return true;
        }
    }
}

/*
 * Adds FormattedValue, kept in the formattedvalue subnode next to the field's Value and RawValue.
 */
namespace DrabeTix.Extraction.Result
{
    public class DFieldRegExp : DField
    {
        public string FormattedValue
        {
            get
            {
                return GetSubnode("formattedvalue");
            }

            set
            {
                SetSubnode("formattedvalue", value);
            }
        }
    }
}

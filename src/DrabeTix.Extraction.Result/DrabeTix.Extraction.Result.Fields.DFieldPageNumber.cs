/*
 * Exposes the number and count subnodes of a page number field as unparsed strings, so comparing
 * or adding them needs a conversion by the caller.
 */
namespace DrabeTix.Extraction.Result
{
    public class DFieldPageNumber : DField
    {
        public string Number
        {
            get
            {
                return GetSubnode("number");
            }

            set
            {
                SetSubnode("number", value);
            }
        }

        public string Count
        {
            get
            {
                return GetSubnode("count");
            }

            set
            {
                SetSubnode("count", value);
            }
        }
    }
}

/*
 * Adds only a DBIndex read from the dbindex subnode, with no setter.
 */
namespace DrabeTix.Extraction.Result
{
    public class DFieldDBLine : DField
    {
        public string DBIndex
        {
            get
            {
                return GetSubnode("dbindex");
            }
        }
    }
}

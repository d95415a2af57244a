/*
 * Pairs display text with any tag object; ToString returns only the text, while Tag carries the
 * data.
 */
namespace DalmeVia.Common.Analysis_OCC
{
    public class TaggedString
    {
        private string value;

        public TaggedString(string value, object tag)
        {
            this.value = value;
            Tag = tag;
        }

        public override string ToString()
        {
            return value;
        }

        public object Tag { get; }
    }
}

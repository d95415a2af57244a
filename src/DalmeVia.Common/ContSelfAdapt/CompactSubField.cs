/*
 * Adds a ParentName to CompactField and otherwise copies the field through the base IField
 * constructor.
 */
using DrabeTix.Data.Xml;

namespace ContSelfAdapt
{
    public class CompactSubField : CompactField

    {
        public CompactSubField() : base()
        { }

        public CompactSubField(Field field, string parentname) : base(field)
        {
            ParentName = parentname;
        }

        public string ParentName { get; set; }
    }
}

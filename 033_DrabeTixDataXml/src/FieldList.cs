using System.Collections.Generic;

// Written from its callers (155's SampleOptimizer, 102's vendor preparer): a field together with its
// alternatives, the field itself first. Setting Current makes an alternative the field (Field.MakeCurrent).
namespace DrabeTix.Data.Xml
{
    public class FieldList : List<Field>
    {
        private Field current;

        public FieldList(Field field)
        {
            current = field;
            if (field == null)
                return;
            Add(field);
            foreach (Field alternative in field.Alternatives)
                Add(alternative);
        }

        public IField Current
        {
            get { return current; }
            set
            {
                if (value != current && current != null)
                    current = (Field)current.MakeCurrent(value);
            }
        }
    }
}

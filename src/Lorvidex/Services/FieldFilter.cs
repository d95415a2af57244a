/*
 * Base field filter that holds a name and a description and routes IsFieldActive through the
 * overridable GetFieldActive, which rejects every field unless a subclass overrides it.
 */
using Lorvidex.Data;

namespace Lorvidex.Services
{
    public class FieldFilter : IFieldFilter
    {
        /// <summary>
        /// The name.
        /// </summary>
        private readonly string description;

        public FieldFilter(string name, string description)
        {
            Name = name;
            this.description = description;
        }

        public string Name { get; }

        public string Description
        {
            get { return description; }
        }

        public bool IsFieldActive(BusinessField field)
        {
            return GetFieldActive(field);
        }

        protected virtual bool GetFieldActive(BusinessField field)
        {
            return false;
        }

        public override string ToString()
        {
            // Returning the name makes the filter appear as its name wherever it is turned into
            // text.
            return Name;
        }
    }
}

using DrabeTix.Data.Xml.Schema;

namespace DrabeTix.Data.Xml.Design
{
    /// <summary>
    /// This is a value-only proxy. It is used to fake a field that only holds a value without any attached meta informations.
    /// </summary>
    internal class FieldValueBindingProxy : FieldBindingProxy
    {
        #region Construction and Fields

        /// <summary>
        /// Holds the value only; there is no backing data node to attach to or detach from.
        /// </summary>
        private string value;

        /// <summary>
        /// Initializes a new instance of a <c>FieldValueBindingPrxoy</c>
        /// </summary>
        /// <param name="value">The default value of the field.</param>
        public FieldValueBindingProxy(string value)
        {
            // The value passed in is kept as given, including null.
            this.value = value;
        }

        /// <summary>
        /// Detaches this binding proxy from the </c>FieldValueBindingPrxoy</c>
        /// </summary>
        public override void Detach()
        {
            
        }

        /// <summary>
        /// Attaches this binding proxy to the </c>FieldValueBindingProxy</c>
        /// </summary>
        /// <param name="schema">The data schema.</param>
        /// <param name="dataObject">The DataObject.</param>
        /// <param name="data">Additional data.</param>
        public override void Attach(DataSchema schema, object dataObject, object data)
        {
            
        }

        /// <summary>
        /// Gets the value of this proxy
        /// </summary>
        public override string Value
        {
            get
            {
                return value;
            }
            set
            {
                this.value = value;
            }
        }

        /// <summary>
        /// Gets the name of the value for this proxy
        /// </summary>
        public override string Name
        {
            get
            {
                // The name is always empty, so name lookups on a FieldBindingSource with a
                // non-empty name never return this proxy.
                return string.Empty;
            }
        }
        #endregion
    }
}

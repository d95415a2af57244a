namespace DrabeTix.Modules.Art
{
    using DrabeTix.Data.Xml.Schema.Design;

    /// <summary>
    /// A field that the candidates collector checks (bound by its schema path, such as
    /// Invoice/InvoiceDate) and the source whose result of it counts.
    /// </summary>
    public class CollectFieldItem
    {
        private SchemaProxy bindedField = new SchemaProxy();
        private CollectSource source = CollectSource.Any;

        public CollectFieldItem()
        {
        }

        public CollectFieldItem(SchemaProxy bindedField, CollectSource source)
        {
            this.bindedField = bindedField;
            this.source = source;
        }

        public SchemaProxy BindedField
        {
            get { return bindedField; }
            set { bindedField = value; }
        }

        public CollectSource Source
        {
            get { return source; }
            set { source = value; }
        }
    }
}

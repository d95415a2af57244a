namespace AlraVia.Cafe.Model.Xml
{
    /// <summary>
    /// A dummpy class only to hold the documentation comments of the namespace AlraVia.Cafe.Model.Xml.
    /// </summary>
    class NamespaceDoc
    {
        /// <summary>
        /// Dummy c'tor
        /// </summary>
        public NamespaceDoc()
        {
        }
    }
}

namespace AlraVia.Cafe.Views
{
	/// <summary>
	/// Summary description for NamespaceDoc.
	/// </summary>
	class NamespaceDoc
	{
		/// <summary>
		/// Exists only as a place for namespace-level documentation.
		/// </summary>
		public NamespaceDoc()
		{
		}
	}
}

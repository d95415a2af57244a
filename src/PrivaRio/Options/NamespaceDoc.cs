namespace AlraVia.Cafe.Options
{
	/// <summary>
	/// Summary description for NamespaceDoc.
	/// </summary>
	internal class NamespaceDoc
	{
		/// <summary>
		/// Exists only to carry namespace documentation.
		/// </summary>
		public NamespaceDoc()
		{
        }
	}
}

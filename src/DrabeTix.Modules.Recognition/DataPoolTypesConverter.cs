using DrabeTix.Data.Xml;
using DrabeTix.Data.Xml.Schema;

namespace DrabeTix.Modules.Recognition
{
	/// <summary>
	/// Brings a recognized document to its type in the schema before it is normalized: the fields
	/// that its type declares and the recognition did not find are added empty.
	/// </summary>
	public static class DataPoolTypesConverter
	{
		public static void Convert(DataSchema schema, DataPool dataPool, Document document)
		{
			if (schema.TypeItems[document.Name] != null)
				schema.CompleteData(document, document.Name, DataState.Empty);
		}
	}
}

using System.Xml;
using DrabeTix.Data.Xml;
using DrabeTix.Runtime;
using DrabeTix.Runtime.Processor;
using DrabeTix.Runtime.Sitemap;

namespace DrabeTix.Modules.Transformers
{
	/// <summary>
	/// The last module of the separation pipeline: each document that holds page documents takes
	/// its fields from its pages, a field of the first page that has it where the document has none
	/// of that name. Written from its callers; no folder holds it.
	/// </summary>
	[ComponentDescription("Document", "Transformer", "Builds the fields of each document from its pages.", "Northwind Capture Systems")]
	public class DocumentTransformer : BaseTransformer
	{
		public override XmlDocument transform(XmlDocument data, IParameters parameters)
		{
			DataPool pool = new DataPool(data);
			foreach (object node in pool.SelectNodes("//*[@baseType='documentType']").ToArray())
			{
				Document document = node as Document;
				foreach (Document page in PageTransformer.Pages(document))
				{
					foreach (Field field in page.Fields)
					{
						if (document.Fields[field.Name] == null)
							document.Fields.Add((Field)field.Clone());
					}
				}
			}
			return pool.XmlDocument;
		}
	}
}

using System.Collections.Generic;
using System.Xml;
using DrabeTix.Data.Xml;
using DrabeTix.Runtime;
using DrabeTix.Runtime.Processor;
using DrabeTix.Runtime.Sitemap;

namespace DrabeTix.Modules.Transformers
{
	/// <summary>
	/// The page module of the separation pipeline: the page documents that the extraction module
	/// added to a document are cut into documents as PageTransformerSettings.CutMode says (a new
	/// document where the page type changes, at a page of a listed type, at a page holding a listed
	/// field, or every PagesPerDocument pages). Each new document takes its first page's name and its
	/// pages' sources, and stands where the document it was cut from stood. Written from its callers;
	/// no folder holds it.
	/// </summary>
	[ComponentDescription("Page", "Transformer", "Cuts the pages of a document into documents.", "Northwind Capture Systems")]
	[ComponentSettings(typeof(PageTransformerSettings))]
	public class PageTransformer : BaseTransformer, IConfigurable2<PageTransformerSettings>
	{
		private PageTransformerSettings settings = new PageTransformerSettings();

		public void Configure(PageTransformerSettings settings)
		{
			this.settings = settings;
		}

		public override XmlDocument transform(XmlDocument data, IParameters parameters)
		{
			DataPool pool = new DataPool(data);
			foreach (object node in pool.SelectNodes("//*[@baseType='documentType']").ToArray())
			{
				Document document = node as Document;
				List<Document> pages = Pages(document);
				if (pages.Count == 0)
					continue;

				List<List<Document>> groups = new List<List<Document>>();
				for (int i = 0; i < pages.Count; i++)
				{
					if (i == 0 || StartsDocument(pages[i], pages[i - 1], groups[groups.Count - 1].Count))
						groups.Add(new List<Document>());
					groups[groups.Count - 1].Add(pages[i]);
				}

				DocumentCollection siblings = ((Field)document.ParentNode).Documents;
				int index = siblings.IndexOf(document);
				foreach (List<Document> group in groups)
				{
					Document newDocument = new Document(pool, group[0].Name);
					foreach (Document page in group)
					{
						document.Documents.Remove(page);
						newDocument.Documents.Add(page);
						foreach (Source source in page.Sources)
							newDocument.Sources.Add((Source)source.Clone());
					}
					siblings.Insert(index++, newDocument);
				}
				siblings.Remove(document);
			}
			return pool.XmlDocument;
		}

		/// <summary>The page documents of a document (none for a page itself).</summary>
		internal static List<Document> Pages(Document document)
		{
			List<Document> pages = new List<Document>();
			if (document != null && document.GetAttribute("class") != "pageType")
			{
				foreach (Document child in document.Documents)
				{
					if (child.GetAttribute("class") == "pageType")
						pages.Add(child);
				}
			}
			return pages;
		}

		private bool StartsDocument(Document page, Document previous, int pagesInDocument)
		{
			switch (settings.CutMode)
			{
				case PageTransformerSettings.CutModes.ByNofPages:
					return pagesInDocument >= settings.PagesPerDocument;
				case PageTransformerSettings.CutModes.ByType:
					foreach (TypeItem type in settings.Types)
					{
						if (LastPart(type.BindedDocType.Path) == page.Name)
							return !(type.CombineSameType && previous.Name == page.Name);
					}
					return false;
				case PageTransformerSettings.CutModes.ByField:
					foreach (FieldItem field in settings.Fields)
					{
						string docType = LastPart(field.BindedDocType.Path);
						Field value = page.Fields[LastPart(field.BindedField.Path)];
						if ((docType.Length == 0 || docType == page.Name) && value != null && value.Value.Length > 0)
							return true;
					}
					return false;
				default:
					return page.Name != previous.Name;
			}
		}

		private static string LastPart(string path)
		{
			path = path ?? "";
			return path.Substring(path.LastIndexOf('/') + 1);
		}
	}
}

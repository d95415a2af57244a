using System;

namespace DrabeTix.Modules.Transformers
{
	/// <summary>
	/// Settings of the extraction module: the extraction project (a path relative to the sitemap's
	/// folder or rooted) and how each page's result becomes a page document (the values that
	/// OcrPageDocumentCreator takes). Written from its callers; no folder holds it.
	/// </summary>
	[Serializable]
	public class ExtractionTransformerSettings
	{
		/// <summary>The extraction project the server opens.</summary>
		public string Project { get; set; } = "";

		/// <summary>The image variant that is read; empty for the page's OCR image.</summary>
		public string InputImage { get; set; } = "";

		/// <summary>The name of the full-text variant the result is saved as.</summary>
		public string OutputText { get; set; } = "fulltext";

		/// <summary>Pages are named after the document type (else after the document class).</summary>
		public bool UseTypes { get; set; } = true;

		/// <summary>Embeds the raw result in the page's image source.</summary>
		public bool InsertFullPageData { get; set; }

		/// <summary>The fields that take the type and the class found; empty for none.</summary>
		public string FoundTypeField { get; set; } = "";
		public string FoundClassField { get; set; } = "";

		/// <summary>A field takes the confidence of its index node.</summary>
		public bool UseIndexFieldConfidence { get; set; }

		public bool SpecialLineItems { get; set; }
	}
}

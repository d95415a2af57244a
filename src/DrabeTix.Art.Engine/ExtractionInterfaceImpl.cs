/*
 * Adapts the public extraction interface onto one internal Extraction object. Every member
 * forwards to it, and the ExtractDocument overloads first pair each XML document with its compiled
 * bytes in a DocumentData. Property setters change state held by that shared Extraction, so they
 * affect all later extraction calls made on it.
 */
namespace DrabeTix.Art.Engine
{
	using XML = DrabeTix.Data.Xml;


	/// <summary>
	/// Implements the IExtraction interface.
	/// </summary>
	internal class ExtractionInterfaceImpl : Interface.IExtraction
	{
		/// <summary>
		/// Standard constructor.
		/// </summary>
		public ExtractionInterfaceImpl(Extraction _extraction)
		{
			myExtraction = _extraction;
		}

		#region IExtraction implementation
		public bool UsageCountersUpdateEnabled
		{
			get { return myExtraction.UsageCountersUpdateEnabled; }
			set { myExtraction.UsageCountersUpdateEnabled = value; }
		}

		public IEEProcessDegree IEEProcessDegree
		{
			get { return myExtraction.IEEProcessDegree; }
			set { myExtraction.IEEProcessDegree = value; }
		}

		/// <summary>
		/// Left empty: disposing this wrapper does not dispose the wrapped Extraction, whose own
		/// Dispose releases the kernel objects.
		/// </summary>
		public void Dispose()
		{
		}

		public double ComputeDocumentDistance(XML.Document doc1, byte[] compiledDocument1, XML.Document doc2, byte[] compiledDocument2)
		{
			return myExtraction.ComputeDocumentDistance(doc1, compiledDocument1, doc2, compiledDocument2);
		}

		public XML.DataPool ExtractDocument(XML.Document inDoc, byte[] compiledDocument, ref int outSampleId, ref int outSampleConfidence, ref int outExtractedFieldsCount)
		{
			DocumentData runtimeDocument = new DocumentData(inDoc, compiledDocument);
			// An empty type disables the document-type filter in Extraction.ExtractDocument, so
			// sample candidates of any type stay in play. If compiledDocument is null, the runtime
			// document is compiled there.
			return myExtraction.ExtractDocument(runtimeDocument, string.Empty, ref outSampleId, ref outSampleConfidence, ref outExtractedFieldsCount);
		}

		public XML.DataPool ExtractDocument(XML.Document inDoc, byte[] compiledDocument, string asDocumentType, ref int outSampleId, ref int outSampleConfidence, ref int outExtractedFieldsCount)
		{
			DocumentData runtimeDocument = new DocumentData(inDoc, compiledDocument);
			// A non-empty asDocumentType drops each candidate whose sample has a non-empty name
			// different from it.
			return myExtraction.ExtractDocument(runtimeDocument, asDocumentType, ref outSampleId, ref outSampleConfidence, ref outExtractedFieldsCount);
		}

		public XML.DataPool ExtractDocument(XML.Document inDoc, byte[] compiledDocument, XML.Document sampleDoc, byte[] compiledSample, double sampleConfidenceBeforeExtraction, ref int outSampleConfidence, ref int outExtractedFieldsCount)
		{
			DocumentData runtimeDocument = new DocumentData(inDoc, compiledDocument);
			DocumentData sampleDocument = new DocumentData(sampleDoc, compiledSample);
			// Extraction throws ArgumentOutOfRangeException unless
			// sampleConfidenceBeforeExtraction lies in [0, 1].
			return myExtraction.ExtractDocument(runtimeDocument, sampleDocument, sampleConfidenceBeforeExtraction, ref outSampleConfidence, ref outExtractedFieldsCount);
		}
		#endregion



		private Extraction myExtraction;
	}
}

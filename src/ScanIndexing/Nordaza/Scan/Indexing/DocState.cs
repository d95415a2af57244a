namespace Nordaza.Scan.Indexing
{
	/// <summary>
	/// The states IDocument.DocState gives that the indexing looks at. A deleted document is one
	/// the stock has removed (state 1, which the document selection treats as invalid). The
	/// document model keeps no rejected or locked state, so those values are never given.
	/// </summary>
	public static class DocState
	{
		public const int Deleted = 1;
		public const int Rejected = -1;
		public const int ClosedLocked = -2;
	}
}

namespace Nordaza.Scan.ScanAppUtils
{
	/// <summary>The processed document states the document list skips.</summary>
	public static class ProcessedDocState
	{
		public const int Rejected = Nordaza.Scan.Indexing.DocState.Rejected;
	}
}

namespace DrabeTix.Data.Xml {

	/// <summary>
	/// Content handler interface for data
	/// </summary>
	public interface IDataPoolParserContentHandler {
		/// <summary>
		/// Called in nesting order: a pool wraps its documents, and a document wraps its fields.
		/// </summary>
		void BeginPool(DataPool pool);
		void EndPool(DataPool pool);
		void BeginDocument(Document document);
		void EndDocument(Document document);
		void BeginField(IField field);
		void EndField(IField field);
	}//IDataPoolParserContentHandler

	/// <summary>
	/// Error handler for exceptions / errors
	/// on field loading and parsing
	/// </summary>
	public interface IDataPoolParserErrorHandler {
		/// <summary>
		/// Return value tells the parser how to proceed after a failed field.
		/// </summary>
		bool HandleError(IField field, System.Exception ex);
	}//IDataPoolParserErrorHandler
}///namespace DrabeTix.Data.Xml

/*
 * A base handler whose callbacks all do nothing, for both content and errors, so a subclass
 * overrides only the events it needs.
 */
using System;

namespace DrabeTix.Data.Xml
{
	/// <summary>
	/// Summary description for DataPoolParserDefaultHandler.
	/// </summary>
	public class DataPoolParserDefaultHandler : IDataPoolParserContentHandler, IDataPoolParserErrorHandler
	{
		public DataPoolParserDefaultHandler()
		{
		}

		public virtual void BeginPool(DataPool pool)
		{
		}

		public virtual void EndPool(DataPool pool)
		{
		}

		public virtual void BeginDocument(Document document)
		{
		}

		public virtual void EndDocument(Document document)
		{
		}

		public virtual void BeginField(IField field)
		{
		}

		public virtual void EndField(IField field)
		{
		}
		
		/// <summary>
		/// Returning false makes DataPoolParser rethrow every handler exception; override it and
		/// return true to let parsing go on.
		/// </summary>
		public virtual bool HandleError(IField field,Exception ex)
		{
			return false;
		}
	}
}

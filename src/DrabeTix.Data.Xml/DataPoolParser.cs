/*
 * Walks a DataPool depth-first and calls the content handler as it goes. It begins and ends the
 * pool, and around each document or field it makes a begin call before the node's children and an
 * end call after them. An exception from a handler call goes to the error handler, which swallows
 * it by returning true; otherwise it is rethrown. Stop sets a flag that is checked after each
 * begin callback and after each child, cutting the walk short.
 */
using System;

namespace DrabeTix.Data.Xml
{
	/// <summary>
	/// Summary description for DataPoolParser.
	/// </summary>
	public class DataPoolParser
	{
		private IDataPoolParserContentHandler contentHandler;
		private IDataPoolParserErrorHandler errorHandler;
		private bool stopped;

		public DataPoolParser(IDataPoolParserContentHandler contentHandler,IDataPoolParserErrorHandler errorHandler)
		{
			this.contentHandler=contentHandler;
			this.errorHandler=errorHandler;
		}

		public IDataPoolParserContentHandler ContentHandler
		{
			get { return this.contentHandler; }
			set { this.contentHandler = value; }
		}

		public IDataPoolParserErrorHandler ErrorHandler
		{
			get { return this.errorHandler; }
			set { this.errorHandler = value; }
		}

		public void Parse(DataPool pool)
		{
			// With no content handler, nothing is visited and no error is raised.
			if (contentHandler==null) return;
			// Cleared here so that a parser stopped during an earlier run can be used again.
			this.stopped=false;
			try
			{
				this.contentHandler.BeginPool(pool);
			}
			catch(Exception ex)
			{
				// The exception is rethrown with its stack trace when there is no error handler or
				// it returns false. Pool-level errors are reported with a null field.
				if (this.errorHandler == null) throw;
                if (!this.errorHandler.HandleError(null, ex)) throw;
			}
			// If Stop is called inside BeginPool, neither the documents nor EndPool are visited.
			if (this.stopped) return;

			Document rootDocument = pool.RootNode;
			Parse(rootDocument);
			if (this.stopped) return;

			try
			{
				this.contentHandler.EndPool(pool);
			}
			catch(Exception ex)
			{
				if (this.errorHandler == null) throw;
                if (!this.errorHandler.HandleError(null, ex)) throw;
			}
		}

		public void Stop()
		{
			this.stopped=true;
		}

		#region Hilfsmethoden
		/// <summary>
		/// Walks one field subtree. It needs a content handler to be set and does not clear the
		/// stopped flag.
		/// </summary>
		public void Parse(IField field)
		{
			try
			{
				if (field is Document) this.contentHandler.BeginDocument((Document) field);
				else this.contentHandler.BeginField(field);
			}
			catch(Exception ex)
			{
				if (this.errorHandler == null) throw;
				if (!this.errorHandler.HandleError(field,ex)) throw;
			}
			if (this.stopped) return;

			for (int i=0;i<field.FieldsAndDocuments.Count;i++)
			{
				// Each child is cast to Field before recursion; this step is outside the try
				// blocks, so its exceptions are not passed to the error handler.
				Parse((Field) field.FieldsAndDocuments[i]);
				if (this.stopped) return;
			}
			// If Stop is called in an end callback, the parent's loop sees it once this call
			// returns.
			try
			{
				if (field is Document) this.contentHandler.EndDocument((Document) field);
				else this.contentHandler.EndField(field);
			}
			catch(Exception ex)
			{
				if (this.errorHandler == null) throw;
                if (!this.errorHandler.HandleError(field, ex)) throw;
			}
		}
		#endregion
	}
}

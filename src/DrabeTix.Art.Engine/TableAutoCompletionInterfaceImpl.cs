namespace DrabeTix.Art.Engine
{
	using System;
	using DSArtKernel = DrabeTix.Art.Kernel;
	using XML = DrabeTix.Data.Xml;


	/// <summary>
	/// Implements the ITableAutoCompletion interface.
	/// </summary>
	internal class TableAutoCompletionInterfaceImpl : Interface.ITableAutoCompletion
	{
		/// <summary>
		/// Standard constructor.
		/// </summary>
		public TableAutoCompletionInterfaceImpl(DSArtKernel.ITableAutoCompletion kernelTAC)
		{
			// Each wrapper gets its own completer around the shared kernel object.
			tac = new TableAutoCompleter(kernelTAC);
		}

		#region ITableAutoCompletion implementation
		/// <summary>
		/// Releases the resources.
		/// </summary>
		public void Dispose()
		{
		}

		/// <summary>
		/// Automatically completes a table specified by name.
		/// Partial lines of the table will be completed using data from the document.
		/// </summary>
		public XML.DataPool CompleteTable(XML.Document inDoc, byte[] compiledDocument, string tableName)
		{
			// Postprocessing is on by default.
			return CompleteTable(inDoc, compiledDocument, tableName, true);
		}

		/// <summary>
		/// Automatically completes a table specified by name.
		/// Partial lines of the table will be completed using data from the document.
		/// </summary>
		public XML.DataPool CompleteTable(XML.Document inDoc, byte[] compiledDocument, string tableName, bool usePostprocess)
		{
			if (tableName == null)
			{
				// A null or empty name is rejected, because null passed to the processor has a
				// different meaning: it is the all-tables path used in extraction.
				throw new ArgumentNullException("CompleteTable: tableName is null.");
			}
			if (tableName.Length == 0)
			{
				throw new ArgumentOutOfRangeException("CompleteTable: tableName is empty.");
			}
			DocumentData runtimeDocument = new DocumentData(inDoc, compiledDocument);
			// With postprocessing off, None is passed instead of Table, so the table is completed
			// without postprocessing.
			IEEProcessDegree ieeProcessDegree = usePostprocess ? IEEProcessDegree.Table : IEEProcessDegree.None;
			return tac.Process(runtimeDocument, tableName, ieeProcessDegree);
		}

		/// <summary>
		/// Automatically completes all data tables of the document.
		/// Partial lines of the tables will be completed using data from the document.
		/// </summary>
		public XML.DataPool CompleteAllTables(XML.Document inDoc, byte[] compiledDocument)
		{
			DocumentData runtimeDocument = new DocumentData(inDoc, compiledDocument);
			return tac.Process(runtimeDocument);
		}
		#endregion



		private TableAutoCompleter tac;
	}
}

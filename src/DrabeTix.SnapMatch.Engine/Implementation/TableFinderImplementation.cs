/*
 * Adapts the SnapMatch document transformer for table extraction. The constructor wires a matcher
 * with its own index manager and copies the page, field-prefix and belravel settings into its
 * content provider. Init builds the index in memory from a data reader rather than loading a cache
 * file. FindTable hands a document to the inherited transform.
 */
using System;
using System.IO;

using System.Data;

using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Data.Xml;
using DrabeTix.SnapMatch.Core;

namespace DrabeTix.SnapMatch.Engine.Implementation
{
	/// <summary>
	/// Variant of SnapMatch module for use in Table Extraction.
	/// </summary>
	internal class TableFinderImplementation : DocumentTransformerImplementation, IDisposable, ITableFinder
	{
		private ITrace tr;

		#region construct

		internal TableFinderImplementation(Parameters parameters)
			: base(parameters)
		{
			matcherImplementation = new MatcherImplementation(parameters, new TranformerIndexManager());
			matcherImplementation.ContentProvider.UsedPages = this.RuntimeParameters.UsedPages;
			matcherImplementation.ContentProvider.DseFieldNameStart = this.RuntimeParameters.GetDseFieldNamePattern();
			matcherImplementation.ContentProvider.UseBelravelData = this.RuntimeParameters.UseBelravelData;

			tr = DrabeTix.Diagnostics.Tracing.TraceManager.GetTracer(GetType());
		}

		#endregion

		#region public operation

		public void Init(IDataReader reader)
		{
			// create cache file
			MemoryStream fileStream = new MemoryStream();
			long indexStart;
			long countRead = 0;
			// The index is built into a memory stream that the matcher keeps along with the core
			// factory; the run interface comes from that factory before the run parameters are
			// applied.
			ICoreFactory coreFactory = ImportDataImplementation.ComputeIndex(parameters.CoreParameters, reader, null,
				fileStream, ref countRead, out indexStart);

			matcherImplementation.coreFactory = coreFactory;
			matcherImplementation.fileStream = fileStream;

			// create run interface
			matcherImplementation.Run = coreFactory.GetRunInterface();
			matcherImplementation.SetRunParameters(parameters);
		}


		#endregion

		#region public implementation of useful interfaces

		public void FindTable(Document document)
		{
			TransformDocument(document);
		}

		#endregion

	}
}

using System;
using System.Collections.Generic;
using DrabeTix.Data.Xml.WorkflowExtensions;

namespace DrabeTix.Modules.FileWriter
{
	/// <summary>
	/// Which of the enabled writers have started and finished each document of one run, and the export
	/// state each document carries into the next run.
	/// </summary>
	public class FileWriterHistory
	{
		public enum ExportState { NotStarted, Started, Completed }

		readonly Type[] transformers;
		readonly List<Type>[] started;
		readonly List<Type>[] completed;
		ExportStateParams[] exportStateParams;

		public FileWriterHistory(int documentCount, Type[] enabledTransformers)
		{
			transformers = enabledTransformers;
			started = new List<Type>[documentCount];
			completed = new List<Type>[documentCount];
			for (int i = 0; i < documentCount; i++)
			{
				started[i] = new List<Type>();
				completed[i] = new List<Type>();
			}
		}

		public void SetExportStateParamsForDocuments(ExportStateParams[] stateParams)
		{
			exportStateParams = stateParams;
		}

		public ExportStateParams GetExportStateParams(int document)
		{
			return exportStateParams[document];
		}

		public void SetExportStateStarted(int document, Type transformer)
		{
			if (!started[document].Contains(transformer))
				started[document].Add(transformer);
		}

		public void SetExportStateCompleted(int document, Type transformer)
		{
			SetExportStateStarted(document, transformer);
			if (!completed[document].Contains(transformer))
				completed[document].Add(transformer);
		}

		public void SetExportStateStartedForBatch(Type transformer)
		{
			for (int i = 0; i < started.Length; i++)
				SetExportStateStarted(i, transformer);
		}

		public void SetExportStateCompletedForBatch(Type transformer)
		{
			for (int i = 0; i < completed.Length; i++)
				SetExportStateCompleted(i, transformer);
		}

		/// <summary>
		/// Completed once every enabled writer has finished the document, started once any has begun.
		/// </summary>
		public ExportState GetExportState(int document)
		{
			if (Array.TrueForAll(transformers, t => completed[document].Contains(t)))
				return ExportState.Completed;
			return started[document].Count > 0 ? ExportState.Started : ExportState.NotStarted;
		}
	}
}

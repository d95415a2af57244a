using System;
using Nordaza.Scan.DocumentModel;
using Nordaza.Scan.ScanCore;

namespace Nordaza.Scan.ScanCore.Operations
{
	/// <summary>
	/// Convert all pages to the maximal bit depth found in the selection.
	/// </summary>
	public class HomogenizeCommand : AbstractModifyCommand
	{
		/// <summary>
		/// Create a new command homogenizing the specified document
		/// selection.
		/// </summary>
		/// <param name="documentSelection">Selection to homogenize.</param>
		public HomogenizeCommand(IDocumentSelection documentSelection) :
			this(documentSelection, null, new NoProgress())
		{
		}

		/// <summary>
		/// Create a new command homogenizing the specified document
		/// selection.
		/// </summary>
		/// <param name="documentSelection">Selection to homogenize.</param>
		/// <param name="abortEventRaiser">To notify abort.</param>
		/// <param name="progress">To notify progress.</param>
		public HomogenizeCommand(IDocumentSelection documentSelection, IManualCommandAbortEventRaiser abortEventRaiser,
								 IManualCommandProgress progress) :
									 base(documentSelection, abortEventRaiser, progress)
		{
		}

		public HomogenizeCommand(IDocumentSelection documentSelection, IManualOperationCallback callback) : base(documentSelection, callback)
		{
		}

		/// <summary>
		/// Homogenizes all of the selected documents.
		/// </summary>
		/// <returns>The document selection.</returns>
		protected override IDocumentSelection ProcessSelection()
		{
			// Starts at 0 so any page's depth is larger. With no pages it stays 0, and the second
			// pass does nothing.
			int maxBitDepth = 0;

			int totalPages = 0;
			foreach (IDocument document in DocumentSelection)
			{
				totalPages += document.PageCount;
			}

			// two passes over all pages
			int progressCounter =  0;
			// Progress covers two passes. For example, 5 pages gives a total of 10 steps.
			Callback.Progress(progressCounter, 2 * totalPages);

			// Test loop. Determine maximal bit depth.
			foreach (IDocument document in DocumentSelection)
			{
				foreach (IPage p in document.Pages)
				{
					throwIfAborted();
					// This pass only reads depths, so an abort here leaves every image untouched.
					// For example, depths 1, 8 and 24 give 24.
					maxBitDepth = Math.Max(p.Image.BitsPerSample, maxBitDepth);
					Callback.Progress(++progressCounter, 2 * totalPages);
				}
			}

			// Process loop. Modify bit depth if necessary.
			XImaging.ColorDepthConvertor convertor = new XImaging.ColorDepthConvertor(maxBitDepth);
			foreach (IDocument document in DocumentSelection)
			{
				foreach (IPage p in document.Pages)
				{
					throwIfAborted();
					// Pages already at the maximum depth are not converted.
					if (p.Image.BitsPerSample != maxBitDepth)
					{
						p.Image.Data = convertor.Process(p.Image.Data);
					}
					Callback.Progress(++progressCounter, 2 * totalPages);
				}
			}
			return DocumentSelection;
		}
	}
}

using System;
using System.Collections.Generic;
using Nordaza.Scan.DocumentModel;

namespace Nordaza.Scan.ScanCore.Operations
{
	/// <summary>
	/// Sorts the selected documents by their document index (ordinal text order): the selected
	/// documents take the stock positions they held before, now in index order; documents without
	/// an index follow those with one, in their former order.
	/// </summary>
	public class SortGuiness : AbstractModifyCommand
	{
		public SortGuiness(IDocumentSelection documentSelection, IManualCommandAbortEventRaiser abortEventRaiser, IManualCommandProgress progress)
			: base(documentSelection, abortEventRaiser, progress)
		{
		}

		public SortGuiness(IDocumentSelection documentSelection, IManualOperationCallback callback)
			: base(documentSelection, callback)
		{
		}

		protected override IDocumentSelection ProcessSelection()
		{
			IStock stock = DocumentSelection.Stock;
			List<IDocument> documents = new List<IDocument>();
			List<int> positions = new List<int>();
			foreach (IDocument doc in DocumentSelection)
			{
				documents.Add(doc);
				positions.Add(stock.DocumentIndexOf(doc));
			}
			positions.Sort();
			List<KeyValuePair<int, IDocument>> ordered = new List<KeyValuePair<int, IDocument>>();
			for (int i = 0; i < documents.Count; i++)
				ordered.Add(new KeyValuePair<int, IDocument>(i, documents[i]));
			ordered.Sort(delegate(KeyValuePair<int, IDocument> a, KeyValuePair<int, IDocument> b)
			{
				string ka = IndexOf(a.Value), kb = IndexOf(b.Value);
				if ((ka == null) != (kb == null))
					return ka == null ? 1 : -1;
				int c = string.CompareOrdinal(ka, kb);
				return c != 0 ? c : a.Key.CompareTo(b.Key);
			});
			int total = ordered.Count;
			Callback.Progress(0, total);
			for (int i = 0; i < total; i++)
			{
				throwIfAborted();
				stock.DocumentMove(positions[i], stock.DocumentIndexOf(ordered[i].Value));
				Callback.Progress(i + 1, total);
			}
			return DocumentSelection;
		}

		private static string IndexOf(IDocument doc)
		{
			string text = doc.DocumentIndex == null ? null : doc.DocumentIndex.Index;
			return string.IsNullOrEmpty(text) ? null : text;
		}
	}
}

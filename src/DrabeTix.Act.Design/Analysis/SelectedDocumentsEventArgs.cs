using System;

namespace DrabeTix.Act.Design.Analysis
{
	/// <summary>
	/// The names of the documents selected on the classification map.
	/// </summary>
	public class SelectedDocumentsEventArgs : EventArgs
	{
		private readonly string[] selectedDocumentNames;

		public SelectedDocumentsEventArgs(string[] selectedDocumentNames)
		{
			this.selectedDocumentNames = selectedDocumentNames;
		}

		public string[] SelectedDocumentNames
		{
			get { return selectedDocumentNames; }
		}
	}
}

/*
 * SortCommandConfig stores a target index and a before/after flag, reads and writes them through
 * ConfigNodeOperations.Transform using the ConfigNodeValue names, and lets the user edit them in a
 * modal SortConfigForm. SortCommand moves the selected documents in the stock to that position one
 * after another, so they end up next to each other in selection order.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using Nordaza.Clients.ConfigManager;
using Nordaza.Scan.DocumentModel;

namespace Nordaza.Scan.ScanCore.Operations
{
	#region Configuration
	[ComVisible(true)]
	[Guid("3DBE313B-684C-42ba-B488-7B1809252327")]
	public class SortCommandConfig : ISortCommandConfig
	{
		[ConfigNodeValue("TargetIndex")]
		private int m_targetIndex = -1;
		[ConfigNodeValue("PositionBefore")]
		public bool m_positionBefore = true;

		public SortCommandConfig() {}
		internal SortCommandConfig(int targetIndex, bool positionBefore)
		{
			m_targetIndex = targetIndex;
			m_positionBefore = positionBefore;
		}

		#region ISortCommandConfig - Members

		public DialogResult ConfigureWithParent(IntPtr parent, int documentCount, int firstSelected)
		{
			SortConfigForm f = new SortConfigForm(this, documentCount, firstSelected);
			// WindowWrapper makes the native parent handle usable as the owner of the modal
			// dialog.
			return f.ShowDialog(new WindowWrapper(parent));
		}

		#endregion

		#region ICoreConfig - Members
		public int TargetIndex 
		{
			get { return m_targetIndex; } 
			set { m_targetIndex = value; }
		}

		public bool PositionBefore
		{
			get { return m_positionBefore; }
			set { m_positionBefore = value; }
		}

		public void DeserializeConfiguration(IConfigNode configNode)
		{
			ConfigNodeOperations.Transform(this, configNode, false);
		}

		public void SerializeConfiguration(IConfigNode configNode)
		{
			ConfigNodeOperations.Transform(configNode, this);
		}
		#endregion
	}
	#endregion

	/// <summary>
	/// Summary description for SortCommand.
	/// </summary>
	public class SortCommand : AbstractModifyCommand
	{
		private ISortCommandConfig m_config;

		public SortCommand(ISortCommandConfig config, IDocumentSelection documentSelection)
			: this(config, documentSelection, null, new NoProgress())
		{
		}

		public SortCommand(ISortCommandConfig config, IDocumentSelection documentSelection, IManualCommandAbortEventRaiser abortEventRaiser, IManualCommandProgress progress)
			: base(documentSelection, abortEventRaiser, progress)
		{
			m_config = config;
		}

		public SortCommand(ISortCommandConfig config, IDocumentSelection documentSelection, IManualOperationCallback callback)
			: base(documentSelection, callback)
		{
			m_config = config;
		}

		protected override IDocumentSelection ProcessSelection() 
		{
			int count = 0;
			int total = DocumentSelection.Count;
			
			Callback.Progress(count, total);

			// Cloned before any move, and the clone is what the command returns.
			IDocumentSelection clone = (IDocumentSelection) DocumentSelection.Clone();

			// With TargetIndex 5, before gives 4 and after gives 5.
			int insertPosition = m_config.PositionBefore ? m_config.TargetIndex - 1 : m_config.TargetIndex;
			foreach (IDocument doc in DocumentSelection)
			{
				throwIfAborted();
				// Probably a bug in XIMaging, it doesn't expect that you move the document after itselves
				DocumentSelection.Stock.DocumentMove(insertPosition, DocumentSelection.Stock.DocumentIndexOf(doc));
				// Each following document goes directly after the one just moved, so moving the
				// first to 4 sends the next to 5.
				insertPosition = DocumentSelection.Stock.DocumentIndexOf(doc) + 1;
				Callback.Progress(++count, total);
			}

			return clone;
		}
	}
}

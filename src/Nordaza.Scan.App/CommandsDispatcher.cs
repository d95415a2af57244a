extern alias ScanIndexing;
using System;
using Nordaza.Scan.DocumentModel;
using Nordaza.Scan.ScanCore.Operations;

namespace Nordaza.Scan.App
{
	/// <summary>
	/// The browse state's commands: each tool bar button (and the Edit menu item that offers it) runs
	/// its scan operation from ScanCore's command factory through the command processor, on the
	/// selection of the view the state shows. The application-wide events (Instance) stay with the
	/// shared dispatcher that this one extends.
	/// </summary>
	internal class CommandsDispatcher : ScanIndexing::Nordaza.Scan.App.CommandsDispatcher
	{
		private readonly ICommandFactory m_factory = new InteractiveCommandFactory();
		private readonly ICommnadProcessor m_processor = new CommandProcessor();
		private ThumbnailView m_view;
		private IDocumentSelection m_cutPages;

		public CommandsDispatcher(IStateManager stateManager, AppGlobals globals, StateBrowseDocuments state)
		{
			state.buttonSwitchView.Click += delegate { state.ChangeView(); };
			state.buttonRefresh.Click += delegate { m_view.UpdateStatusBar(); };
			state.buttonDel.Click += delegate { Run(m_factory.Delete(m_view.Selection)); };
			state.buttonCutPages.Click += delegate { m_cutPages = (IDocumentSelection)m_view.Selection.Clone(); };
			state.buttonPastePages.Click += delegate { Paste(); };
		}

		/// <summary>The view whose selection the commands work on.</summary>
		public void SetCurrentView(ThumbnailView view)
		{
			m_view = view;
		}

		/// <summary>The pages cut before go behind the focused page.</summary>
		private void Paste()
		{
			IDocumentSelection selection = m_view.Selection;
			if (m_cutPages == null || selection.FocusedDocument == null)
				return;
			int index = 0;
			using (new StockReadLock(selection.PersistentStock))
				if (selection.FocusedPage != null)
					index = selection.FocusedDocument.PageIndexOf(selection.FocusedPage) + 1;
			Run(m_factory.MoveToPage(m_cutPages, selection.FocusedDocument, index));
			m_cutPages = null;
		}

		private void Run(IInteractiveCommand command)
		{
			IDocumentSelection result = m_processor.Do(command);
			if (result != null)
				m_view.Selection.CopyFrom(result);
			m_view.UpdateStatusBar();
		}
	}
}

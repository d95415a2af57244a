/*
 * Provides the document browsing view that the main window keeps as its top state. It hosts a
 * ThumbnailView with its context menu and a CommandsDispatcher, and it passes status changes on to
 * the IStateManager. Stock changes and thumbnail events refresh the status bar panels. Command
 * state and key handling ask the base state first and fall back to the thumbnail view. The view
 * never lets the application exit through CanExit, and it leaves saving and resource release to
 * the thumbnail view.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing.Printing;
using System.Windows.Forms;
using System.Runtime.InteropServices;

using Nordaza.Clients.ConfigManager;
using Nordaza.Clients.CommonLibrary;
using Nordaza.Scan.DocumentModel;
using Nordaza.Scan.Indexing;
using Nordaza.Scan.ScanCore;
using Nordaza.Scan.Export;
using Nordaza.Scan.ScanProcessing;
using Nordaza.Scan.Security;
using Nordaza.Scan.Extension;
using Nordaza.Scan.Sysinfo;

namespace Nordaza.Scan.App
{
	/// <summary>
	/// Zusammendfassende Beschreibung für StateBrowseDocuments.
	/// </summary>
	internal class StateBrowseDocuments : StateGUI
	{
		private AppGlobals m_globals;
		private ThumbnailView m_thumbView;
		private ThumbnailViewContextMenu m_ctxView;
		

		/// <summary>
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.Container components = null;
        private CommandsDispatcher m_commandDispatcher;
        private IStateManager m_stateManager;

		/// <summary>
		/// Event subscriptions are made before InitializeComponent. The thumbnail view is added to
		/// the base class Panel afterwards, and the dispatcher is created last, bound to this
		/// state.
		/// </summary>
		public StateBrowseDocuments( AppGlobals globals, IStateManager stateManager)
		{
            m_stateManager = stateManager;
			m_globals = globals;
			m_thumbView = new ThumbnailView( m_globals);
			m_ctxView = new ThumbnailViewContextMenu( m_globals, m_thumbView);
			m_globals.PersistentStock.StockChange += new StockChangeEventHandler(stock_ContentChanged);
			m_thumbView.ThumbSelectionChanged += new SelectionChangedEventHandler( thumbView_SelectionChanged);
			m_thumbView.StatusBarUpdated += new StatusBarUpdatedEventHandler( thumbView_StatusBarUpdated);

			//
			// Erforderlich für die Unterstützung des Windows Form-Designers
			//
			InitializeComponent();

            Panel.Controls.Add(m_thumbView);
            m_commandDispatcher = new CommandsDispatcher(stateManager, globals, this);
		}

		/// <summary>
		/// Die verwendeten Ressourcen bereinigen.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}


		#region Vom Komponenten-Designer generierter Code
		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung.
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
            this.SuspendLayout();
            this.Name = "StateBrowseDocuments";
            this.ResumeLayout(false);

		}
		#endregion




		/// <summary>
		/// Runs each time this state becomes the top state. It clears the active sibling command,
		/// focuses the thumbnails, refreshes the status bar and points the dispatcher at the
		/// thumbnail view.
		/// </summary>
		public override void Activated()
		{
			base.Activated ();

			m_globals.CommandAliasList.CommandActiveSibling = Guid.Empty;

			m_thumbView.Focus();
			m_thumbView.UpdateStatusBar();

            m_commandDispatcher.SetCurrentView(m_thumbView);
		}

        public override void addMenuStripItems(MenuStrip menuStrip)
        {
            base.addMenuStripItems(menuStrip);
            CustomMenuStripItem.addMenuItems(this.GUICommands, menuStrip);
        }

		/// <summary>
		/// Adds this view's buttons after the base buttons, separated by the shared separator item,
		/// then adds a status button from the thumbnail view that is reset to show no selection.
		/// </summary>
		public override void AddToolbarToApplication( ToolStrip strip)
		{
			base.AddToolbarToApplication( strip);
            buttonSeparator.ImageLarge = Icons.Separator;
			buttonSwitchView.ImageLarge = Icons.SwitchView;
			buttonRefresh.ImageLarge = Icons.Refresh;
			buttonDel.ImageLarge = Icons.Remove;
			buttonCutPages.ImageLarge = Icons.Cut;
			buttonCopyPages.ImageLarge = Icons.Copy;
			buttonPastePages.ImageLarge = Icons.Paste;
            buttonMove.ImageLarge = Icons.Move;
			buttonRotateLeft.ImageLarge = Icons.RotatePageLeft;
			buttonRotateRight.ImageLarge = Icons.RotatePageRight;
			
			buttonPreview.ImageLarge = Icons.Preview;
			buttonPrint.ImageLarge = Icons.Print;
			toolButtonPageColor.ImageLarge = Icons.BlackAndWhite;
			toolButtonWiden16.ImageLarge = Icons.ToBlack;
			toolButtonWiden24.ImageLarge = Icons.ToBlackMore;
			toolButtonBlack16.ImageLarge = Icons.ToWhite;
			toolButtonBlack24.ImageLarge = Icons.ToWhiteMore;

			strip.Items.AddRange( new ToolStripItem[] { buttonSeparator,
														buttonSwitchView,
														buttonRefresh,
														buttonDel,
														buttonSeparator,														
														buttonCutPages,
														buttonCopyPages,
														buttonPastePages,
                                                        buttonMove,
														buttonSeparator,
														buttonRotateLeft,
														buttonRotateRight,
														buttonSeparator,
														buttonPreview,
														buttonPrint,														
														buttonSeparator,
														toolButtonPageColor,
														toolButtonWiden16,
														toolButtonWiden24,
														toolButtonBlack16,
														toolButtonBlack24
													  });
			m_thumbView.StatusBarPagesSelected = 0;
			m_thumbView.ImageLarge = Icons.StatusbarInfo;
			m_thumbView.ToolTipText = StringTable.GetString("No pages selected");
			strip.Items.Add( m_thumbView.CreateStatusbarButton());
		}

		public override bool CloseChildren()
		{
			return false;
		}

        public override void OnNextControl()
        {
            m_thumbView.Focus();
        }

		/// <summary>
		/// Always false, so Form_FormClosing in the main window treats this state as not ready to
		/// exit.
		/// </summary>
		public override bool CanExit
		{
			get { return false; }
		}

		public override void Save()
		{
			m_thumbView.Save();			
		}

		public override void ExitResources()
		{
			m_thumbView.ExitResources();
		}

		public override void ZoomSize( ZoomSize s)
		{
			this.SuspendLayout();
			this.m_thumbView.ZoomSize( s);			
			this.ResumeLayout();
		}

        /// <summary>
        /// Switches between document and page view only when no sibling command is active, that is
        /// when CommandActiveSibling is Guid.Empty.
        /// </summary>
        public void ChangeView()
        {
            if (m_globals.CommandAliasList.CommandActiveSibling == Guid.Empty)
            {
                m_thumbView.Focus();
                m_thumbView.ChangeDocPageView();
            }
        }

        /// <summary>
        /// The thumbnail view sees the key only if the base state did not handle it.
        /// </summary>
        public override bool HandleKeyDown(KeyEventArgs e)
        {
            return base.HandleKeyDown(e) || m_thumbView.HandleKeyDown(e);
        }

		/// <summary>
		/// The tooltip follows the number of selected pages: 0 gives No pages selected, 1 gives 1
		/// page selected, and 5 gives 5 pages selected.
		/// </summary>
		private void thumbView_SelectionChanged( ThumbnailView source)
		{
			if( source != m_thumbView)
			{
				Trace.WriteLine( "ISYNCREFACTOR - StateBrowseDocuments.thumbView_SelectionChanged() - source != m_thumbView");
				return;
			}
			int total = source.StatusBarPages;
			if( total == 0) this.m_thumbView.ToolTipText = StringTable.GetString("No pages selected");
			if( total == 1) this.m_thumbView.ToolTipText = StringTable.GetString("1 page selected");
			if( total > 1 ) this.m_thumbView.ToolTipText = String.Format( StringTable.GetString("{0} pages selected"), total);
			SetStatusText();
		}

		/// <summary>
		/// Does nothing unless focus is inside this state. Shows the document or the page selection
		/// text, depending on which view last had focus.
		/// </summary>
		private void SetStatusText()
		{
			if (!this.ContainsFocus)
			{
				return;
			}

			if (m_stateManager != null)
			{
				if (m_thumbView.LastFocusedView is DocumentView)
				{
					m_stateManager.SetStatusText(m_thumbView.DocumentSelectionStatus);
				}
				else
				{
					m_stateManager.SetStatusText(m_thumbView.PageSelectionStatus);
				}
			}
		}

        private void stock_ContentChanged(object sender)
        {
            m_thumbView.UpdateStatusBar();
        }

        /// <summary>
        /// The scanned and archived counts come from ScanCount and ArchiveCount, not from the event
        /// arguments.
        /// </summary>
        private void thumbView_StatusBarUpdated(string documents, string pages)
        {
            m_stateManager.StatusBarDocs = documents;
            m_stateManager.StatusBarPages = pages;
            m_stateManager.StatusBarScanned = ScanCount.String;
            m_stateManager.StatusBarArchived = ArchiveCount.String;
        }

        internal IDocumentSelection Selection { get { return m_thumbView.Selection; } }

        internal AppGlobals AppGlobals { get { return m_globals; } }

        public object AliasCommandControl
        {
            get
            {
                return m_thumbView.AliasCommandControl;
            }
        }

        /// <summary>
        /// Commands the base state reports as unsupported are answered by the thumbnail view.
        /// </summary>
        public override int GetCommandState( int command)
        {
            int state = base.GetCommandState(command);
            if (state == (int)CommandStates.CommandStateUnsupported)
            {
                state = m_thumbView.GetCommandState( command);
            }
            return state;
        }

    }
}

using System;
using System.Drawing;
using System.Windows.Forms;
using Nordaza.Scan.DocumentModel;
using Nordaza.Scan.ScanCore.Operations;
using Nordaza.Scan.ScanProcessing;

namespace Nordaza.Scan.App
{
	/// <summary>
	/// The state shown while an operation runs on the documents: the picture of the screen it
	/// covers and a progress bar. When the operation reports that it finished, the frame returns to
	/// the document browser with menu, keyboard and cursor given back.
	/// </summary>
	public abstract class StateGUIOperationBase : StateGUI, IManualOperationCallback
	{
		private readonly AppGlobals m_globals;
		private readonly IStateManager m_stateManager;
		private readonly ProgressBar m_progress = new ProgressBar();
		private bool m_started;
		private bool m_finished;

		protected StateGUIOperationBase(AppGlobals globals, Image background, IStateManager stateManager)
		{
			m_globals = globals;
			m_stateManager = stateManager;
			PictureBox picture = new PictureBox();
			picture.Image = background;
			picture.Dock = DockStyle.Fill;
			picture.SizeMode = PictureBoxSizeMode.Normal;
			m_progress.Dock = DockStyle.Bottom;
			Panel.Controls.Add(picture);
			Panel.Controls.Add(m_progress);
		}

		protected AppGlobals Globals { get { return m_globals; } }

		/// <summary>Starts the operation; it reports back through this state.</summary>
		protected abstract void Run();

		public override void Activated()
		{
			if (m_started)
				return;
			m_started = true;
			BeginInvoke((MethodInvoker)delegate
			{
				try
				{
					Run();
				}
				catch (Exception e)
				{
					System.Diagnostics.Trace.WriteLine(e, "2.LOGSEV");
					Finished(null);
				}
			});
		}

		public override bool CanExit
		{
			get { return m_finished; }
		}

		public void Progress(int done, int total)
		{
			if (InvokeRequired)
			{
				BeginInvoke((MethodInvoker)delegate { Progress(done, total); });
				return;
			}
			m_progress.Maximum = Math.Max(1, total);
			m_progress.Value = Math.Max(0, Math.Min(m_progress.Maximum, done));
		}

		public bool Canceled
		{
			get { return false; }
		}

		public void Finished(IDocumentSelection selection)
		{
			if (IsDisposed)
				return;
			if (InvokeRequired)
			{
				BeginInvoke((MethodInvoker)delegate { Finished(selection); });
				return;
			}
			if (m_finished)
				return;
			m_finished = true;
			m_stateManager.SetWaitCursor(false);
			m_stateManager.EnableMenuAndKeyboard(true);
			m_stateManager.ReplaceTopState(typeof(StateBrowseDocuments), m_globals, m_stateManager);
		}

		public int SilentArchiveMode
		{
			get { return 0; }
		}

		public bool SilentScanOfFax
		{
			get { return false; }
		}
	}

	/// <summary>Runs one manual operation (a command on the pages) on the selected documents.</summary>
	public class StateGUIManualOperation : StateGUIOperationBase
	{
		private readonly IDocumentSelection m_source;
		private readonly IDocumentSelection m_target;
		private readonly IManualOperation m_operation;

		public StateGUIManualOperation(Image background, AppGlobals globals, IStateManager stateManager,
			IDocumentSelection source, IDocumentSelection target, IManualOperation operation)
			: base(globals, background, stateManager)
		{
			m_source = source;
			m_target = target;
			m_operation = operation;
		}

		protected override void Run()
		{
			m_operation.Execute(Handle, m_source, this);
		}
	}

	/// <summary>Archives the selected documents with a release profile.</summary>
	public class StateGUIReleaseSimple : StateGUIOperationBase
	{
		private readonly IDocumentSelection m_selection;
		private readonly IProfileInfo m_profile;
		private readonly IIndexingValues m_indexingValues;

		public StateGUIReleaseSimple(AppGlobals globals, Image background, IStateManager stateManager,
			IDocumentSelection selection, IProfileInfo profile, IIndexingValues indexingValues)
			: base(globals, background, stateManager)
		{
			m_selection = selection;
			m_profile = profile;
			m_indexingValues = indexingValues;
		}

		protected override void Run()
		{
			m_profile.ExecuteRelease(m_selection, m_indexingValues, Handle, this);
		}
	}
}

/*
 * Implements a find dialog for a TraceListView. Its fields start from the list view's stored
 * FindFilter. Each Find Next or Find Previous click writes a new filter from the controls back to
 * the list view, then asks the list view to move. Closing writes the filter once more. While open,
 * it tracks the system icon-title font through SystemEvents and unsubscribes on close.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;

namespace DrabeTix.Diagnostics.Tracing.UI
{
	public class FindDialog : Form
	{
		private Label labelFindWhat;
		private TextBox textBoxFindWhat;
		private CheckBox checkBoxMatchCase;
		private CheckBox checkBoxMatchWholeWord;
		private CheckBox checkBoxRegEx;
		private Button buttonClose;
		private Button buttonFindNext;
		private System.ComponentModel.Container components;
		private Button buttonFindPrevious;
		/// <summary>
		/// Owned by the caller: the dialog reads and replaces its find field but never disposes it.
		/// </summary>
		private TraceListView traceListView;

		public FindDialog(TraceListView traceListView)
		{
			// The font is applied before InitializeComponent here, and the form scales by DPI.
			this.Font = SystemFonts.IconTitleFont;
			InitializeComponent();
			// Set after InitializeComponent because Text is only filled when resources are applied
			// there.
			AccessibleDescription = this.Text;
			SystemEvents.UserPreferenceChanged += new UserPreferenceChangedEventHandler(SystemEvents_UserPreferenceChanged);

			this.traceListView = traceListView;

			// The fields start from the list view's last search, so reopening the dialog keeps it.
			textBoxFindWhat.Text = this.traceListView.find.Expression;
			checkBoxMatchCase.Checked = this.traceListView.find.MatchCase;
			checkBoxMatchWholeWord.Checked = this.traceListView.find.MatchWholeWord;
			// Overrides the designer default of RegEx checked, so a stored search with regular
			// expressions off shows unchecked.
			checkBoxRegEx.Checked = this.traceListView.find.RegularExpression;
		}

		private void SystemEvents_UserPreferenceChanged(object sender, UserPreferenceChangedEventArgs e)
		{
			// Only Window-category changes reread the font; other preference changes leave it as
			// is.
			if (e.Category == UserPreferenceCategory.Window)
				this.Font = SystemFonts.IconTitleFont;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				if (components != null) components.Dispose();

			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FindDialog));
			labelFindWhat = new System.Windows.Forms.Label();
			textBoxFindWhat = new System.Windows.Forms.TextBox();
			checkBoxMatchCase = new System.Windows.Forms.CheckBox();
			checkBoxMatchWholeWord = new System.Windows.Forms.CheckBox();
			checkBoxRegEx = new System.Windows.Forms.CheckBox();
			buttonClose = new System.Windows.Forms.Button();
			buttonFindNext = new System.Windows.Forms.Button();
			buttonFindPrevious = new System.Windows.Forms.Button();
			SuspendLayout();
			// 
			// labelFindWhat
			// 
			resources.ApplyResources(labelFindWhat, "labelFindWhat");
			labelFindWhat.Name = "labelFindWhat";
			// 
			// textBoxFindWhat
			// 
			resources.ApplyResources(textBoxFindWhat, "textBoxFindWhat");
			textBoxFindWhat.Name = "textBoxFindWhat";
			// 
			// checkBoxMatchCase
			// 
			resources.ApplyResources(checkBoxMatchCase, "checkBoxMatchCase");
			checkBoxMatchCase.Name = "checkBoxMatchCase";
			// 
			// checkBoxMatchWholeWord
			// 
			resources.ApplyResources(checkBoxMatchWholeWord, "checkBoxMatchWholeWord");
			checkBoxMatchWholeWord.Name = "checkBoxMatchWholeWord";
			// 
			// checkBoxRegEx
			// 
			checkBoxRegEx.Checked = true;
			checkBoxRegEx.CheckState = System.Windows.Forms.CheckState.Checked;
			resources.ApplyResources(checkBoxRegEx, "checkBoxRegEx");
			checkBoxRegEx.Name = "checkBoxRegEx";
			// 
			// buttonClose
			// 
			resources.ApplyResources(buttonClose, "buttonClose");
			buttonClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			buttonClose.Name = "buttonClose";
			buttonClose.Click += new System.EventHandler(buttonClose_Click);
			// 
			// buttonFindNext
			// 
			resources.ApplyResources(buttonFindNext, "buttonFindNext");
			buttonFindNext.Name = "buttonFindNext";
			buttonFindNext.Click += new System.EventHandler(buttonFindNext_Click);
			// 
			// buttonFindPrevious
			// 
			resources.ApplyResources(buttonFindPrevious, "buttonFindPrevious");
			buttonFindPrevious.Name = "buttonFindPrevious";
			buttonFindPrevious.Click += new System.EventHandler(buttonFindPrevious_Click);
			// 
			// FindDialog
			// 
			AcceptButton = buttonFindNext;
			resources.ApplyResources(this, "$this");
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			CancelButton = buttonClose;
			Controls.Add(buttonClose);
			Controls.Add(checkBoxMatchCase);
			Controls.Add(textBoxFindWhat);
			Controls.Add(labelFindWhat);
			Controls.Add(checkBoxMatchWholeWord);
			Controls.Add(checkBoxRegEx);
			Controls.Add(buttonFindNext);
			Controls.Add(buttonFindPrevious);
			FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "FindDialog";
			TopMost = true;
			FormClosing += new System.Windows.Forms.FormClosingEventHandler(FindDialog_FormClosing);
			ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

		private void buttonFindNext_Click(object sender, System.EventArgs e)
		{
			// The search is rebuilt on every click, so edits take effect without closing the
			// dialog.
			this.traceListView.find = new FindFilter(textBoxFindWhat.Text, checkBoxMatchCase.Checked, checkBoxMatchWholeWord.Checked, checkBoxRegEx.Checked);

			this.traceListView.FindNext();
		}

		private void buttonFindPrevious_Click(object sender, System.EventArgs e)
		{
			// Same rebuild as Find Next, so switching direction keeps the current text and
			// options.
			this.traceListView.find = new FindFilter(textBoxFindWhat.Text, checkBoxMatchCase.Checked, checkBoxMatchWholeWord.Checked, checkBoxRegEx.Checked);

			this.traceListView.FindPrevious();
		}

		private void buttonClose_Click(object sender, System.EventArgs e)
		{
			// Closing raises OnClosing and FormClosing, which store the search and unsubscribe.
			Close();
		}

		protected override void OnClosing(CancelEventArgs e)
		{
			// The search is stored on any close, including Close or Escape, so the next FindDialog
			// shows it.
			this.traceListView.find = new FindFilter(textBoxFindWhat.Text, checkBoxMatchCase.Checked, checkBoxMatchWholeWord.Checked, checkBoxRegEx.Checked);
			
			base.OnClosing(e);
		}

		private void FindDialog_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
		{
			// The static SystemEvents handler would otherwise keep this form alive.
			SystemEvents.UserPreferenceChanged -= new UserPreferenceChangedEventHandler(SystemEvents_UserPreferenceChanged);
		}
	}
}

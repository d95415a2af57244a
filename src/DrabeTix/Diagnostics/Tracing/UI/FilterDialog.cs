/*
 * Shows a FilterControl in a dialog with OK and Cancel buttons. Its Filter property passes
 * straight through to the control, so reading it returns the control's stored Filter after the
 * control's state has been written into it. The font follows SystemFonts.IconTitleFont and is
 * refreshed on window preference changes until the form starts closing.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;

namespace DrabeTix.Diagnostics.Tracing.UI
{
	public class FilterDialog : Form
	{
		private Button buttonOK;
		private Button buttonCancel;
		private FilterControl filterControl;
		private System.ComponentModel.IContainer components;

		public FilterDialog(Filter filter)
		{
			InitializeComponent();

			AccessibleDescription = Text;

			this.Font = SystemFonts.IconTitleFont;
			SystemEvents.UserPreferenceChanged += new UserPreferenceChangedEventHandler(SystemEvents_UserPreferenceChanged);

			// This runs after InitializeComponent because the setter needs filterControl to exist.
			this.Filter = filter;
		}

		private void SystemEvents_UserPreferenceChanged(object sender, UserPreferenceChangedEventArgs e)
		{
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
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FilterDialog));
			buttonCancel = new System.Windows.Forms.Button();
			buttonOK = new System.Windows.Forms.Button();
			filterControl = new FilterControl();
			SuspendLayout();
			// 
			// buttonCancel
			// 
			resources.ApplyResources(buttonCancel, "buttonCancel");
			buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			buttonCancel.Name = "buttonCancel";
			// 
			// buttonOK
			// 
			resources.ApplyResources(buttonOK, "buttonOK");
			buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			buttonOK.Name = "buttonOK";
			// 
			// filterControl
			// 
			resources.ApplyResources(filterControl, "filterControl");
			filterControl.Name = "filterControl";
			// 
			// FilterDialog
			// 
			AcceptButton = buttonOK;
			resources.ApplyResources(this, "$this");
			CancelButton = buttonCancel;
			Controls.Add(filterControl);
			Controls.Add(buttonCancel);
			Controls.Add(buttonOK);
			Name = "FilterDialog";
			FormClosing += new System.Windows.Forms.FormClosingEventHandler(FilterDialog_FormClosing);
			ResumeLayout(false);
		}
		#endregion

		public Filter Filter
		{
			get { return filterControl.Filter; }
			set { filterControl.Filter = value; }
		}

		private void FilterDialog_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
		{
			// A new delegate for the same instance method removes the subscription added in the
			// constructor.
			SystemEvents.UserPreferenceChanged -= new UserPreferenceChangedEventHandler(SystemEvents_UserPreferenceChanged);
		}
	}
}

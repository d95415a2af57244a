using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Infragistics.Win.UltraWinToolbars;

namespace DrabeTix.Ide.Plugins.workbench
{
	/// <summary>
	/// Summary description for HiddenForm.
	/// </summary>
	public class hiddenForm : Form
	{
		private System.ComponentModel.Container components = null;

		public hiddenForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Release components only on an explicit Dispose; when called from a finalizer,
			// managed objects may already be gone.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.Size = new System.Drawing.Size(300,300);
			this.Text = "hiddenForm";
		}
		#endregion
	}
}

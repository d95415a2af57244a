using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DrabeTix.Data.Xml.Norm.Design {
	/// <summary>
	/// Small dialog that hosts one sequence editor. The OK button closes it with DialogResult.OK,
	/// and no other result is set here.
	/// </summary>
	public class NormSequenceDialog : System.Windows.Forms.Form {
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private Button buttonOK;
		private NormSequenceControl normSequenceControl2;

		public NormSequenceDialog() {
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Workaround for an accessibility problem.
			this.AccessibleDescription = this.Text;
		}

		public void Init(NormalizationBase norm, NormSequence sequence) {
			// The normalization and sequence are only passed on; this dialog keeps no state of its
			// own.
			this.normSequenceControl2.Init(norm, sequence);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			if( disposing ) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NormSequenceDialog));
			this.buttonOK = new System.Windows.Forms.Button();
			this.normSequenceControl2 = new NormSequenceControl();
			this.SuspendLayout();
			//
			// buttonOK
			//
			resources.ApplyResources(this.buttonOK, "buttonOK");
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.UseVisualStyleBackColor = true;
			//
			// normSequenceControl2
			//
			resources.ApplyResources(this.normSequenceControl2, "normSequenceControl2");
			this.normSequenceControl2.Name = "normSequenceControl2";
			//
			// NormSequenceDialog
			//
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.normSequenceControl2);
			this.Controls.Add(this.buttonOK);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "NormSequenceDialog";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.ResumeLayout(false);
		}
		#endregion
	}
}

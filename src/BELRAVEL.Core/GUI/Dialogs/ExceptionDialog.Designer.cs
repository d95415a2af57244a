#region Using directives

using System.Drawing;
using System.Windows.Forms;

#endregion

namespace BELRAVEL.GUI.Dialogs
{
	partial class ExceptionDialog
	{
		private PictureBox pictureBox1;
		private GroupBox groupBox1;
		private Button buttonDetail;
		private Button buttonOK;
		private Label labelMessage;

		private readonly System.ComponentModel.Container components = null;

		#region InitializeComponent

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			var resources = new System.ComponentModel.ComponentResourceManager(typeof(ExceptionDialog));
			pictureBox1 = new System.Windows.Forms.PictureBox();
			buttonOK = new System.Windows.Forms.Button();
			labelMessage = new System.Windows.Forms.Label();
			buttonDetail = new System.Windows.Forms.Button();
			groupBox1 = new System.Windows.Forms.GroupBox();
			((System.ComponentModel.ISupportInitialize)(pictureBox1)).BeginInit();
			groupBox1.SuspendLayout();
			SuspendLayout();
			// 
			// pictureBox1
			// 
			resources.ApplyResources(pictureBox1, "pictureBox1");
			pictureBox1.Name = "pictureBox1";
			pictureBox1.TabStop = false;
			// 
			// buttonOK
			// 
			buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			resources.ApplyResources(buttonOK, "buttonOK");
			buttonOK.Name = "buttonOK";
			// 
			// labelMessage
			// 
			resources.ApplyResources(labelMessage, "labelMessage");
			labelMessage.Name = "labelMessage";
			// 
			// buttonDetail
			// 
			resources.ApplyResources(buttonDetail, "buttonDetail");
			buttonDetail.Name = "buttonDetail";
			// 
			// groupBox1
			// 
			groupBox1.BackColor = System.Drawing.Color.White;
			groupBox1.Controls.Add(pictureBox1);
			resources.ApplyResources(groupBox1, "groupBox1");
			groupBox1.Name = "groupBox1";
			groupBox1.TabStop = false;
			// 
			// ExceptionDialog
			// 
			resources.ApplyResources(this, "$this");
			Controls.Add(buttonDetail);
			Controls.Add(labelMessage);
			Controls.Add(buttonOK);
			Controls.Add(groupBox1);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "ExceptionDialog";
			ShowInTaskbar = false;
			SizeGripStyle = SizeGripStyle.Hide;
			((System.ComponentModel.ISupportInitialize)(pictureBox1)).EndInit();
			groupBox1.ResumeLayout(false);
			ResumeLayout(false);
		}

		#endregion
	}
}

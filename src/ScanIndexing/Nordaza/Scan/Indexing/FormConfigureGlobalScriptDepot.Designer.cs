namespace Nordaza.Scan.Indexing
{
	partial class FormConfigureGlobalScriptDepot
	{
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// FormConfigureGlobalScriptDepot
			// 
			this.ClientSize = new System.Drawing.Size(632, 453);
			this.MaximizeBox = true;
			this.Name = "FormConfigureGlobalScriptDepot";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}

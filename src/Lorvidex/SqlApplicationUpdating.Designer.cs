#region Using directives

using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

#endregion


namespace Lorvidex
{
    #region Class SqlApplicationUpdating

    /// <summary>
    /// Definition of the SqlApplicationUpdating class.
    /// </summary>
    public partial class SqlApplicationUpdating
    {
        #region Private Fields (3)

        private Label label1;
        private Label label2;
        /// <summary>
        /// The IContainer object.
        /// </summary>
        private IContainer components = null;

        #endregion Private Fields

        #region Public Methods (1)

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing"><tt>true</tt> if managed resources should be disposed; otherwise, <tt>false</tt>.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion Public Methods

        #region Private Methods (1)

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.ProgressBar = new System.Windows.Forms.ProgressBar();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(12, 9);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(107, 13);
			this.label1.TabIndex = 0;
			this.label1.Text = "Updating application:";
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(12, 31);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(35, 13);
			this.label2.TabIndex = 1;
			this.label2.Text = "label2";
			// 
			// progressBar1
			// 
			this.ProgressBar.Location = new System.Drawing.Point(15, 57);
			this.ProgressBar.Name = "progressBar1";
			this.ProgressBar.Size = new System.Drawing.Size(452, 23);
			this.ProgressBar.TabIndex = 2;
			// 
			// SqlApplicationUpdating
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(479, 96);
			this.Controls.Add(this.ProgressBar);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label1);
			this.Name = "SqlApplicationUpdating";
			this.Text = "SqlApplicationUpdating";
			this.ResumeLayout(false);
			this.PerformLayout();

        }

        #endregion Private Methods
    }

    #endregion Class SqlApplicationUpdating
}

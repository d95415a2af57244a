namespace DrabeTix.Modules.SnapMatch.Design
{
    partial class Editor
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.parameterEdit1 = new DrabeTix.SnapMatch.Design.ParameterEdit();
            this.checkBoxRunAsAnyCPU = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // parameterEdit1
            // 
            this.parameterEdit1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.parameterEdit1.Location = new System.Drawing.Point(0, 0);
            this.parameterEdit1.Name = "parameterEdit1";
            this.parameterEdit1.Runtime = null;
            this.parameterEdit1.Size = new System.Drawing.Size(302, 492);
            this.parameterEdit1.TabIndex = 0;
            // 
            // checkBoxRunAsAnyCPU
            // 
            this.checkBoxRunAsAnyCPU.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.checkBoxRunAsAnyCPU.AutoSize = true;
            this.checkBoxRunAsAnyCPU.Location = new System.Drawing.Point(15, 498);
            this.checkBoxRunAsAnyCPU.Name = "checkBoxRunAsAnyCPU";
            this.checkBoxRunAsAnyCPU.Size = new System.Drawing.Size(196, 17);
            this.checkBoxRunAsAnyCPU.TabIndex = 1;
            this.checkBoxRunAsAnyCPU.Text = "Run SnapMatch as a 64-bit process";
            this.checkBoxRunAsAnyCPU.UseVisualStyleBackColor = true;
            // 
            // Editor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.checkBoxRunAsAnyCPU);
            this.Controls.Add(this.parameterEdit1);
            this.Name = "Editor";
            this.Size = new System.Drawing.Size(302, 528);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private DrabeTix.SnapMatch.Design.ParameterEdit parameterEdit1;
        private System.Windows.Forms.CheckBox checkBoxRunAsAnyCPU;
    }
}

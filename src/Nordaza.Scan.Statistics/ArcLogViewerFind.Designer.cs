namespace Nordaza.Scan.Statistics
{
    partial class ArcLogViewerFind
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ArcLogViewerFind));
            this.labelFind = new System.Windows.Forms.Label();
            this.textBoxFindWhat = new System.Windows.Forms.TextBox();
            this.buttonFindNext = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.groupBoxDirection = new System.Windows.Forms.GroupBox();
            this.radioUp = new System.Windows.Forms.RadioButton();
            this.radioDown = new System.Windows.Forms.RadioButton();
            this.groupBoxDirection.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelFind
            // 
            resources.ApplyResources(this.labelFind, "labelFind");
            this.labelFind.Name = "labelFind";
            // 
            // textBoxFindWhat
            // 
            resources.ApplyResources(this.textBoxFindWhat, "textBoxFindWhat");
            this.textBoxFindWhat.Name = "textBoxFindWhat";
            this.textBoxFindWhat.TextChanged += new System.EventHandler(this.textBoxFindWhat_TextChanged);
            // 
            // buttonFindNext
            // 
            resources.ApplyResources(this.buttonFindNext, "buttonFindNext");
            this.buttonFindNext.Name = "buttonFindNext";
            this.buttonFindNext.UseVisualStyleBackColor = true;
            this.buttonFindNext.Click += new System.EventHandler(this.buttonFindNext_Click);
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // groupBoxDirection
            // 
            this.groupBoxDirection.Controls.Add(this.radioDown);
            this.groupBoxDirection.Controls.Add(this.radioUp);
            resources.ApplyResources(this.groupBoxDirection, "groupBoxDirection");
            this.groupBoxDirection.Name = "groupBoxDirection";
            this.groupBoxDirection.TabStop = false;
            // 
            // radioUp
            // 
            resources.ApplyResources(this.radioUp, "radioUp");
            this.radioUp.Name = "radioUp";
            this.radioUp.UseVisualStyleBackColor = true;
            this.radioUp.CheckedChanged += new System.EventHandler(this.radioUp_CheckedChanged);
            // 
            // radioDown
            // 
            resources.ApplyResources(this.radioDown, "radioDown");
            this.radioDown.Checked = true;
            this.radioDown.Name = "radioDown";
            this.radioDown.TabStop = true;
            this.radioDown.UseVisualStyleBackColor = true;
            this.radioDown.CheckedChanged += new System.EventHandler(this.radioDown_CheckedChanged);
            // 
            // ArcLogViewerFind
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBoxDirection);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonFindNext);
            this.Controls.Add(this.textBoxFindWhat);
            this.Controls.Add(this.labelFind);
            this.Name = "ArcLogViewerFind";
            this.groupBoxDirection.ResumeLayout(false);
            this.groupBoxDirection.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label labelFind;
        private System.Windows.Forms.TextBox textBoxFindWhat;
        private System.Windows.Forms.Button buttonFindNext;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.GroupBox groupBoxDirection;
        private System.Windows.Forms.RadioButton radioDown;
        private System.Windows.Forms.RadioButton radioUp;
    }
}

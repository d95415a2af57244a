namespace DrabeTix.Act.Design.Parameters
{
    partial class ReduceRepository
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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ReduceRepository));
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.labelProgress = new System.Windows.Forms.Label();
            this.labelOriginalSampleCount = new System.Windows.Forms.Label();
            this.textBoxOriginalSampleCount = new System.Windows.Forms.TextBox();
            this.labelOriginalCosts = new System.Windows.Forms.Label();
            this.textBoxOriginalCosts = new System.Windows.Forms.TextBox();
            this.labelReducedSampleCount = new System.Windows.Forms.Label();
            this.textBoxReducedSampleCount = new System.Windows.Forms.TextBox();
            this.labelReducedCosts = new System.Windows.Forms.Label();
            this.textBoxReducedCosts = new System.Windows.Forms.TextBox();
            this.labelSampleCosts = new System.Windows.Forms.Label();
            this.textBoxSampleCosts = new System.Windows.Forms.TextBox();
            this.labelDeletedSampleCosts = new System.Windows.Forms.Label();
            this.textBoxDeletedSampleCosts = new System.Windows.Forms.TextBox();
            this.labelCostDifference = new System.Windows.Forms.Label();
            this.textBoxCostDifference = new System.Windows.Forms.TextBox();
            this.labelSamplesToDelete = new System.Windows.Forms.Label();
            this.textBoxSampleToDeleteCount = new System.Windows.Forms.TextBox();
            this.textBoxProtocoll = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // labelProgress
            // 
            resources.ApplyResources(this.labelProgress, "labelProgress");
            this.labelProgress.Name = "labelProgress";
            // 
            // labelOriginalSampleCount
            // 
            resources.ApplyResources(this.labelOriginalSampleCount, "labelOriginalSampleCount");
            this.labelOriginalSampleCount.Name = "labelOriginalSampleCount";
            // 
            // textBoxOriginalSampleCount
            // 
            resources.ApplyResources(this.textBoxOriginalSampleCount, "textBoxOriginalSampleCount");
            this.textBoxOriginalSampleCount.Name = "textBoxOriginalSampleCount";
            this.textBoxOriginalSampleCount.ReadOnly = true;
            // 
            // labelOriginalCosts
            // 
            resources.ApplyResources(this.labelOriginalCosts, "labelOriginalCosts");
            this.labelOriginalCosts.Name = "labelOriginalCosts";
            // 
            // textBoxOriginalCosts
            // 
            resources.ApplyResources(this.textBoxOriginalCosts, "textBoxOriginalCosts");
            this.textBoxOriginalCosts.Name = "textBoxOriginalCosts";
            this.textBoxOriginalCosts.ReadOnly = true;
            // 
            // labelReducedSampleCount
            // 
            resources.ApplyResources(this.labelReducedSampleCount, "labelReducedSampleCount");
            this.labelReducedSampleCount.Name = "labelReducedSampleCount";
            // 
            // textBoxReducedSampleCount
            // 
            resources.ApplyResources(this.textBoxReducedSampleCount, "textBoxReducedSampleCount");
            this.textBoxReducedSampleCount.Name = "textBoxReducedSampleCount";
            this.textBoxReducedSampleCount.ReadOnly = true;
            // 
            // labelReducedCosts
            // 
            resources.ApplyResources(this.labelReducedCosts, "labelReducedCosts");
            this.labelReducedCosts.Name = "labelReducedCosts";
            // 
            // textBoxReducedCosts
            // 
            resources.ApplyResources(this.textBoxReducedCosts, "textBoxReducedCosts");
            this.textBoxReducedCosts.Name = "textBoxReducedCosts";
            this.textBoxReducedCosts.ReadOnly = true;
            // 
            // labelSampleCosts
            // 
            resources.ApplyResources(this.labelSampleCosts, "labelSampleCosts");
            this.labelSampleCosts.Name = "labelSampleCosts";
            // 
            // textBoxSampleCosts
            // 
            resources.ApplyResources(this.textBoxSampleCosts, "textBoxSampleCosts");
            this.textBoxSampleCosts.Name = "textBoxSampleCosts";
            this.textBoxSampleCosts.ReadOnly = true;
            // 
            // labelDeletedSampleCosts
            // 
            resources.ApplyResources(this.labelDeletedSampleCosts, "labelDeletedSampleCosts");
            this.labelDeletedSampleCosts.Name = "labelDeletedSampleCosts";
            // 
            // textBoxDeletedSampleCosts
            // 
            resources.ApplyResources(this.textBoxDeletedSampleCosts, "textBoxDeletedSampleCosts");
            this.textBoxDeletedSampleCosts.Name = "textBoxDeletedSampleCosts";
            this.textBoxDeletedSampleCosts.ReadOnly = true;
            // 
            // labelCostDifference
            // 
            resources.ApplyResources(this.labelCostDifference, "labelCostDifference");
            this.labelCostDifference.Name = "labelCostDifference";
            // 
            // textBoxCostDifference
            // 
            resources.ApplyResources(this.textBoxCostDifference, "textBoxCostDifference");
            this.textBoxCostDifference.Name = "textBoxCostDifference";
            this.textBoxCostDifference.ReadOnly = true;
            // 
            // labelSamplesToDelete
            // 
            resources.ApplyResources(this.labelSamplesToDelete, "labelSamplesToDelete");
            this.labelSamplesToDelete.Name = "labelSamplesToDelete";
            // 
            // textBoxSampleToDeleteCount
            // 
            resources.ApplyResources(this.textBoxSampleToDeleteCount, "textBoxSampleToDeleteCount");
            this.textBoxSampleToDeleteCount.Name = "textBoxSampleToDeleteCount";
            this.textBoxSampleToDeleteCount.ReadOnly = true;
            // 
            // textBoxProtocoll
            // 
            resources.ApplyResources(this.textBoxProtocoll, "textBoxProtocoll");
            this.textBoxProtocoll.Name = "textBoxProtocoll";
            this.textBoxProtocoll.ReadOnly = true;
            // 
            // ReduceRepository
            // 
            this.AcceptButton = this.buttonOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.Controls.Add(this.textBoxCostDifference);
            this.Controls.Add(this.textBoxDeletedSampleCosts);
            this.Controls.Add(this.textBoxSampleCosts);
            this.Controls.Add(this.textBoxReducedCosts);
            this.Controls.Add(this.textBoxOriginalCosts);
            this.Controls.Add(this.labelCostDifference);
            this.Controls.Add(this.labelDeletedSampleCosts);
            this.Controls.Add(this.labelSampleCosts);
            this.Controls.Add(this.labelReducedCosts);
            this.Controls.Add(this.labelOriginalCosts);
            this.Controls.Add(this.textBoxProtocoll);
            this.Controls.Add(this.textBoxSampleToDeleteCount);
            this.Controls.Add(this.textBoxReducedSampleCount);
            this.Controls.Add(this.textBoxOriginalSampleCount);
            this.Controls.Add(this.labelSamplesToDelete);
            this.Controls.Add(this.labelReducedSampleCount);
            this.Controls.Add(this.labelOriginalSampleCount);
            this.Controls.Add(this.labelProgress);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.Name = "ReduceRepository";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Shown += new System.EventHandler(this.ReduceRepository_Shown);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Label labelProgress;
        private System.Windows.Forms.Label labelOriginalSampleCount;
        private System.Windows.Forms.TextBox textBoxOriginalSampleCount;
        private System.Windows.Forms.Label labelOriginalCosts;
        private System.Windows.Forms.TextBox textBoxOriginalCosts;
        private System.Windows.Forms.Label labelReducedSampleCount;
        private System.Windows.Forms.TextBox textBoxReducedSampleCount;
        private System.Windows.Forms.Label labelReducedCosts;
        private System.Windows.Forms.TextBox textBoxReducedCosts;
        private System.Windows.Forms.Label labelSampleCosts;
        private System.Windows.Forms.TextBox textBoxSampleCosts;
        private System.Windows.Forms.Label labelDeletedSampleCosts;
        private System.Windows.Forms.TextBox textBoxDeletedSampleCosts;
        private System.Windows.Forms.Label labelCostDifference;
        private System.Windows.Forms.TextBox textBoxCostDifference;
        private System.Windows.Forms.Label labelSamplesToDelete;
        private System.Windows.Forms.TextBox textBoxSampleToDeleteCount;
        private System.Windows.Forms.TextBox textBoxProtocoll;
    }
}

namespace DrabeTix.Rules.OcrNorm.Design
{
    partial class DateNormActionDesigner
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DateNormActionDesigner));
            this.groupBoxNormDate = new System.Windows.Forms.GroupBox();
            this.comboBoxDateType = new System.Windows.Forms.ComboBox();
            this.labelDateType = new System.Windows.Forms.Label();
            this.groupBoxNormDate.SuspendLayout();
            this.SuspendLayout();
            // groupBoxNormDate
            this.groupBoxNormDate.Controls.Add(this.comboBoxDateType);
            this.groupBoxNormDate.Controls.Add(this.labelDateType);
            resources.ApplyResources(this.groupBoxNormDate, "groupBoxNormDate");
            this.groupBoxNormDate.Name = "groupBoxNormDate";
            this.groupBoxNormDate.TabStop = false;
            // comboBoxDateType
            resources.ApplyResources(this.comboBoxDateType, "comboBoxDateType");
            this.comboBoxDateType.FormattingEnabled = true;
            this.comboBoxDateType.Name = "comboBoxDateType";
            this.comboBoxDateType.SelectedIndexChanged += new System.EventHandler(this.comboBoxDateType_SelectedIndexChanged);
            // labelDateType
            resources.ApplyResources(this.labelDateType, "labelDateType");
            this.labelDateType.Name = "labelDateType";
            // DateNormActionDesigner
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBoxNormDate);
            this.Name = "DateNormActionDesigner";
            this.groupBoxNormDate.ResumeLayout(false);
            this.groupBoxNormDate.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.GroupBox groupBoxNormDate;
        private System.Windows.Forms.ComboBox comboBoxDateType;
        private System.Windows.Forms.Label labelDateType;
    }
}

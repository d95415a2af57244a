namespace DrabeTix.Rules.OcrNorm.Design
{
    partial class AmountNormActionDesigner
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AmountNormActionDesigner));
            this.groupBoxNormAmount = new System.Windows.Forms.GroupBox();
            this.SuspendLayout();
            // groupBoxNormAmount
            resources.ApplyResources(this.groupBoxNormAmount, "groupBoxNormAmount");
            this.groupBoxNormAmount.Name = "groupBoxNormAmount";
            this.groupBoxNormAmount.TabStop = false;
            // AmountNormActionDesigner
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBoxNormAmount);
            this.Name = "AmountNormActionDesigner";
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.GroupBox groupBoxNormAmount;
    }
}

namespace DrabeTix.Rules.OcrNorm.Design
{
    partial class CurrencyNormActionDesigner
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CurrencyNormActionDesigner));
            this.groupBoxNormCurrency = new System.Windows.Forms.GroupBox();
            this.comboBoxCurrentCulture = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.groupBoxNormCurrency.SuspendLayout();
            this.SuspendLayout();
            // groupBoxNormCurrency
            this.groupBoxNormCurrency.Controls.Add(this.comboBoxCurrentCulture);
            this.groupBoxNormCurrency.Controls.Add(this.label1);
            resources.ApplyResources(this.groupBoxNormCurrency, "groupBoxNormCurrency");
            this.groupBoxNormCurrency.Name = "groupBoxNormCurrency";
            this.groupBoxNormCurrency.TabStop = false;
            // comboBoxCurrentCulture
            resources.ApplyResources(this.comboBoxCurrentCulture, "comboBoxCurrentCulture");
            this.comboBoxCurrentCulture.FormattingEnabled = true;
            this.comboBoxCurrentCulture.Name = "comboBoxCurrentCulture";
            this.comboBoxCurrentCulture.SelectedIndexChanged += new System.EventHandler(this.comboBoxCurrentCulture_SelectedIndexChanged);
            // label1
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // CurrencyNormActionDesigner
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBoxNormCurrency);
            this.Name = "CurrencyNormActionDesigner";
            this.groupBoxNormCurrency.ResumeLayout(false);
            this.groupBoxNormCurrency.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.GroupBox groupBoxNormCurrency;
        private System.Windows.Forms.ComboBox comboBoxCurrentCulture;
        private System.Windows.Forms.Label label1;
    }
}

namespace DrabeTix.Rules.DataTypeLocator.Design
{
    using System;

    public class StandardLocateNormSequenceDesigner
        : System.Windows.Forms.UserControl
    {
        private StandardLocateNormSequence settings;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label labelPattern;
        private System.Windows.Forms.TextBox textBoxPattern;
        private System.Windows.Forms.GroupBox groupBoxStandard;

        public StandardLocateNormSequenceDesigner()
        {
            this.InitializeComponent();
        }

        public StandardLocateNormSequenceDesigner(StandardLocateNormSequence action)
            : this()
        {
            this.Settings = action;
        }

        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.ReadOnly(true)]
        public StandardLocateNormSequence Settings
        {
            get
            {
                return this.settings;
            }

            set
            {
                this.settings = value;

                // Set up databindings
                if (value != null)
                {
                    this.textBoxPattern.Text = this.settings.Pattern;
                }
            }
        }

        private void textBoxPattern_TextChanged(object sender, EventArgs e)
        {
            this.settings.Pattern = this.textBoxPattern.Text;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StandardLocateNormSequenceDesigner));
            this.labelPattern = new System.Windows.Forms.Label();
            this.textBoxPattern = new System.Windows.Forms.TextBox();
            this.groupBoxStandard = new System.Windows.Forms.GroupBox();
            this.groupBoxStandard.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelPattern
            // 
            resources.ApplyResources(this.labelPattern, "labelPattern");
            this.labelPattern.Name = "labelPattern";
            // 
            // textBoxPattern
            // 
            resources.ApplyResources(this.textBoxPattern, "textBoxPattern");
            this.textBoxPattern.Name = "textBoxPattern";
            this.textBoxPattern.TextChanged += new System.EventHandler(this.textBoxPattern_TextChanged);
            // 
            // groupBoxStandard
            // 
            this.groupBoxStandard.Controls.Add(this.textBoxPattern);
            this.groupBoxStandard.Controls.Add(this.labelPattern);
            resources.ApplyResources(this.groupBoxStandard, "groupBoxStandard");
            this.groupBoxStandard.Name = "groupBoxStandard";
            this.groupBoxStandard.TabStop = false;
            // 
            // StandardLocateNormSequenceDesigner
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBoxStandard);
            this.Name = "StandardLocateNormSequenceDesigner";
            this.groupBoxStandard.ResumeLayout(false);
            this.groupBoxStandard.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}

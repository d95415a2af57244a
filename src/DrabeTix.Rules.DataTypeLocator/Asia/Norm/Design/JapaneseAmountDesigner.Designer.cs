namespace DrabeTix.Rules.DataTypeLocator.Asia.Norm.Design
{
    public class JapaneseAmountDesigner
        : System.Windows.Forms.UserControl
    {
        private DrabeTix.Rules.DataTypeLocator.Asia.Norm.Actions.JapaneseAmount settings;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.GroupBox groupBoxNormAmount;

        public JapaneseAmountDesigner()
        {
            this.InitializeComponent();
        }

        public JapaneseAmountDesigner(DrabeTix.Rules.DataTypeLocator.Asia.Norm.Actions.JapaneseAmount action)
            : this()
        {
            this.Settings = action;
        }

        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.ReadOnly(true)]
        public DrabeTix.Rules.DataTypeLocator.Asia.Norm.Actions.JapaneseAmount Settings
        {
            get
            {
                return this.settings;
            }

            set
            {
                this.settings = value;
            }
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(JapaneseAmountDesigner));
            this.groupBoxNormAmount = new System.Windows.Forms.GroupBox();
            this.SuspendLayout();
            // 
            // groupBoxNormAmount
            // 
            resources.ApplyResources(this.groupBoxNormAmount, "groupBoxNormAmount");
            this.groupBoxNormAmount.Name = "groupBoxNormAmount";
            this.groupBoxNormAmount.TabStop = false;
            // 
            // JapaneseAmountDesigner
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBoxNormAmount);
            this.Name = "JapaneseAmountDesigner";
            this.ResumeLayout(false);
        }
    }
}

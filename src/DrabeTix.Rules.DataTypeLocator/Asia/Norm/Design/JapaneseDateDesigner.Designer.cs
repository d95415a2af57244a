namespace DrabeTix.Rules.DataTypeLocator.Asia.Norm.Design
{
    public class JapaneseDateDesigner
        : System.Windows.Forms.UserControl
    {
        private DrabeTix.Rules.DataTypeLocator.Asia.Norm.Actions.JapaneseDate settings;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.GroupBox groupBoxNormAmount;

        public JapaneseDateDesigner()
        {
            this.InitializeComponent();
        }

        public JapaneseDateDesigner(DrabeTix.Rules.DataTypeLocator.Asia.Norm.Actions.JapaneseDate action)
            : this()
        {
            this.Settings = action;
        }

        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.ReadOnly(true)]
        public DrabeTix.Rules.DataTypeLocator.Asia.Norm.Actions.JapaneseDate Settings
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(JapaneseDateDesigner));
            this.groupBoxNormAmount = new System.Windows.Forms.GroupBox();
            this.SuspendLayout();
            // 
            // groupBoxNormAmount
            // 
            resources.ApplyResources(this.groupBoxNormAmount, "groupBoxNormAmount");
            this.groupBoxNormAmount.Name = "groupBoxNormAmount";
            this.groupBoxNormAmount.TabStop = false;
            // 
            // JapaneseDateDesigner
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBoxNormAmount);
            this.Name = "JapaneseDateDesigner";
            this.ResumeLayout(false);
        }
    }
}

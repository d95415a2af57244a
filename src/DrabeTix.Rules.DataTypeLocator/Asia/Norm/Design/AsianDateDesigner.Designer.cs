namespace DrabeTix.Rules.DataTypeLocator.Asia.Norm.Design
{
    public class AsianDateDesigner
        : System.Windows.Forms.UserControl
    {
        private DrabeTix.Rules.DataTypeLocator.Asia.Norm.Actions.AsianDate settings;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.GroupBox groupBoxNormAmount;

        public AsianDateDesigner()
        {
            this.InitializeComponent();
        }

        public AsianDateDesigner(DrabeTix.Rules.DataTypeLocator.Asia.Norm.Actions.AsianDate action)
            : this()
        {
            this.Settings = action;
        }

        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.ReadOnly(true)]
        public DrabeTix.Rules.DataTypeLocator.Asia.Norm.Actions.AsianDate Settings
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
            this.groupBoxNormAmount = new System.Windows.Forms.GroupBox();
            this.SuspendLayout();
            // 
            // groupBoxNormAmount
            // 
            this.groupBoxNormAmount.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBoxNormAmount.Location = new System.Drawing.Point(0, 0);
            this.groupBoxNormAmount.Name = "groupBoxNormAmount";
            this.groupBoxNormAmount.Size = new System.Drawing.Size(150, 150);
            this.groupBoxNormAmount.TabIndex = 3;
            this.groupBoxNormAmount.TabStop = false;
            this.groupBoxNormAmount.Text = "Norm Asian Date";
            // 
            // AsianDateDesigner
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBoxNormAmount);
            this.Name = "AsianDateDesigner";
            this.ResumeLayout(false);
        }
    }
}

namespace DrabeTix.Runtime.Link.Connectors.SAP
{
    partial class SAPLinkConfigurationControl
    {
        private SAPLoginControl sapLoginControl1;

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SAPLinkConfigurationControl));
            this.sapLoginControl1 = new SAPLoginControl();
            this.SuspendLayout();
            // 
            // sapLoginControl1
            // 
            this.sapLoginControl1.AdvancedEnabled = true;
            resources.ApplyResources(this.sapLoginControl1, "sapLoginControl1");
            this.sapLoginControl1.Name = "sapLoginControl1";
            this.sapLoginControl1.Load += new System.EventHandler(this.sapLoginControl1_Load);
            // 
            // SAPLinkConfigurationControl
            // 
            this.Controls.Add(this.sapLoginControl1);
            this.Name = "SAPLinkConfigurationControl";
            resources.ApplyResources(this, "$this");
            this.ResumeLayout(false);
        }
    }
}

namespace DrabeTix.Rules.OcrNorm.Design
{
    partial class PropertyGridDesign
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
            this.propertyGrid = new System.Windows.Forms.PropertyGrid();
            this.SuspendLayout();
            // propertyGrid
            this.propertyGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.propertyGrid.Location = new System.Drawing.Point(0, 0);
            this.propertyGrid.Name = "propertyGrid";
            this.propertyGrid.Size = new System.Drawing.Size(239, 311);
            this.propertyGrid.TabIndex = 0;
            // PropertyGridDesign
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.propertyGrid);
            this.Name = "PropertyGridDesign";
            this.Size = new System.Drawing.Size(239, 311);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.PropertyGrid propertyGrid;
    }
}

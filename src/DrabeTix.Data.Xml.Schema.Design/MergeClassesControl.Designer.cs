namespace DrabeTix.Data.Xml.Schema.Design
{
    partial class MergeClassesControl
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MergeClassesControl));
            Infragistics.Win.UltraWinTree.Override treeOverride = new Infragistics.Win.UltraWinTree.Override();
            this.ultraTree = new Infragistics.Win.UltraWinTree.UltraTree();
            ((System.ComponentModel.ISupportInitialize)(this.ultraTree)).BeginInit();
            this.SuspendLayout();
            // 
            // ultraTree
            // 
            resources.ApplyResources(this.ultraTree, "ultraTree");
            this.ultraTree.Name = "ultraTree";
            treeOverride.AllowCopy = Infragistics.Win.DefaultableBoolean.False;
            treeOverride.AllowCut = Infragistics.Win.DefaultableBoolean.False;
            treeOverride.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
            treeOverride.AllowPaste = Infragistics.Win.DefaultableBoolean.False;
            treeOverride.CellClickAction = Infragistics.Win.UltraWinTree.CellClickAction.SelectNodeOnly;
            treeOverride.SelectionType = Infragistics.Win.UltraWinTree.SelectType.ExtendedAutoDrag;
            this.ultraTree.Override = treeOverride;
            // 
            // MergeClassesControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.ultraTree);
            this.Name = "MergeClassesControl";
            ((System.ComponentModel.ISupportInitialize)(this.ultraTree)).EndInit();
            this.ResumeLayout(false);
        }

        private Infragistics.Win.UltraWinTree.UltraTree ultraTree;
    }
}

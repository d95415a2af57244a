/*
 * Modal dialog that lets the user pick one SapBoInfo entry. The constructor builds a three-level
 * tree: repository, then business object type, then document type description. OK is enabled only
 * while a third-level node is selected. Clicking OK splits that node's path and matches the three
 * parts back against the stored list to set Category. Category stays null when the dialog is
 * cancelled or nothing matches, and callers use that null to mean no selection.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Nordaza.Scan.App;


namespace Nordaza.Scan.Indexing.Import.SAP
{
    public class BOBrowser : System.Windows.Forms.Form
    {
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.TreeView treeViewAttributes;
        private System.Windows.Forms.GroupBox groupBox1;

        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Set only when the constructor receives a non-null list; buttonOK_Click searches it to
        /// turn the selected path back into an entry.
        /// </summary>
        private List<SapBoInfo> boList;

        public BOBrowser(List<SapBoInfo> boInfoList)
        {
            InitializeComponent();

            if (boInfoList != null)
            {
                boList = boInfoList;
                this.Icon = Nordaza.Scan.App.Icons.App;

                // For example, Repository "A1", type "BKPF" and description "Invoice" become nodes
                // A1 > BKPF > Invoice, with the path "A1\BKPF\Invoice". Entries that share all
                // three values give sibling nodes with the same text.
                var groupingListBO = boInfoList.GroupBy(a => a.Repository);
                foreach (var gList in groupingListBO)
                {
                    var nodeArKey = treeViewAttributes.Nodes.Add(gList.Key);
                    var result = gList.GroupBy(a => a.BusinessObjType);
                    foreach (var resElement in result)
                    {
                        var nodeBor = nodeArKey.Nodes.Add(resElement.Key);

                        foreach (var item in resElement)
                        {
                            var nodeDocType = nodeBor.Nodes.Add(item.ArchiveLinkDocTypeDesc);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // Only managed components are released on an explicit dispose; the base class then
            // frees the form itself.
            if( disposing )
            {
                if( components != null )
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// This method is required for Windows Forms designer support.
        /// Do not change the method contents inside the source code editor. The Forms designer might
        /// not be able to load this method if it was changed manually.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BOBrowser));
            this.treeViewAttributes = new System.Windows.Forms.TreeView();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.SuspendLayout();
            // 
            // treeViewAttributes
            // 
            resources.ApplyResources(this.treeViewAttributes, "treeViewAttributes");
            this.treeViewAttributes.ItemHeight = 16;
            this.treeViewAttributes.Name = "treeViewAttributes";
            this.treeViewAttributes.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(treeViewAttributes_AfterSelect);
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Name = "buttonCancel";
            // 
            // groupBox1
            // 
            this.groupBox1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // BOBrowser
            // 
            this.AcceptButton = this.buttonOK;
            resources.ApplyResources(this, "$this");
            this.CancelButton = this.buttonCancel;
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.treeViewAttributes);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "BOBrowser";
            this.VisibleChanged += new System.EventHandler(this.CategoryBrowser_VisibleChanged);
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Every level is expanded each time visibility changes, so leaf nodes are visible when the
        /// dialog opens.
        /// </summary>
        private void CategoryBrowser_VisibleChanged(object sender, EventArgs e)
        {
            treeViewAttributes.ExpandAll();
        }

        void treeViewAttributes_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // A path of exactly three parts means a document-type leaf; repository and object-type
            // nodes have one or two parts and keep OK disabled.
            this.buttonOK.Enabled = ( this.treeViewAttributes.SelectedNode != null && this.treeViewAttributes.SelectedNode.FullPath.Split(new char[] { '\\' }).Length == 3);
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            // Get Selected Node
            if (this.treeViewAttributes.SelectedNode != null)
            {

                // TreeView joins node texts with a backslash by default, so splitting recovers
                // repository, object type and description in that order.
                string[] nodeSelection = this.treeViewAttributes.SelectedNode.FullPath.Split(new char[] { '\\' });

                // make sure that this is a bo node,
                if (nodeSelection.Length == 3)
                {
                    // Find Selected Import Category Info
                    var query = boList.Where(BO => BO.Repository == nodeSelection[0] && BO.BusinessObjType == nodeSelection[1] && BO.ArchiveLinkDocTypeDesc == nodeSelection[2]);

                    // If several entries match, the first one in list order wins; if none matches,
                    // Category stays null. The button's DialogResult closes the dialog after this
                    // handler returns.
                    m_Category = query.FirstOrDefault();

                }
            }

        }

        /// <summary>
        /// Null until an OK click on a matching leaf node.
        /// </summary>
        SapBoInfo m_Category = null;
        /// <summary>
        /// Returns the selected business object document type.
        /// </summary>
        public SapBoInfo Category
        {
            get
            {
                return m_Category;
            }
        }
    }
}

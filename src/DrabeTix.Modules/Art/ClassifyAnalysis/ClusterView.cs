/*
 * Presents a finished clustering as a two-level tree, with one top node per center and its members
 * below it. The selected item's resource is shown in the embedded Source control and its
 * properties in the property grid. Member holds one clustered document: its names, the center it
 * was assigned to and the ART confidence, and it sorts by descending confidence.
 */
using System;
using System.Windows.Forms;

using DrabeTix.Act.Design.Training;

namespace DrabeTix.Modules.Art.ClassifyAnalysis
{
    public partial class ClusterView : UserControl
    {
        Source source;
        ClusteringAction clusterer;

        public ClusterView()
        {
            InitializeComponent();
            // The Source control is created here rather than in the designer, and it fills the
            // document panel below the property grid.
            this.source = new Source();
            this.panelDocument.Controls.Add(this.source);
            this.source.Dock = DockStyle.Fill;
        }

        internal void ShowClusterer(ClusteringAction clusterer)
        {
            this.clusterer = clusterer;
            // Each node keeps its Center or Member object in Tag; DisplayObject later reads the
            // selection back from there.
            foreach (var center in clusterer.Centers)
            {
                TreeNode clusterNode = new TreeNode();
                clusterNode.Tag = center;
                clusterNode.Text = center.ToString();
                this.treeViewClusters.Nodes.Add(clusterNode);

                foreach (var member in center.Members)
                {
                    TreeNode memberNode = new TreeNode();
                    memberNode.Tag = member;
                    memberNode.Text = member.ToString();
                    clusterNode.Nodes.Add(memberNode);
                }
            }

            if (this.treeViewClusters.Nodes.Count > 0)
                this.treeViewClusters.SelectedNode = this.treeViewClusters.Nodes[0];
        }


        private void treeViewClusters_AfterSelect(object sender, TreeViewEventArgs e)
        {
            if (this.treeViewClusters.SelectedNode.Tag is Member)
            {
                this.checkBoxShowCenter.Enabled = true;
            }
            else
            {
                this.checkBoxShowCenter.Enabled = false;
                // Unchecking raises CheckedChanged, which returns early because the selected node
                // is not a Member.
                this.checkBoxShowCenter.Checked = false;
            }

            this.DisplayObject();
        }

        private void checkBoxShowCenter_CheckedChanged(object sender, EventArgs e)
        {
            if (this.treeViewClusters.SelectedNode == null || !(this.treeViewClusters.SelectedNode.Tag is Member))
                return;

            this.DisplayObject();
        }

        private void DisplayObject()
        {
            object objectToDisplay = this.treeViewClusters.SelectedNode.Tag;

            // With Show Center checked, a member node displays its center instead of itself.
            if (this.treeViewClusters.SelectedNode.Tag is Member && this.checkBoxShowCenter.Checked)
                objectToDisplay = (this.treeViewClusters.SelectedNode.Tag as Member).Center;

            if (objectToDisplay is Member)
            {
                this.source.ActResource = (objectToDisplay as Member).ActResource;
            }
            else
            {
                // Any Tag that is not a Member is treated as a Center here.
                this.source.ActResource = (objectToDisplay as Center).ActResource;
            }

            this.propertyGridDocument.SelectedObject = objectToDisplay;
        }
    }

    public class Member : IComparable<Member>
    {
        public Member(string name, string className, Center center, int artConfidence, ActResource actResource)
        {
            this.Name = name;
            this.Class = className;
            this.Center = center;
            this.ArtConfidence = artConfidence;
            this.ActResource = actResource;
        }

        public string Name
        {
            get;
            private set;
        }

        public string Class
        {
            get;
            private set;
        }

        public Center Center
        {
            get;
            private set;
        }

        public int ArtConfidence
        {
            get;
            private set;
        }

        public bool SameClassAsCenter
        {
            // True when the document's own class equals the class recorded for the center it was
            // assigned to.
            get { return this.Class == this.Center.Class; }
        }

        public ActResource ActResource { get; private set; }

        public string FileName
        {
            get
            {
                // Empty when the resource is not an ActTrainDocumentResource.
                ActTrainDocumentResource actTrainDocumentResource = this.ActResource as ActTrainDocumentResource;
                if (actTrainDocumentResource == null)
                    return string.Empty;
                return actTrainDocumentResource.FileName;
            }
        }

        public int CompareTo(Member other)
        {
            // The operands are swapped so that sorting puts higher confidence first: a member with
            // 90 comes before one with 70.
            int comparison = other.ArtConfidence.CompareTo(this.ArtConfidence);
            return comparison;
        }

        public override string ToString()
        {
            return string.Format("{0} (class '{1}')", this.Name, this.Class);
        }
    }
}

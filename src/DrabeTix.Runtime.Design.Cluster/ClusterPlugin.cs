/*
 * Builds a cluster service node for a server explorer tree and fills it in on request.
 * CompleteServiceNode connects a Configuration to the cluster application on the given computer at
 * TCP port 23000, then lets an InfraTree populate the node from the configuration's tree
 * controller. It also subscribes to the tree's selection, so selecting a node whose Tag is an
 * ITreeNodeController pushes that controller's properties into the settings view plugin.
 */
using System;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Cluster.Gui;
using DrabeTix.Ide;
using Infragistics.Win.UltraWinTree;

namespace DrabeTix.Runtime.Design.Cluster
{
    public class ClusterPlugin : IServerExplorerExtension
    {
        private static readonly ITrace trace = TraceManager.GetTracer(typeof(ClusterPlugin));
        private Configuration configuration;
        private InfraTree infraTree;

        UltraTreeNode IServerExplorerExtension.GetServiceNode(string serviceName, string serviceLabel, string computer)
        {
            // A fresh GUID gives each returned node a distinct key; the service name and computer
            // are not used here.
            return new UltraTreeNode(Guid.NewGuid().ToString(), serviceLabel);
        }

        public void CompleteServiceNode(UltraTree treeControl, UltraTreeNode serviceNode,
            string serviceName, string computer)
        {
            try
            {
                // Existing children are cleared before InfraTree repopulates the node.
                serviceNode.Nodes.Clear();

                TrustedChannels.RegisterTcpChannel(0);

                string url = string.Format(
                    "tcp://{0}:{1}/DrabeTix.Cluster.Application",
                    computer, 23000.ToString());

                this.configuration = new Configuration();
                this.configuration.Configure(url);
                this.configuration.EffectImmediately = true;

                this.infraTree = new InfraTree(treeControl, serviceNode, configuration.TreeController);

                treeControl.AfterSelect += new AfterNodeSelectEventHandler(treeControl_AfterSelect);
            }
            catch (Exception ex)
            {
                // Setup failures show in the label, for example "Cluster (No connection could be
                // made)".
                serviceNode.Text = string.Format("Cluster ({0})", ex.Message);
            }
        }

        private void treeControl_AfterSelect(object sender, SelectEventArgs e)
        {
            try
            {
                // Checking the count before indexing and the Tag type before casting means
                // selections without a controller are ignored.
                if (e.NewSelections.Count > 0 &&
                    e.NewSelections[0].Tag is ITreeNodeController)
                {
                    ITreeNodeController controller = (ITreeNodeController)e.NewSelections[0].Tag;

                    object properties = controller.GetProperties();

                    SettingsViewPlugin settingsView = (SettingsViewPlugin)
                        Platform.Instance.GetPlugin("DrabeTix.Runtime.Design.SettingsViewPlugin");

                    settingsView.SelectedObject = properties;
                }
            }
            catch (Exception ex)
            {
                // Selection errors are only traced, so the tree stays usable.
                trace.WriteFine(ex.Message, ex);
            }
        }
    }
}

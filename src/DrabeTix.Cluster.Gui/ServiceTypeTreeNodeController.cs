/*
 * Tree node controller for one service type on one computer and port. Its children are
 * ClusterNodeTreeNodeControllers, one per matching cluster-node setting. Its context menu changes
 * how many child nodes exist, adding or disposing children, refreshing the node's name and saving
 * the configuration when changes take effect immediately.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DrabeTix.Cluster.Gui.Properties;

namespace DrabeTix.Cluster.Gui
{
    class ServiceTypeTreeNodeController : ClusterBaseTreeNodeController
    {
        string assemblyQualifiedTypeName;
        string computer;
        int port;
        string displayName;
        /// <summary>
        /// Largest count listed directly in the menu; larger counts go through the dialog, which
        /// starts from otherNumber + 1 = 5.
        /// </summary>
        int otherNumber = 4;
        public ServiceTypeTreeNodeController(ITreeController treeController, Configuration configuration, string computer, int port, string assemblyQualifiedTypeName, string displayName)
            : base(treeController, configuration)
        {
            // This type name is only used to match existing settings; the field keeps the name
            // exactly as passed in.
            string myAssemblyQulifiedTypeString = AssemblyQualifiedType.GetTypeName(assemblyQualifiedTypeName);
            this.assemblyQualifiedTypeName = @assemblyQualifiedTypeName;
            this.computer = @computer;
            this.port = port;
            this.displayName = @displayName;

            // Children come from settings matching this computer and type, ordered by
            // ClusterNodeSettingsComparer.
            List<ClusterNodeSettings> list = CollectClusterNodes(this.configuration.ClusterNodeSettingsList, computer, myAssemblyQulifiedTypeString);
            list.Sort(new ClusterNodeSettingsComparer());
            foreach (ClusterNodeSettings clusterNodeSettings in list)
            {
                Nodes.Add(new ClusterNodeTreeNodeController(this.treeController, configuration, clusterNodeSettings, displayName));
            }

            // Called after the children are added, so the count in the name is correct.
            UpdateName();
        }
        public void UpdateName()
        {
            // A display name X with three children gives "X Nodes (3)".
            Name = string.Format("{0} Nodes ({1})", displayName, Nodes.Count);
        }
        public ServiceTypeTreeNodeController(ITreeController treeController, Configuration configuration, ClusterNodeSettings settings, string displayName)
            : this(treeController, configuration, new Uri(settings.AgentUrl).Host, new Uri(settings.AgentUrl).Port, AssemblyQualifiedType.GetAssemblyQualifiedName(settings.ServiceType, settings.Assembly), displayName)
        {
        }
        public override Image Image
        {
            get
            {
                return Resources.ClusterServiceImage;
            }
        }
        public string AssemblyQualifiedTypeName
        {
            get
            {
                return assemblyQualifiedTypeName;
            }
            set
            {
                assemblyQualifiedTypeName = value;
            }
        }
        public override ContextMenu ContextMenu
        {
            get
            {
                // While the configuration is not connected, no menu is returned, so right-clicking
                // this node shows nothing.
                if (!configuration.connected)
                {
                    return null;
                }
                ContextMenu contextMenu = new ContextMenu();
                MenuItem menuItemSpecify = new MenuItem(Properties.Resources.Configuration_ServiceTypeTreeNode_MenuItemSpecifyNumberOfClusterNodes_Text);
                MenuItem menuItemRemoveAll = new MenuItem(Properties.Resources.Configuration_ServiceTypeTreeNode_MenuItemRemoveAllClusterNodes_Text, new EventHandler(menuItemRemoveAllClusterNodes_Click));
                contextMenu.MenuItems.Add(menuItemSpecify);
                if (Nodes.Count > 0)
                {
                    contextMenu.MenuItems.Add(menuItemRemoveAll);
                }
                // Adds submenu items "1" to "4", whose text the click handler parses back into the
                // count.
                for (int i = 1; i < otherNumber + 1; i++)
                {
                    menuItemSpecify.MenuItems.Add(new MenuItem(i.ToString(), new EventHandler(menuItemSpecifyNumberOfClusterNodes_Click)));
                }
                menuItemSpecify.MenuItems.Add(new MenuItem(Properties.Resources.Configuration_ServiceTypeTreeNode_MenuItemOtherNumberOfClusterNodes, new EventHandler(menuItemSpecifyNumberOfClusterNodesOther_Click)));
                return contextMenu;
            }
        }
        void menuItemSpecifyNumberOfClusterNodes_Click(object sender, EventArgs e)
        {
            MenuItem menuItem = (MenuItem)sender;
            int number = int.Parse(menuItem.Text);
            // Choosing the count already present does nothing, and nothing is saved.
            if (Nodes.Count == number)
            {
                return;
            }
            SpecifyNumberOfClusterNodes(number);
        }
        void SpecifyNumberOfClusterNodes(int number)
        {
            // Surplus children are removed from the end and disposed, so the earliest ones are
            // kept.
            while (Nodes.Count > number)
            {
                ClusterNodeTreeNodeController treeNodeController = (ClusterNodeTreeNodeController)Nodes[Nodes.Count - 1];
                Nodes.Remove(treeNodeController);
                treeNodeController.Dispose();
            }
            while (Nodes.Count < number)
            {
                // New children are built from this controller's computer, port and type rather
                // than from existing settings, and each new one is selected as it is added.
                ClusterNodeTreeNodeController treeNodeController = new ClusterNodeTreeNodeController(treeController, configuration, computer, port, assemblyQualifiedTypeName, displayName);
                Nodes.Add(treeNodeController);
                treeController.OnSelected(treeNodeController);
            }
            UpdateName();
            // Saving happens here only when changes take effect immediately.
            if (configuration.EffectImmediately)
            {
                configuration.Save();
            }
        }
        void menuItemSpecifyNumberOfClusterNodesOther_Click(object sender, EventArgs e)
        {
            SpecifyNumberOfClusterNodesDialog specifyNumberOfClusterNodesDialog = new SpecifyNumberOfClusterNodesDialog(otherNumber + 1);
            if (specifyNumberOfClusterNodesDialog.ShowDialog() == DialogResult.OK)
            {
                SpecifyNumberOfClusterNodes(specifyNumberOfClusterNodesDialog.Number);
            }
        }
        void menuItemRemoveAllClusterNodes_Click(object sender, EventArgs e)
        {
            if (Nodes.Count == 0)
            {
                return;
            }
            for (; Nodes.Count > 0;)
            {
                ClusterNodeTreeNodeController treeNodeController = (ClusterNodeTreeNodeController)Nodes[0];
                Nodes.Remove(treeNodeController);
                treeNodeController.Dispose();
            }
            // The parent must be a ComputerTreeNodeController; this node removes itself from it
            // once it is empty.
            ComputerTreeNodeController computerTreeNodeController = (ComputerTreeNodeController)Parent;
            computerTreeNodeController.Nodes.Remove(this);
            // Runs after the removal, so the name ends with "(0)".
            UpdateName();
            if (configuration.EffectImmediately)
            {
                configuration.Save();
            }
        }
    }
}

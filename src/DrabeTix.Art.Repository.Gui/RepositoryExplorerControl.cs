using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows.Forms;
using DrabeTix.Art.Repository.Gui.AdminImplementation;

namespace DrabeTix.Art.Repository.Gui
{
	/// <summary>
	/// The repository explorer: a tree of the registered repository servers and, below each, the
	/// repositories of the explorer's repository mode on it. The explorer's toolbar registers and
	/// unregisters servers and creates and deletes repositories through it.
	/// </summary>
	public class RepositoryExplorerControl : UserControl
	{
		private readonly TreeView tree = new TreeView();
		private readonly List<ServerConnection> serverConnections = new List<ServerConnection>();
		private RepositoryMode repositoryMode = RepositoryMode.ART;

		public RepositoryExplorerControl()
		{
			tree.Dock = DockStyle.Fill;
			tree.HideSelection = false;
			tree.BeforeExpand += delegate(object sender, TreeViewCancelEventArgs e) { FillRepositories(e.Node); };
			Controls.Add(tree);
		}

		public RepositoryMode RepositoryMode
		{
			get { return repositoryMode; }
			set { repositoryMode = value; }
		}

		/// <summary>When set, repositories are neither created nor deleted.</summary>
		public bool ReadOnly { get; set; }

		/// <summary>The explorer serves to pick a repository (the host reads the selection).</summary>
		public bool SelectMode { get; set; }

		/// <summary>Whether only repositories of the newest schema version may be picked.</summary>
		public bool AllowOnlySelectionOfLastSchemaVersion { get; set; }

		/// <summary>The folder that repository exports and imports start in.</summary>
		public string ExportAndImportDirectory { get; set; }

		public ReadOnlyCollection<ServerConnection> GetServerConnections()
		{
			return serverConnections.AsReadOnly();
		}

		/// <summary>
		/// The selected server (or the server of the selected repository), whether it is registered,
		/// and for a selected repository its name, schema version and read-only state; the
		/// repository values are null, null and false when a server or nothing is selected.
		/// </summary>
		public void GetSelection(out ServerConnection serverConnection, out bool serverIsRegistered, out string repositoryName, out Version schemaVersion, out bool readOnly)
		{
			TreeNode node = tree.SelectedNode;
			TreeNode serverNode = node != null && node.Parent != null ? node.Parent : node;
			serverConnection = serverNode != null ? (ServerConnection)serverNode.Tag : null;
			serverIsRegistered = serverConnection != null && serverConnections.Contains(serverConnection);
			repositoryName = null;
			schemaVersion = null;
			readOnly = false;
			if (serverConnection != null && node != serverNode)
			{
				repositoryName = (string)node.Tag;
				IEngineV3 engine = CreateEngine(serverConnection, repositoryName);
				schemaVersion = engine.GetRepositoryAdministration().GetSchemaVersion();
				readOnly = engine.GetDataAccess().GetReadOnly();
			}
		}

		/// <summary>Asks for a server and adds it to the tree, unless it is registered already.</summary>
		public void RegisterServer()
		{
			ServerConnection serverConnection = Tasks.RegisterServer(repositoryMode);
			if (serverConnection == null)
				return;
			foreach (ServerConnection registered in serverConnections)
			{
				if (registered.CompareTo(serverConnection) == 0)
					return;
			}
			serverConnections.Add(serverConnection);
			TreeNode node = tree.Nodes.Add(serverConnection.ToString());
			node.Tag = serverConnection;
			node.Nodes.Add(string.Empty);
			tree.SelectedNode = node;
		}

		public void UnregisterSelectedServer()
		{
			ServerConnection serverConnection;
			bool registered;
			TreeNode node = tree.SelectedNode;
			if (node == null)
				return;
			TreeNode serverNode = node.Parent ?? node;
			serverConnection = (ServerConnection)serverNode.Tag;
			registered = serverConnections.Remove(serverConnection);
			if (registered)
				tree.Nodes.Remove(serverNode);
		}

		/// <summary>Creates a repository on the selected server and shows it.</summary>
		public void CreateRepository()
		{
			TreeNode node = tree.SelectedNode;
			if (node == null || ReadOnly)
				return;
			TreeNode serverNode = node.Parent ?? node;
			if (Tasks.CreateRepository((ServerConnection)serverNode.Tag, null) != null)
			{
				FillRepositories(serverNode);
				serverNode.Expand();
			}
		}

		public void DeleteSelectedRepository()
		{
			TreeNode node = tree.SelectedNode;
			if (node == null || node.Parent == null || ReadOnly)
				return;
			if (Tasks.DeleteRepository((ServerConnection)node.Parent.Tag, (string)node.Tag, FindForm()))
				node.Remove();
		}

		/// <summary>The names of the repositories of a repository mode on a server.</summary>
		internal static StringCollection GetRepositories(ServerConnection serverConnection, RepositoryMode repositoryMode)
		{
			ServerConnection connection = new ServerConnection(serverConnection.ComputerName, serverConnection.InstanceName,
				serverConnection.LoginUser, serverConnection.LoginPassword, repositoryMode, serverConnection.DatabaseName);
			return Tasks.EnumerateRepositories(connection);
		}

		internal static IEngineV3 CreateEngine(ServerConnection serverConnection, string repositoryName)
		{
			IEngineV3 engine = new EngineV3();
			engine.Settings.ComputerName = serverConnection.ComputerName;
			engine.Settings.InstanceName = serverConnection.InstanceName;
			engine.Settings.LoginUser = serverConnection.LoginUser;
			engine.Settings.LoginPassword = serverConnection.LoginPassword;
			engine.Settings.RepositoryMode = serverConnection.RepositoryMode;
			engine.Settings.DatabaseName = serverConnection.DatabaseName;
			if (repositoryName != null)
				engine.Settings.RepositoryName = repositoryName;
			return engine;
		}

		private void FillRepositories(TreeNode serverNode)
		{
			if (serverNode.Parent != null)
				return;
			serverNode.Nodes.Clear();
			try
			{
				foreach (string name in GetRepositories((ServerConnection)serverNode.Tag, repositoryMode))
					serverNode.Nodes.Add(name).Tag = name;
			}
			catch (Exception ex)
			{
				new ShowExceptionForm("Repository explorer", "List repositories of " + serverNode.Text, ex).ShowDialog(this);
			}
		}
	}
}

using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Forms;
using DrabeTix.Art.Repository.Gui.Internal;

namespace DrabeTix.Art.Repository.Gui.AdminImplementation
{
	/// <summary>
	/// Lets the user pick a server among the registered ones and a repository of the form's
	/// repository mode on it (listed from the server, or typed).
	/// </summary>
	public class SelectRepositoryForm : Form
	{
		private readonly ComboBox servers = new ComboBox();
		private readonly ComboBox repositories = new ComboBox();
		private RepositoryMode repositoryMode = RepositoryMode.ART;

		public SelectRepositoryForm()
		{
			DialogBuilder builder = new DialogBuilder(this, "Select repository");
			servers.DropDownStyle = ComboBoxStyle.DropDownList;
			servers.SelectedIndexChanged += delegate { FillRepositories(); };
			builder.AddRow("Server:", servers);
			builder.AddRow("Repository:", repositories);
			builder.Finish("OK", "Cancel");
		}

		public RepositoryMode RepositoryMode
		{
			get { return repositoryMode; }
			set { repositoryMode = value; }
		}

		public void SetServerConnections(ReadOnlyCollection<ServerConnection> serverConnections)
		{
			servers.Items.Clear();
			foreach (ServerConnection serverConnection in serverConnections)
				servers.Items.Add(serverConnection);
		}

		/// <summary>The servers of the list, with any added by selection.</summary>
		public ReadOnlyCollection<ServerConnection> GetServerConnections()
		{
			List<ServerConnection> serverConnections = new List<ServerConnection>();
			foreach (ServerConnection serverConnection in servers.Items)
				serverConnections.Add(serverConnection);
			return new ReadOnlyCollection<ServerConnection>(serverConnections);
		}

		public ServerConnection SelectedServerConnection
		{
			get { return servers.SelectedItem as ServerConnection; }
			set
			{
				if (value != null && !servers.Items.Contains(value))
					servers.Items.Add(value);
				servers.SelectedItem = value;
			}
		}

		public string SelectedRepositoryName
		{
			get { return repositories.Text.Trim(); }
			set { repositories.Text = value; }
		}

		private void FillRepositories()
		{
			string selected = repositories.Text;
			repositories.Items.Clear();
			ServerConnection serverConnection = SelectedServerConnection;
			if (serverConnection != null)
			{
				try
				{
					foreach (string name in RepositoryExplorerControl.GetRepositories(serverConnection, repositoryMode))
						repositories.Items.Add(name);
				}
				catch (System.Data.SqlClient.SqlException)
				{
					// The server cannot be reached: the name is typed instead.
				}
			}
			repositories.Text = selected;
		}
	}
}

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
		private string exportDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);

		public SelectRepositoryForm()
		{
			DialogBuilder builder = new DialogBuilder(this, "Select repository");
			servers.DropDownStyle = ComboBoxStyle.DropDownList;
			servers.SelectedIndexChanged += delegate { FillRepositories(); };
			builder.AddRow("Server:", servers);
			builder.AddRow("Repository:", repositories);
			builder.AddRow(null, Buttons(new[] { "New...", "Delete", "Clear", "Size" }, CreateRepository, DeleteRepository, ClearRepository, ShowSize));
			builder.AddRow(null, Buttons(new[] { "Test", "Export...", "Import..." }, TestRepository, ExportRepository, ImportRepository));
			builder.Finish("OK", "Cancel");
		}

		/// <summary>A row of buttons, each running its task on the selected server and repository.</summary>
		private static FlowLayoutPanel Buttons(string[] texts, params System.Action[] tasks)
		{
			FlowLayoutPanel row = new FlowLayoutPanel();
			row.Height = 29;
			for (int i = 0; i < texts.Length; i++)
			{
				Button button = new Button();
				button.Text = texts[i];
				button.Width = 84;
				System.Action task = tasks[i];
				button.Click += delegate { task(); };
				row.Controls.Add(button);
			}
			return row;
		}

		/// <summary>The selected server in this form's repository mode, or null with a hint when none is selected.</summary>
		private ServerConnection Server(bool needsRepository)
		{
			ServerConnection s = SelectedServerConnection;
			if (s == null || (needsRepository && SelectedRepositoryName.Length == 0))
			{
				MessageBox.Show(this, needsRepository ? "Please select a server and a repository." : "Please select a server.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
				return null;
			}
			return new ServerConnection(s.ComputerName, s.InstanceName, s.LoginUser, s.LoginPassword, repositoryMode, s.DatabaseName);
		}

		private void CreateRepository()
		{
			ServerConnection s = Server(false);
			string name = s == null ? null : Tasks.CreateRepository(s, null);
			if (name != null)
			{
				FillRepositories();
				SelectedRepositoryName = name;
			}
		}

		private void DeleteRepository()
		{
			ServerConnection s = Server(true);
			if (s != null && MessageBox.Show(this, "Delete repository " + SelectedRepositoryName + "?", "Delete repository", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes
				&& Tasks.DeleteRepository(s, SelectedRepositoryName, this))
			{
				SelectedRepositoryName = string.Empty;
				FillRepositories();
			}
		}

		private void ClearRepository()
		{
			ServerConnection s = Server(true);
			if (s != null && MessageBox.Show(this, "Remove all samples of repository " + SelectedRepositoryName + "?", "Clear repository", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes
				&& Tasks.ClearRepository(s, SelectedRepositoryName, this))
				MessageBox.Show(this, "Repository " + SelectedRepositoryName + " cleared.", "Clear repository", MessageBoxButtons.OK, MessageBoxIcon.Information);
		}

		private void ShowSize()
		{
			ServerConnection s = Server(false);
			if (s == null)
				return;
			try
			{
				double sizeMB = RepositoryExplorerControl.CreateEngine(s, null).GetRepositoryAdministration().GetSizeMB();
				MessageBox.Show(this, string.Format("The repositories database of {0} takes {1:0.##} MB.", s, sizeMB), "Repository size", MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
			catch (System.Data.SqlClient.SqlException ex)
			{
				new ShowExceptionForm(Text, "Repository size", ex).ShowDialog(this);
			}
		}

		private void TestRepository()
		{
			ServerConnection s = Server(true);
			if (s == null)
				return;
			try
			{
				RepositoryExplorerControl.CreateEngine(s, SelectedRepositoryName).GetDataAccess().TestConnection();
				MessageBox.Show(this, "Successfully connected to repository.", "Test connection", MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
			catch (System.Data.SqlClient.SqlException ex)
			{
				new ShowExceptionForm(Text, "Test connection", ex).ShowDialog(this);
			}
		}

		private void ExportRepository()
		{
			ServerConnection s = Server(true);
			if (s != null)
				Tasks.ExportRepository(s, SelectedRepositoryName, ref exportDirectory);
		}

		private void ImportRepository()
		{
			ServerConnection s = Server(true);
			if (s != null && Tasks.ImportRepository(s, SelectedRepositoryName, ref exportDirectory))
				FillRepositories();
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

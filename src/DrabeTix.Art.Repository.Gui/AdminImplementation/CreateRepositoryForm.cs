using System.Collections.Specialized;
using System.Windows.Forms;
using DrabeTix.Art.Repository.Gui.Internal;

namespace DrabeTix.Art.Repository.Gui.AdminImplementation
{
	/// <summary>
	/// Asks for the name of a new repository on a server and creates it there; a name that is not
	/// valid or already exists is refused.
	/// </summary>
	public class CreateRepositoryForm : Form
	{
		private readonly ServerConnection serverConnection;
		private readonly StringCollection existingRepositories;
		private readonly TextBox name = new TextBox();

		public CreateRepositoryForm(ServerConnection serverConnection, StringCollection existingRepositories)
		{
			this.serverConnection = serverConnection;
			this.existingRepositories = existingRepositories ?? new StringCollection();
			DialogBuilder builder = new DialogBuilder(this, "Create " + serverConnection.RepositoryMode + " repository on " + serverConnection);
			builder.AddRow("Repository name:", name);
			Button ok = builder.Finish("Create", "Cancel");
			ok.DialogResult = DialogResult.None;
			ok.Click += delegate { OnCreate(); };
		}

		/// <summary>The name of the created repository.</summary>
		public string RepositoryName
		{
			get { return name.Text.Trim(); }
		}

		private void OnCreate()
		{
			string error = DrabeTix.Art.Repository.Implementation.SqlClientHelper.CheckDatabaseName(RepositoryName);
			if (error == null && existingRepositories.Contains(RepositoryName))
				error = "already exists";
			if (error != null)
			{
				MessageBox.Show(this, "The repository name " + error + ".", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}
			try
			{
				IEngineV3 engine = RepositoryExplorerControl.CreateEngine(serverConnection, RepositoryName);
				engine.GetRepositoryAdministration().CreateRepository();
				DialogResult = DialogResult.OK;
			}
			catch (System.Exception ex)
			{
				new ShowExceptionForm("Create repository", "Create repository " + RepositoryName, ex).ShowDialog(this);
			}
		}
	}
}

using System;
using System.Windows.Forms;
using DrabeTix.Art.Repository.Gui.Internal;

namespace DrabeTix.Art.Repository.Gui.AdminImplementation
{
	/// <summary>
	/// Asks for a repository server: computer\instance, Windows or SQL Server login and the
	/// database; OK gives the server connection in the repository mode it was created for.
	/// </summary>
	public class RegisterServerForm : Form
	{
		private readonly RepositoryMode repositoryMode;
		private readonly TextBox server = new TextBox();
		private readonly CheckBox windowsAuthentication = new CheckBox();
		private readonly TextBox user = new TextBox();
		private readonly TextBox password = new TextBox();
		private readonly TextBox database = new TextBox();
		private ServerConnection serverConnection;

		public RegisterServerForm(RepositoryMode repositoryMode)
		{
			this.repositoryMode = repositoryMode;
			DialogBuilder builder = new DialogBuilder(this, "Register " + repositoryMode + " repository server");
			server.Text = Environment.MachineName;
			builder.AddRow("Server\\instance:", server);
			windowsAuthentication.Text = "Windows authentication";
			windowsAuthentication.Checked = true;
			windowsAuthentication.CheckedChanged += delegate { user.Enabled = password.Enabled = !windowsAuthentication.Checked; };
			builder.AddRow(string.Empty, windowsAuthentication);
			builder.AddRow("Login:", user).Enabled = false;
			password.UseSystemPasswordChar = true;
			builder.AddRow("Password:", password).Enabled = false;
			database.Text = new Settings().DatabaseName;
			builder.AddRow("Database:", database);
			builder.Finish("OK", "Cancel").Click += delegate { OnOk(); };
		}

		/// <summary>The registered server; null until the form was closed with OK.</summary>
		public ServerConnection ServerConnection
		{
			get { return serverConnection; }
		}

		private void OnOk()
		{
			string[] parts = server.Text.Trim().Split(new char[] { '\\' }, 2);
			bool windows = windowsAuthentication.Checked;
			serverConnection = new ServerConnection(parts[0], parts.Length > 1 ? parts[1] : string.Empty,
				windows ? string.Empty : user.Text, windows ? string.Empty : password.Text, repositoryMode, database.Text.Trim());
		}
	}
}

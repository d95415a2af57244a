using System;
using System.Data.SqlClient;
using System.Windows.Forms;

namespace RepositoryWizard
{
	/// <summary>
	/// The connection page of the wizard: SQL Server (server\instance), Windows or SQL Server
	/// authentication with login and password, and the database name.
	/// </summary>
	public class ConfigDatabaseControl : UserControl
	{
		private readonly TextBox serverTextBox = new TextBox();
		private readonly CheckBox windowsAuthenticationCheckBox = new CheckBox();
		private readonly TextBox userTextBox = new TextBox();
		private readonly TextBox passwordTextBox = new TextBox();
		private readonly TextBox databaseTextBox = new TextBox();

		public ConfigDatabaseControl()
		{
			int top = 3;
			AddRow("Server\\instance:", serverTextBox, ref top);
			windowsAuthenticationCheckBox.Text = "Windows authentication";
			windowsAuthenticationCheckBox.SetBounds(110, top, 200, 20);
			windowsAuthenticationCheckBox.CheckedChanged += delegate { UpdateLogin(); };
			Controls.Add(windowsAuthenticationCheckBox);
			top += 24;
			AddRow("Login:", userTextBox, ref top);
			passwordTextBox.UseSystemPasswordChar = true;
			AddRow("Password:", passwordTextBox, ref top);
			AddRow("Database:", databaseTextBox, ref top);
			Settings = new DatabaseSettings();
		}

		public string ConnectionString
		{
			get { return Settings.ConnectionString; }
			set { Settings = new DatabaseSettings { ConnectionString = value }; }
		}

		/// <summary>The settings as entered; setting them fills the fields.</summary>
		public DatabaseSettings Settings
		{
			get
			{
				SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder();
				builder.DataSource = serverTextBox.Text.Trim();
				builder.IntegratedSecurity = windowsAuthenticationCheckBox.Checked;
				if (!builder.IntegratedSecurity)
				{
					builder.UserID = userTextBox.Text;
					builder.Password = passwordTextBox.Text;
				}
				builder.InitialCatalog = databaseTextBox.Text.Trim();
				return new DatabaseSettings { ConnectionString = builder.ConnectionString };
			}
			set
			{
				SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder(value.ConnectionString);
				serverTextBox.Text = builder.DataSource;
				windowsAuthenticationCheckBox.Checked = builder.IntegratedSecurity;
				userTextBox.Text = builder.UserID;
				passwordTextBox.Text = builder.Password;
				databaseTextBox.Text = builder.InitialCatalog;
				UpdateLogin();
			}
		}

		private void AddRow(string caption, TextBox textBox, ref int top)
		{
			Label label = new Label();
			label.Text = caption;
			label.SetBounds(3, top + 3, 105, 18);
			textBox.SetBounds(110, top, 200, 20);
			textBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			Controls.Add(label);
			Controls.Add(textBox);
			top += 26;
		}

		private void UpdateLogin()
		{
			userTextBox.Enabled = passwordTextBox.Enabled = !windowsAuthenticationCheckBox.Checked;
		}
	}
}

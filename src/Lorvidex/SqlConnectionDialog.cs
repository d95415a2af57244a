using System;
using System.Data.SqlClient;
using System.Security;
using System.Windows.Forms;
using DalmeVia.Common;

namespace Lorvidex
{
    /// <summary>
    /// Asks for the SQL Server connection: data source ("server\instance"), database and log-on.
    /// ConnectionString keeps the instance it was given until OK is pressed with other values.
    /// </summary>
    public class SqlConnectionDialog : Form
    {
        private readonly TextBox txtDataSource = new TextBox();
        private readonly TextBox txtDatabase = new TextBox();
        private readonly CheckBox cbIntegratedSecurity = new CheckBox { Text = "Windows authentication", AutoSize = true };
        private readonly TextBox txtUser = new TextBox();
        private readonly TextBox txtPassword = new TextBox { UseSystemPasswordChar = true };
        private readonly CheckBox cbEncrypt = new CheckBox { Text = "Encrypt", AutoSize = true };
        private SecureString connectionString;

        public SqlConnectionDialog()
        {
            Text = "SQL Server";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            AutoSize = true;
            TableLayoutPanel table = new TableLayoutPanel { ColumnCount = 2, AutoSize = true, Dock = DockStyle.Fill };
            AddRow(table, "Server", txtDataSource);
            AddRow(table, "Database", txtDatabase);
            AddRow(table, "", cbIntegratedSecurity);
            AddRow(table, "User", txtUser);
            AddRow(table, "Password", txtPassword);
            AddRow(table, "", cbEncrypt);
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            table.Controls.Add(ok);
            table.Controls.Add(cancel);
            Controls.Add(table);
            AcceptButton = ok;
            CancelButton = cancel;
            cbIntegratedSecurity.CheckedChanged += (s, e) => txtUser.Enabled = txtPassword.Enabled = !cbIntegratedSecurity.Checked;
            cbIntegratedSecurity.Checked = true;
        }

        private static void AddRow(TableLayoutPanel table, string caption, Control control)
        {
            table.Controls.Add(new Label { Text = caption, AutoSize = true, Anchor = AnchorStyles.Left });
            control.Width = Math.Max(control.Width, 220);
            table.Controls.Add(control);
        }

        /// <summary>
        /// The connection the fields show; setting it fills them.
        /// </summary>
        public SecureString ConnectionString
        {
            get { return connectionString; }
            set
            {
                connectionString = value;
                SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder(value == null ? string.Empty : new SecString(value).String);
                txtDataSource.Text = builder.DataSource;
                txtDatabase.Text = builder.InitialCatalog;
                cbIntegratedSecurity.Checked = builder.IntegratedSecurity;
                txtUser.Text = builder.UserID;
                txtPassword.Text = builder.Password;
                cbEncrypt.Checked = builder.Encrypt;
            }
        }

        /// <summary>
        /// The fields as a connection string builder.
        /// </summary>
        public SqlConnectionStringBuilder SqlConnectionStringBuilder
        {
            get
            {
                SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder();
                builder.DataSource = txtDataSource.Text.Trim();
                builder.InitialCatalog = txtDatabase.Text.Trim();
                builder.IntegratedSecurity = cbIntegratedSecurity.Checked;
                if (!builder.IntegratedSecurity)
                {
                    builder.UserID = txtUser.Text;
                    builder.Password = txtPassword.Text;
                }
                builder.Encrypt = cbEncrypt.Checked;
                return builder;
            }
        }

        /// <summary>
        /// On OK a new ConnectionString replaces the given one only when the fields give another
        /// connection string.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (DialogResult == DialogResult.OK)
            {
                string text = SqlConnectionStringBuilder.ConnectionString;
                string previous = connectionString == null ? null : new SqlConnectionStringBuilder(new SecString(connectionString).String).ConnectionString;
                if (text != previous)
                {
                    using (SecString s = new SecString())
                    {
                        s.String = text;
                        connectionString = s.SecureString.Copy();
                    }
                }
            }
            base.OnFormClosing(e);
        }
    }
}

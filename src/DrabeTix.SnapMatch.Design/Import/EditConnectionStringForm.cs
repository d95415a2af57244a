using System;
using System.Data.SqlClient;
using System.Windows.Forms;

namespace DrabeTix.SnapMatch.Design.Import
{
	/// <summary>
	/// Not in the first commit: the dialog of the SQL Server import that edits the ADO.NET
	/// connection string, and its connection test, written from their callers.
	/// </summary>
	public class EditConnectionStringForm : Form
	{
		private readonly TextBox textBoxConnectionString = new TextBox();

		public EditConnectionStringForm()
		{
			Text = "Connection String";
			Width = 480;
			Height = 140;
			textBoxConnectionString.SetBounds(12, 12, 440, 20);
			textBoxConnectionString.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top;
			Button ok = new Button();
			ok.Text = "OK";
			ok.DialogResult = DialogResult.OK;
			ok.SetBounds(296, 50, 75, 23);
			Button cancel = new Button();
			cancel.Text = "Cancel";
			cancel.DialogResult = DialogResult.Cancel;
			cancel.SetBounds(377, 50, 75, 23);
			Button test = new Button();
			test.Text = "Test";
			test.SetBounds(12, 50, 75, 23);
			test.Click += delegate { TestConnection(ConnectionString); };
			Controls.AddRange(new Control[] { textBoxConnectionString, ok, cancel, test });
			AcceptButton = ok;
			CancelButton = cancel;
		}

		public string ConnectionString
		{
			get { return textBoxConnectionString.Text; }
			set { textBoxConnectionString.Text = value; }
		}

		/// <summary>
		/// Opens a connection with the string and tells whether it succeeded.
		/// </summary>
		public static void TestConnection(string connectionString)
		{
			try
			{
				using (SqlConnection connection = new SqlConnection(connectionString))
				{
					connection.Open();
				}
				MessageBox.Show("Connection succeeded.", "Test Connection", MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
			catch (Exception e)
			{
				MessageBox.Show("Connection failed: " + e.Message, "Test Connection", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}
	}
}

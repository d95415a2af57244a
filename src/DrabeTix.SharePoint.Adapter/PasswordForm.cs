namespace DrabeTix.SharePoint.Adapter
{
	using System;
	using System.Windows.Forms;

	/// <summary>
	/// Password dialog.
	/// </summary>
	public partial class PasswordForm : Form
	{
		/// <summary>
		/// Initializes a new instance of the PasswordForm class.
		/// </summary>
		public PasswordForm()
		{
			this.InitializeComponent();
		}

		/// <summary>
		/// Gets the Password.
		/// </summary>
		public string Password
		{
			get
			{
				return this.PasswordTextBox.Text;
			}
		}

		private void PasswordForm_Load(object sender, EventArgs e)
		{
		}

		private void okButton_Click(object sender, EventArgs e)
		{
			// On a mismatch no DialogResult is set, so the dialog stays open. Setting OK closes
			// it.
			if (this.PasswordTextBox.Text != this.ConfirmPasswordTextBox.Text)
			{
				MessageBox.Show("Password values entered do not match.", "Password", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}

			this.DialogResult = DialogResult.OK;
		}
	}
}

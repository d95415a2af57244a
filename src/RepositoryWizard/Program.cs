using System;
using System.Windows.Forms;

namespace RepositoryWizard
{
	static class Program
	{
		/// <summary>
		/// Starts the wizard. "/unattended" creates the database and its tables at once, without the
		/// welcome, connection and finish pages, and closes the wizard when it succeeded; a further
		/// argument is the SQL Server connection string to use. The exit code is 0 when the wizard
		/// ended with Finish or succeeded unattended, else 1.
		/// </summary>
		[STAThread]
		static int Main(string[] args)
		{
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);

			WizardForm form = new WizardForm();
			foreach (string arg in args)
			{
				if (string.Equals(arg, "/unattended", StringComparison.OrdinalIgnoreCase) || string.Equals(arg, "-unattended", StringComparison.OrdinalIgnoreCase))
					form.Unattended = true;
				else
					form.DatabaseSettings.ConnectionString = arg;
			}

			Application.Run(form);
			return form.DialogResult == DialogResult.OK || (form.Unattended && form.DialogResult != DialogResult.Cancel) ? 0 : 1;
		}
	}
}

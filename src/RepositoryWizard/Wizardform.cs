/*
 * Collects database connection settings in a wizard, then uses a background worker to open the
 * connection, create or attach the repositories database if it is needed, and create its tables.
 * The worker starts when the user moves forward onto the create-database page, or as soon as the
 * form loads in unattended mode. databaseSettings is the shared state: it pre-fills the connection
 * page and is read back from it before the worker uses it. Each step reports through its own
 * status control. The completion handler re-enables navigation or, when unattended, closes the
 * form after a successful run.
 */
using System;
using DrabeTix.Ide.WizardControl;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.Generic;

namespace RepositoryWizard
{
	public partial class WizardForm : Form
	{
		bool unattended;
		private Wizard wizard;
		private WizardPage wizardPageWelcome;
		private WizardPage wizardPageFinish;
		private BackgroundWorker backgroundWorkerCheckSqlServer;
		private WizardPage wizardPageConnection;
		private ConfigDatabaseControl configDatabaseControl;
		private WizardPage wizardPageCreateDatabase;
		private StatusUserControl statusUserControlCheckConnection;
		private StatusUserControl statusUserControlCreateTables;
		private StatusUserControl statusUserControlCreateDatabase;
		private System.Windows.Forms.Timer closeTimer;
		DatabaseSettings databaseSettings = new DatabaseSettings();

		public WizardForm()
		{
			InitializeComponent();
		}

		[Browsable(false)]
		[ReadOnly(true)]
		public bool Unattended
		{
			get { return unattended; }
			set
			{
				// Setting true removes the welcome page (index 0), then the connection page, then
				// the last page (finish), which leaves only the create-database page.
				unattended = value;
				if (unattended)
				{
					wizard.Pages.RemoveAt(0);
					wizard.Pages.Remove(wizardPageConnection);
					wizard.Pages.RemoveAt(wizard.Pages.Count - 1);
					// Cancel stays off until an unattended run fails; the completion handler turns
					// it back on in that case.
					wizard.CancelEnabled = false;
				}
			}
		}

		[Browsable(false)]
		[ReadOnly(true)]
		public DatabaseSettings DatabaseSettings
		{
			get { return databaseSettings; }
			set { databaseSettings = value; }
		}

		private void WizardForm_Load(object sender, EventArgs e)
		{
			if (unattended)
			{
				wizard.NextEnabled = false;
				wizard.BackEnabled = false;
				this.backgroundWorkerCheckSqlServer.RunWorkerAsync();
			}
		}

		private void wizard_AfterSwitchPages(object sender, Wizard.AfterSwitchPagesEventArgs e)
		{
			WizardPage page = wizard.Pages[e.NewIndex];
			
			if (page == wizardPageWelcome && e.NewIndex > e.OldIndex)
			{
				wizard.NextEnabled = false;
				wizard.BackEnabled = false;
			}

			if (page == wizardPageConnection && e.NewIndex > e.OldIndex)
			{
				// Moving forward onto the connection page pre-fills the control from the current
				// settings.
				configDatabaseControl.ConnectionString = databaseSettings.ConnectionString;
			}

			if (page == wizardPageCreateDatabase && e.NewIndex > e.OldIndex)
			{
				databaseSettings.ConnectionString = configDatabaseControl.ConnectionString;
				// The control's settings object replaces the shared one, so the worker uses what
				// the user entered.
				databaseSettings = configDatabaseControl.Settings;
				// Navigation stays disabled while the worker runs; the completion handler restores
				// it.
				wizard.NextEnabled = false;
				wizard.BackEnabled = false;
				this.backgroundWorkerCheckSqlServer.RunWorkerAsync();
			}
		}

		private void backgroundWorkerCheckSqlServer_DoWork(object sender, DoWorkEventArgs e)
		{
			bool result = false;

            // status always points to the step in progress, so the catch block marks the step that
            // failed with the exception message.
            StatusUserControl status = statusUserControlCheckConnection;

            status.Start();

			try
			{
				using (RepositoriesDatabase repositoriesDatabase = new RepositoriesDatabase(databaseSettings))
				{
					repositoriesDatabase.Open();
                    status.SetOkText("Connection ok.");

					status = statusUserControlCreateDatabase;
					status.SetDescription(repositoriesDatabase.NeedAttach ? "Attach database" : "Create database");
					status.Start();
                    if (repositoriesDatabase.DataBaseExists)
                    {
						status.SetOkText("Database already exists.");
					}
					else if (repositoriesDatabase.NeedAttach)
                    {
						repositoriesDatabase.AttachDatabase();
						status.SetOkText("Attaching database succeeded");
					}
                    else
                    {
						repositoriesDatabase.CreateDatabase();
						status.SetOkText("Creating database succeeded.");
					}

					status = statusUserControlCreateTables;
					status.Start();
					repositoriesDatabase.CreateTables();
					status.SetOkText("Creating tables succeeded.");
				}

				result = true;
			}
            catch (Exception x)
            {
				status.SetErrorText(x.Message);
				result = false;
            }

			e.Result = result;
		}

		private void backgroundWorkerCheckSqlServer_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			if (!unattended)
			{
				// true.Equals is false for anything but a boxed true, so after a failed run Next
				// stays disabled while Back is re-enabled to try other settings.
				if (true.Equals(e.Result))
				{
					wizard.NextEnabled = true;
				}

				wizard.BackEnabled = true;
			}
			else
			{
				if (true.Equals(e.Result))
				{
					// The designer sets this timer to 2000 ms, so a successful unattended run
					// closes the form about two seconds later.
					closeTimer.Start();
				}
				else
				{
					wizard.CancelEnabled = true;
				}
			}
		}

        private void closeTimer_Tick(object sender, EventArgs e)
        {
			this.Close();
        }
    }
}

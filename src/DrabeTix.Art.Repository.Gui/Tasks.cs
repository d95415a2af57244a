/*
 * Runs repository administration tasks (export, import, create, delete, clear, register a server,
 * list repositories) as interactive Windows Forms steps. Most operations build a fresh EngineV3
 * whose settings are copied from a ServerConnection plus a repository name. They then get an
 * administration or data-access object and run the call while a WaitMessageForm is shown,
 * reporting SqlException in an exception form and returning false or null instead of throwing.
 * Import runs in layers: public overloads pick the file or target and confirm, a private overload
 * manages the wait dialog and result message, and a string-returning overload does the import.
 * That overload retries through a copy in the common application data folder and, on
 * InvalidDataException, converts through a temporary repository. The class holds no state.
 */
using System;
using System.Windows.Forms;
using System.IO;
using DrabeTix.Art.Repository.Gui.AdminImplementation;
using System.Data.SqlClient;
using System.Collections.Specialized;
using System.Collections.ObjectModel;

namespace DrabeTix.Art.Repository.Gui
{
    /// <summary>
    /// Offers methods for a convenient way to use repository-functionality.
    /// </summary>
    public sealed class Tasks
    {
        /// <summary>
        /// The only constructor is private, so the class cannot be instantiated and is used only
        /// through its static members.
        /// </summary>
        private Tasks()
        {
        }

        /// <summary>
        /// Export repository.
        /// </summary>
        /// <param name="serverConnection">Server connection to use.</param>
        /// <param name="repositoryName">Repository to use.</param>
        /// <param name="initialDirectory">Directory to start searching for file.</param>
        /// <remarks>Use with DSPReport-ServerConnections only (otherwise use me from inside an EXE-Server).
        /// <see cref="RegisterServer" /></remarks>
        /// <returns>Returns FALSE if no file was selected otherwise TRUE</returns>
        public static bool ExportRepository(ServerConnection serverConnection, string repositoryName, ref string initialDirectory)
        {
            if (serverConnection == null)
            {
                throw new ArgumentNullException("serverConnection");
            }
            if (repositoryName == null)
            {
                throw new ArgumentOutOfRangeException("repositoryName",
                    "Repository name name must not be null.");
            }
            if (initialDirectory == null)
            {
                throw new ArgumentNullException("initialDirectory");
            }

            // The loop ends in one of two ways: the user cancels the dialog (the method returns
            // false), or picks a file name that does not exist yet or confirms overwriting an
            // existing one. Answering No to the overwrite question reopens the file dialog instead
            // of leaving the method.
            string fileName = null;
            do
            {
                // A new dialog is built on every pass and starts again at initialDirectory,
                // because the ref parameter is only updated after the loop has ended.
                SaveFileDialog fileDialog = new SaveFileDialog();
                fileDialog.Filter = "Export files (*.export)|*.export|All files (*.*)|*.*";
                fileDialog.FilterIndex = 1;
                // CheckFileExists is false so that a name for a file not yet written can be
                // chosen; an existing file is handled by the loop condition and its own prompt.
                fileDialog.CheckFileExists = false;
                fileDialog.CheckPathExists = true;
                fileDialog.ValidateNames = true;
                fileDialog.InitialDirectory = initialDirectory;
                // RestoreDirectory puts the process's current directory back after the dialog
                // closes, so the caller follows the chosen folder through initialDirectory rather
                // than through the current directory.
                fileDialog.RestoreDirectory = true;
                fileDialog.Title = "Select Export File";

                if (fileDialog.ShowDialog() != DialogResult.OK)
                {
                    return false;
                }
                fileName = fileDialog.FileName;
            } while (File.Exists(fileName) &&
                MessageBox.Show("Exportfile already exists, overwrite?", "Exportfile", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes);

            // An existing file that the user agreed to overwrite is removed before the export
            // writes a new one. File.Delete does nothing when the file is not there, so a new name
            // passes through this step unchanged.
            File.Delete(fileName);

            // The chosen folder is handed back through the ref parameter so the next call opens
            // there; for example "C:\Exports\main.export" gives "C:\Exports".
            initialDirectory = System.IO.Path.GetDirectoryName(fileName);

            WaitMessageForm waitdialog = new WaitMessageForm("Export repository " + repositoryName + "...");

            // Create new engine-instance and configure it to user serverConnection parameters.
            IEngineV3 engine = new EngineV3();
            // The engine's settings come from serverConnection, except RepositoryName, which is
            // taken from the repositoryName argument.
            engine.Settings.ComputerName = serverConnection.ComputerName;
            engine.Settings.InstanceName = serverConnection.InstanceName;
            engine.Settings.RepositoryName = repositoryName;
            engine.Settings.LoginUser = serverConnection.LoginUser;
            engine.Settings.LoginPassword = serverConnection.LoginPassword;
            engine.Settings.RepositoryMode = serverConnection.RepositoryMode;
            engine.Settings.DatabaseName = serverConnection.DatabaseName;

            // The administration object is obtained outside the try blocks, so an exception raised
            // while getting it reaches the caller unchanged.
            IRepositoryAdministration administration = engine.GetRepositoryAdministration();

            try
            {
                try
                {
                    // The wait dialog is shown without an owner window, unlike the overloads that
                    // take a parent form.
                    waitdialog.Show();
                    // Clears every ADO.NET SQL connection pool of this process, so pooled
                    // connections are discarded before the export runs against the repository.
                    SqlConnection.ClearAllPools();
                    administration.ExportEntireRepository(fileName);
                }
                finally
                {
                    // The finally block closes and disposes the wait dialog whether the export
                    // returns or throws. The success message or the exception form therefore never
                    // appears behind it.
                    waitdialog.Hide();
                    waitdialog.Dispose();
                    waitdialog = null;
                }

                // Reached only when ExportEntireRepository returned without an exception.
                MessageBox.Show("Export repository successfully finished",
                    "Export repository", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (SqlException ex)
            {
                // The hint tells the user that the file is written by the SQL Server process on
                // the server host, so the path must be writable from that machine and account.
                // Only SqlException is caught; other exceptions reach the caller after the wait
                // dialog has been disposed.
                string additionalHintMessage = "If the description states a device error please consider the following:" + Environment.NewLine +
                    "- The export runs in the context of the process 'sqlservr.exe' on the server which hosts the SQL-Server." + Environment.NewLine +
                    "- The user of this context (in most cases SYSTEM) must have proper access rights to create/write the exportfiles.";
                ShowExceptionWithHintForm exceptionForm = new ShowExceptionWithHintForm("Export Repository", "Export Repository", ex, additionalHintMessage);
                exceptionForm.ShowDialog();
                // False here means a SQL failure, while the earlier false means the user
                // cancelled; the return value alone does not separate the two.
                return false;
            }
            return true;
        }

        /// <summary>
        /// Create repository.
        /// </summary>
        /// <param name="serverConnection">Server connection to use.</param>
        /// <param name="existingRepositories">Names of existing repositories.</param>
        /// <remarks>Use with DSPReport-ServerConnections only (otherwise use me from inside an EXE-Server).
        /// <see cref="RegisterServer" /></remarks>
        public static string CreateRepository(ServerConnection serverConnection, StringCollection existingRepositories)
        {
            if (serverConnection == null)
            {
                throw new ArgumentNullException("serverConnection");
            }

            // When the caller passes null, the existing names are fetched from the server. A
            // SqlException there is shown in an exception form and makes the method return null,
            // the same result as a cancelled form. Passing a collection skips this server call.
            if (existingRepositories == null)
            {
                // Enumerate existing repositories.
                try
                {
                    existingRepositories = EnumerateRepositories(serverConnection);
                }
                catch (SqlException ex)
                {
                    ShowExceptionForm exceptionForm = new ShowExceptionForm("Create repository",
                        "Enumerate existing repositories", ex);
                    exceptionForm.ShowDialog();
                    return null;
                }
            }

            // Create form.
            CreateRepositoryForm form = new CreateRepositoryForm(serverConnection,
                existingRepositories);

            // Display form.
            if (form.ShowDialog() == DialogResult.OK)
            {
                // The name entered in the form is returned only when the form closes with OK; any
                // other result gives null.
                return form.RepositoryName;
            }
            return null;
        }

        /// <summary>
        /// Delete repository.
        /// </summary>
        /// <param name="serverConnection">Server connection containing repository.</param>
        /// <param name="repositoryName">Name of repository to delete.</param>
        /// <param name="parentForm">Parent form that calls this routine.</param>
        /// <remarks>Use with DSPReport-ServerConnections only (otherwise use me from inside an EXE-Server).
        /// <see cref="RegisterServer" /></remarks>
        /// <returns>Returns TRUE if successful, otherwise FALSE.</returns>
        public static bool DeleteRepository(ServerConnection serverConnection,
            string repositoryName, Form parentForm)
        {
            if (serverConnection == null)
            {
                throw new ArgumentNullException("serverConnection");
            }
            if (repositoryName == null)
            {
                throw new ArgumentOutOfRangeException("repositoryName",
                    "Repository name name must not be null.");
            }

            // Create new engine-instance and configure it to user serverConnection parameters.
            IEngineV3 engine = new EngineV3();
            // Same settings copy as in the other operations; RepositoryName selects the repository
            // to be deleted.
            engine.Settings.ComputerName = serverConnection.ComputerName;
            engine.Settings.InstanceName = serverConnection.InstanceName;
            engine.Settings.LoginUser = serverConnection.LoginUser;
            engine.Settings.LoginPassword = serverConnection.LoginPassword;
            engine.Settings.RepositoryMode = serverConnection.RepositoryMode;
            engine.Settings.RepositoryName = repositoryName;
            engine.Settings.DatabaseName = serverConnection.DatabaseName;

            // The administration object is created before the wait dialog, so a failure here
            // leaves no dialog open.
            IRepositoryAdministration administration = engine.GetRepositoryAdministration();

            WaitMessageForm waitdialog = new WaitMessageForm("Delete repository " + repositoryName + "...");

            try
            {
                // The wait dialog is owned by parentForm, which keeps it in front of the calling
                // form while DeleteRepository runs.
                waitdialog.Show(parentForm);
                // Connection pools are cleared before the delete, so pooled connections of this
                // process are discarded first.
                SqlConnection.ClearAllPools();
                administration.DeleteRepository();
            }
            catch (SqlException ex)
            {
                // On SqlException the wait dialog is closed and disposed before the exception form
                // is shown, so the error is not hidden behind it; false then tells the caller the
                // delete did not happen.
                waitdialog.Hide();
                waitdialog.Dispose();
                waitdialog = null;
                ShowExceptionForm exceptionForm = new ShowExceptionForm("Delete Repository", "Delete Repository", ex);
                exceptionForm.ShowDialog(parentForm);
                return false;
            }

            // Success path: the same close-and-dispose steps as in the catch block, then true.
            waitdialog.Hide();
            waitdialog.Dispose();
            waitdialog = null;

            return true;
        }

        /// <summary>
        /// Clear repository.
        /// All tables are cleared, repository itself is NOT deleted.
        /// </summary>
        /// <param name="serverConnection">Server connection containing repository.</param>
        /// <param name="repositoryName">Name of repository to delete.</param>
        /// <param name="parentForm">Parent form that calls this routine.</param>
        /// <remarks>Use with DSPReport-ServerConnections only (otherwise use me from inside an EXE-Server).
        /// <see cref="RegisterServer" /></remarks>
        /// <returns>Returns TRUE if successful, otherwise FALSE.</returns>
        public static bool ClearRepository(ServerConnection serverConnection,
            string repositoryName, Form parentForm)
        {
            if (serverConnection == null)
            {
                throw new ArgumentNullException("serverConnection");
            }
            if (repositoryName == null)
            {
                throw new ArgumentOutOfRangeException("repositoryName",
                    "Repository name name must not be null.");
            }

            // Create new engine-instance and configure it to user serverConnection parameters.
            IEngineV3 engine = new EngineV3();
            // The settings are copied from serverConnection with the given repository name, the
            // same way as for delete.
            engine.Settings.ComputerName = serverConnection.ComputerName;
            engine.Settings.InstanceName = serverConnection.InstanceName;
            engine.Settings.LoginUser = serverConnection.LoginUser;
            engine.Settings.LoginPassword = serverConnection.LoginPassword;
            engine.Settings.RepositoryMode = serverConnection.RepositoryMode;
            engine.Settings.RepositoryName = repositoryName;
            engine.Settings.DatabaseName = serverConnection.DatabaseName;

            // Clearing goes through the data-access interface rather than the administration
            // interface. ClearAllTables empties the tables and keeps the repository, and no pool
            // clearing precedes it.
            IDataAccessV3_2 dataAccess = engine.GetDataAccess();

            WaitMessageForm waitdialog = new WaitMessageForm("Clear repository " + repositoryName + "...");

            try
            {
                waitdialog.Show(parentForm);
                dataAccess.ClearAllTables();
            }
            catch (SqlException ex)
            {
                // As in DeleteRepository, only SqlException is handled, and the wait dialog is
                // removed before the error form appears.
                waitdialog.Hide();
                waitdialog.Dispose();
                waitdialog = null;
                ShowExceptionForm exceptionForm = new ShowExceptionForm("Clear repository", "Clear Repository", ex);
                exceptionForm.ShowDialog(parentForm);
                return false;
            }

            waitdialog.Hide();
            waitdialog.Dispose();
            waitdialog = null;

            return true;
        }

        /// <summary>
        /// Let the user register a repository server.
        /// </summary>
        /// <param name="repositoryMode">Repository mode to use.</param>
        public static ServerConnection RegisterServer(RepositoryMode repositoryMode)
        {
            // The form is created with the requested mode; the ServerConnection it built is
            // returned only on OK, otherwise null.
            RegisterServerForm registerServerForm = new RegisterServerForm(repositoryMode);
            if (registerServerForm.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                return registerServerForm.ServerConnection;
            }
            return null;
        }

        /// <summary>
        /// Import repository.
        /// </summary>
        /// <param name="serverConnection">Server connection containing repository.</param>
        /// <param name="repositoryName">Name of repository to import to.</param>
        /// <param name="initialDirectory">Directory to start searching for file.</param>
        /// <remarks>Use with DSPReport-ServerConnections only (otherwise use me from inside an EXE-Server).
        /// <see cref="RegisterServer" /></remarks>
        /// <returns>Returns FALSE if no file was selected otherwise TRUE</returns>
        public static bool ImportRepository(ServerConnection serverConnection, string repositoryName, ref string initialDirectory)
        {
            if (serverConnection == null)
            {
                throw new ArgumentNullException("serverConnection");
            }
            if (repositoryName == null)
            {
                throw new ArgumentNullException("repositoryName");
            }

            string exportFileName = null;
            // The file dialog for import is built once, with no retry loop, because the file must
            // already exist.
            OpenFileDialog fileDialog = new OpenFileDialog();
            fileDialog.Filter = "Export files (*.export)|*.export|All files (*.*)|*.*";
            fileDialog.FilterIndex = 1;
            // CheckFileExists makes the dialog accept only a file that already exists, so the
            // later import always starts from a real path.
            fileDialog.CheckFileExists = true;
            fileDialog.CheckPathExists = true;
            fileDialog.Multiselect = false;
            fileDialog.ValidateNames = true;
            fileDialog.InitialDirectory = initialDirectory;
            fileDialog.RestoreDirectory = true;
            fileDialog.Title = "Select Export File";

            // Cancelling the dialog returns false without changing initialDirectory.
            if (fileDialog.ShowDialog() != DialogResult.OK)
            {
                return false;
            }

            exportFileName = fileDialog.FileName;

            // The user must confirm overwriting the target repository; answering No returns false
            // and keeps the previous initialDirectory.
            if (MessageBox.Show("You are about to overwrite an existing repository. Proceed?",
                "Import repository", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
            {
                return false;
            }

            // The folder is written back only after the overwrite was confirmed, for example
            // "D:\Backup\main.export" gives "D:\Backup".
            initialDirectory = System.IO.Path.GetDirectoryName(exportFileName);

            // A null parent window is passed, so the wait dialog and the result messages of the
            // private overload are shown without an owner.
            return ImportRepository(exportFileName, null, serverConnection, repositoryName);
        }

        /// <summary>
        /// Enumerates the repositories of a server connection.
        /// </summary>
        /// <param name="serverConnection">Server connection to use.</param>
        /// <returns>Returns the names of the existing repositories.</returns>
        internal static StringCollection EnumerateRepositories(ServerConnection serverConnection)
        {
            // No RepositoryName is set, because listing repositories concerns the whole server.
            // SqlException from this call reaches the caller; CreateRepository catches it.
            IEngineV3 engine = new EngineV3();
            engine.Settings.ComputerName = serverConnection.ComputerName;
            engine.Settings.InstanceName = serverConnection.InstanceName;
            engine.Settings.LoginUser = serverConnection.LoginUser;
            engine.Settings.LoginPassword = serverConnection.LoginPassword;
            engine.Settings.RepositoryMode = serverConnection.RepositoryMode;
            engine.Settings.DatabaseName = serverConnection.DatabaseName;

            return engine.GetRepositoryAdministration().GetRepositories();
        }

        /// <summary>
        /// Export repository.
        /// </summary>
        /// <param name="serverConnection">Server connection containing repository.</param>
        /// <param name="repositoryName">Name of repository to export.</param>
        /// <param name="parentForm">Parent for dialog.</param>
        /// <remarks>Use with DSPReport-ServerConnections only (otherwise use me from inside an EXE-Server).
        /// <see cref="RegisterServer" /></remarks>
        /// <returns>Returns FALSE if export could not be done (e.g. error or export failed) otherwise TRUE</returns>
        public static bool ExportRepository(ServerConnection serverConnection, string repositoryName,
            string exportFileName, double warnIfIsSizeLargerThanMB, Form parentForm)
        {
            // This overload gets its file name from the caller, with no file dialog and no
            // existence check, and it asks for confirmation in a message box owned by parentForm.
            if (serverConnection == null)
            {
                throw new ArgumentNullException("serverConnection");
            }
            if (repositoryName == null)
            {
                throw new ArgumentOutOfRangeException("repositoryName",
                    "Repository name name must not be null.");
            }
            if (exportFileName == null)
            {
                throw new ArgumentOutOfRangeException("exportFileName",
                    "Export filename name must not be null.");
            }
            else if (exportFileName.Length == 0)
            {
                throw new ArgumentOutOfRangeException("exportFileName",
                    "Export filename name must not be empty.");
            }

            // Create new engine-instance and configure it to user serverConnection parameters.
            IEngineV3 engine = new EngineV3();
            engine.Settings.ComputerName = serverConnection.ComputerName;
            engine.Settings.InstanceName = serverConnection.InstanceName;
            engine.Settings.LoginUser = serverConnection.LoginUser;
            engine.Settings.LoginPassword = serverConnection.LoginPassword;
            engine.Settings.RepositoryMode = serverConnection.RepositoryMode;
            engine.Settings.RepositoryName = repositoryName;
            engine.Settings.DatabaseName = serverConnection.DatabaseName;

            IRepositoryAdministration administration = engine.GetRepositoryAdministration();

            // sizeMB starts at 0 and is replaced by the server's value; a SqlException while
            // reading it ends the method with false before any prompt.
            double sizeMB = 0;
            try
            {
                sizeMB = administration.GetSizeMB();
            }
            catch (SqlException ex)
            {
                ShowExceptionForm exceptionForm = new ShowExceptionForm("Export repository",
                    "Get size of repository", ex);
                exceptionForm.ShowDialog();
                return false;
            }

            // A threshold of zero or less turns the size warning off, so only the plain
            // confirmation is asked. With a threshold of 500 and a size of 750 the warning prompt
            // appears; with a size of 300 the plain confirmation appears. In both prompts No
            // returns false.
            if (warnIfIsSizeLargerThanMB > 0
                && sizeMB > warnIfIsSizeLargerThanMB)
            {
                if (MessageBox.Show(parentForm, "Export " + serverConnection.RepositoryMode.ToString() + "-Repository " +
                    repositoryName + " results in a file larger " + warnIfIsSizeLargerThanMB.ToString() + "MB." +
                    "\nThis can cause problems, please read the manual for further details." +
                    "\n\nClick 'yes' to include this repository or 'no' to skip it.", "Export repository",
                    MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
                {
                    return false;
                }
            }
            else if (MessageBox.Show(parentForm, "Export " + serverConnection.RepositoryMode.ToString() + "-Repository " +
                repositoryName + "?", "Export repository",
                MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
            {
                return false;
            }

            // The wait dialog is created only after the user agreed, so a refusal leaves no dialog
            // to clean up.
            WaitMessageForm waitdialog = new WaitMessageForm("Export " + serverConnection.RepositoryMode.ToString() + "-Repository " + repositoryName + "...");

            try
            {
                try
                {
                    waitdialog.Show(parentForm);
                    // Connection pools are cleared right before the export, as in the other
                    // overload.
                    SqlConnection.ClearAllPools();
                    administration.ExportEntireRepository(exportFileName);
                }
                finally
                {
                    // The finally block removes the wait dialog before any message box, exception
                    // form or rethrown exception.
                    waitdialog.Hide();
                    waitdialog.Dispose();
                    waitdialog = null;
                }

                // The success message is owned by parentForm and shown only when the export
                // returned normally.
                MessageBox.Show(parentForm, "Export " + serverConnection.RepositoryMode.ToString() + "-Repository " +
                    repositoryName + " successfully finished",
                    "Export repository", MessageBoxButtons.OK, MessageBoxIcon.Information);

                return true;
            }
            catch (SqlException ex)
            {
                // SqlException from the size-independent export step is shown to the user and
                // turned into false.
                ShowExceptionForm exceptionForm = new ShowExceptionForm("Export Repository", "Export Repository", ex);
                exceptionForm.ShowDialog(parentForm);
                return false;
            }
            catch (Exception ex)
            {
                // Any other exception whose message starts with the bcp.exe start failure text is
                // wrapped in a new Exception carrying an installation hint, with the original kept
                // as inner exception.
                if (ex.Message.StartsWith("Error in starting bcp.exe: path "))
                {
                    throw new Exception("For exporting a repository an installation of Microsoft SQL Server is required.\n" +
                        "Please install it on this machine from your AlraVia Document Reader install media.", ex);
                }
                // Exceptions with any other message are thrown on to the caller.
                throw ex;
            }
        }


        /// <summary>
        /// Import repository.
        /// </summary>
        /// <param name="exportFileName">Filename of repository to import from.</param>
        /// <param name="parentWindow">Parent window to block during import. Don't use if to import via console.</param>
        /// <param name="selectedServerConnection">Server-connection to import to.</param>
        /// <param name="selectedRepositoryName">Repository to import to.</param>
        /// <returns>Returns TRUE in the case of success otherwise FALSE (a message box is show to guide the user).</returns>
        private static bool ImportRepository(string exportFileName, IWin32Window parentWindow,
            ServerConnection selectedServerConnection, string selectedRepositoryName)
        {
            // The hint states that the import file is read by the SQL Server process on the server
            // host, so that account needs access to the file's path.
            string additionalHintMessage = "If the description states a device error please consider the following:" + Environment.NewLine +
                "- The import runs in the context of the process 'sqlservr.exe' on the server which hosts the SQL-Server." + Environment.NewLine +
                "- The user of this context (in most cases SYSTEM) must have proper access rights to create/write the exportfiles.";

            // The wait text combines the connection's repository mode and the target repository
            // name.
            WaitMessageForm waitdialog = new WaitMessageForm("Import " + selectedServerConnection.RepositoryMode.ToString() + "-Repository to" + selectedRepositoryName + " ...");

            try
            {
                // parentWindow may be null, as the interactive overload passes it; the dialog then
                // has no owner.
                waitdialog.Show(parentWindow);

                string warning = null;
                try
                {
                    // The string-returning overload does the actual import and yields either null
                    // or a schema-version warning.
                    warning = ImportRepository(exportFileName, selectedServerConnection,
                        selectedRepositoryName);
                }
                finally
                {
                    // The finally block closes the wait dialog whether the import returns or
                    // throws, before any result message or exception form.
                    waitdialog.Hide();
                    waitdialog.Dispose();
                    waitdialog = null;
                }

                // A non-null warning is shown instead of the success message, yet the method still
                // returns true, because the data was imported.
                if (warning != null)
                {
                    MessageBox.Show(parentWindow, warning, "Import Repository WARNING",
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                else
                {
                    // The success message is shown without an owner window, unlike the warning box
                    // above it.
                    MessageBox.Show(selectedServerConnection.RepositoryMode.ToString() + "-Repository successfully imported",
                        "Import " + selectedServerConnection.RepositoryMode.ToString() + "-Repository", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }

            }
            catch (SqlException ex)
            {
                // Only SqlException is turned into an exception form and false; other exceptions
                // pass up to the caller, where the public overload may wrap them.
                ShowExceptionWithHintForm exceptionForm = new ShowExceptionWithHintForm("Import Repository", "Import Repository", ex, additionalHintMessage);
                exceptionForm.ShowDialog(parentWindow);
                return false;
            }
            return true;
        }
        /// <summary>
        /// Imports a file into the given repository without any UI and returns null, or a warning
        /// text when the schema version after the import differs from the last known one. Failures
        /// are thrown to the caller; InvalidDataException leads to the conversion path instead.
        /// </summary>
        public static string ImportRepository(string exportFileName,
            ServerConnection selectedServerConnection,
            string selectedRepositoryName)
        {
            // The engine is set up from the selected connection, with the selected repository name
            // as target.
            IEngineV3 engine = new EngineV3();
            engine.Settings.ComputerName = selectedServerConnection.ComputerName;
            engine.Settings.InstanceName = selectedServerConnection.InstanceName;
            engine.Settings.LoginUser = selectedServerConnection.LoginUser;
            engine.Settings.LoginPassword = selectedServerConnection.LoginPassword;
            engine.Settings.RepositoryMode = selectedServerConnection.RepositoryMode;
            engine.Settings.RepositoryName = selectedRepositoryName;
            engine.Settings.DatabaseName = selectedServerConnection.DatabaseName;

            IRepositoryAdministration administration = engine.GetRepositoryAdministration();

            try
            {
                // Pools are cleared so that pooled connections of this process are discarded
                // before the import.
                SqlConnection.ClearAllPools();
                administration.ImportEntireRepository(exportFileName);
            }
            catch (System.IO.InvalidDataException)
            {
                // convert export from 2.2 or 3.0 SCB to 3.5 SCB. Import that
                // temporary repository and export again and import to final repository.
                return ImportRepository35(exportFileName, selectedServerConnection, selectedRepositoryName);
            }
            catch (Exception)
            {
                // First try could fail due to lack of admin rights.
                // Copy export to easily accessable place and retry.
                string tempexportFileName = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\DSPRepositoryImport", Path.GetFileName(exportFileName));
                // A retry happens only when the file is not already at the copy location;
                // otherwise the first failure is passed on to the caller.
                if (tempexportFileName != exportFileName)
                {
                    try
                    {
                        // CreateDirectory does nothing when the folder already exists, so repeated
                        // imports reuse it.
                        Directory.CreateDirectory(Path.GetDirectoryName(tempexportFileName));
                        // The copy overwrites an older file of the same name left in the folder.
                        File.Copy(exportFileName, tempexportFileName, true);
                        // Any exception from this second attempt goes to the caller, including
                        // InvalidDataException, which at this point does not reach the conversion
                        // path.
                        administration.ImportEntireRepository(tempexportFileName);
                    }
                    finally
                    {
                        // The copy is removed whether the retry succeeds or throws. For
                        // "D:\x\main.export" the copy was "<common application
                        // data>\DSPRepositoryImport\main.export".
                        File.Delete(tempexportFileName);
                    }
                }
                else
                {
                    // The bare throw keeps the first failure's stack trace when the file already
                    // was at the copy location.
                    throw;
                }
            }

            string warning = null;
            // The repository's schema version is read after a successful import and compared with
            // the last known version. System.Version compares by value, so equal versions give a
            // null warning.
            Version schemaVersion = administration.GetSchemaVersion();
            if (schemaVersion != administration.GetLastKnownSchemaVersion())
            {
                // The warning has the form "Schema version: expected X actual Y", built from the
                // two Version values.
                warning = "Schema version: expected " + administration.GetLastKnownSchemaVersion().ToString()
                    + " actual " + schemaVersion.ToString();
            }
            return warning;
        }

        /// <summary>
        /// Imports the file through ImportEntireRepository35 into a temporary repository on the
        /// same server and exports that repository to a temporary file. It then imports the file
        /// into the selected repository through the public overload and returns that overload's
        /// warning.
        /// </summary>
        private static string ImportRepository35(string exportFileName,
            ServerConnection selectedServerConnection,
            string selectedRepositoryName)
        {
            // import to temporary repository in 3.5 format
            IEngineV3 engine = new EngineV3();
            engine.Settings.ComputerName = selectedServerConnection.ComputerName;
            engine.Settings.InstanceName = selectedServerConnection.InstanceName;
            engine.Settings.LoginUser = selectedServerConnection.LoginUser;
            engine.Settings.LoginPassword = selectedServerConnection.LoginPassword;
            engine.Settings.RepositoryMode = selectedServerConnection.RepositoryMode;
            // The temporary repository name is built from RepositoryMode.Document and a fixed
            // suffix, not from the connection's mode, so every call uses the same name.
            engine.Settings.RepositoryName = RepositoryMode.Document.ToString() + "Conversion3536";
            engine.Settings.DatabaseName = selectedServerConnection.DatabaseName;

            IRepositoryAdministration administration = engine.GetRepositoryAdministration();

            try
            {
                SqlConnection.ClearAllPools();
                // The file is loaded with the 3.5 import routine into the temporary repository.
                administration.ImportEntireRepository35(exportFileName);
            }
            catch
            {
                // The same retry as in the regular import: copy the file to the common application
                // data folder and try again, unless it already sits there.
                string tempexportFileName = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\DSPRepositoryImport", Path.GetFileName(exportFileName));
                if (tempexportFileName != exportFileName)
                {
                    try
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(tempexportFileName));
                        File.Copy(exportFileName, tempexportFileName, true);
                        // An exception from the retry goes up, and the copy is deleted in the
                        // finally block either way.
                        administration.ImportEntireRepository35(tempexportFileName);
                    }
                    finally
                    {
                        File.Delete(tempexportFileName);
                    }
                }
                else
                {
                    // When the file already was at the copy location, the original exception is
                    // rethrown unchanged.
                    throw;
                }
            }

            // export to temporary SCB 3.6 export
            string temporaryExportFileName = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\DSPRepositoryImport", "temp.export");
            // The temporary export file "temp.export" is deleted in the finally block after the
            // final import, whether that import succeeded or threw. The temporary repository stays
            // on the server.
            try
            {
                // The folder may not exist yet when the 3.5 import succeeded on the first attempt,
                // so it is created here before the export writes into it.
                Directory.CreateDirectory(Path.GetDirectoryName(temporaryExportFileName));

                // A second engine is configured from the first engine's settings, including the
                // temporary repository name and the database name.
                IEngineV3 countEngine = new EngineV3();
                countEngine.Settings.ComputerName = engine.Settings.ComputerName;
                countEngine.Settings.InstanceName = engine.Settings.InstanceName;
                countEngine.Settings.RepositoryName = engine.Settings.RepositoryName;
                countEngine.Settings.LoginUser = engine.Settings.LoginUser;
                countEngine.Settings.LoginPassword = engine.Settings.LoginPassword;
                countEngine.Settings.RepositoryMode = engine.Settings.RepositoryMode;
                countEngine.Settings.DatabaseName = engine.Settings.DatabaseName;

                IRepositoryAdministration countAdministration = countEngine.GetRepositoryAdministration();
                // Writes the contents of the temporary repository into the temporary export file.
                countAdministration.ExportEntireRepository(temporaryExportFileName);
                // Imports the temporary file into the selected repository; the schema check and
                // warning come from that call.
                return ImportRepository(temporaryExportFileName, selectedServerConnection, selectedRepositoryName);
            }
            finally
            {
                File.Delete(temporaryExportFileName);
            }
        }

        /// <summary>
        /// Lets the user pick a target repository for a given export file, confirms the overwrite
        /// and imports through the private overload. The choice is handed back through the ref
        /// parameters serverConnection and repositoryName. The return value is false on cancel or
        /// on a SQL failure during import.
        /// </summary>
        public static bool ImportRepository(RepositoryMode repositoryMode,
            ReadOnlyCollection<ServerConnection> serverConnections,
            ref ServerConnection serverConnection,
            ref string repositoryName,
            string exportFileName, IWin32Window parentWindow, string moduleName)
        {
            #region PreConditions
            // All four reference arguments must be non-null; moduleName and parentWindow are not
            // checked.
            if (serverConnections == null)
            {
                throw new ArgumentNullException("serverConnections");
            }
            if (serverConnection == null)
            {
                throw new ArgumentNullException("serverConnection");
            }
            if (repositoryName == null)
            {
                throw new ArgumentNullException("repositoryName");
            }
            if (exportFileName == null)
            {
                throw new ArgumentNullException("exportFilename");
            }
            #endregion

            // Lets the user select another repository to import to,
            // because the repository is probably already in use.
            SelectRepositoryForm form = new SelectRepositoryForm();
            // The form title names the mode, the module and the repository the module used before,
            // for example "Please select for Document-module 'Reader' a repository to import to
            // (it was Main)".
            form.Text = string.Format("Please select for {0}-module '{1}' a repository to import to (it was {2})",
                    repositoryMode, moduleName, repositoryName);
            form.RepositoryMode = repositoryMode;
            // The form is filled with the available connections and preselects the current
            // connection and repository name.
            form.SetServerConnections(serverConnections);
            form.SelectedServerConnection = serverConnection;
            form.SelectedRepositoryName = repositoryName;

            do
            {
                // Cancelling the selection form returns false and leaves both ref parameters
                // unchanged.
                if (form.ShowDialog() != DialogResult.OK)
                {
                    // Cancelled!
                    return false;
                }
            } while (
                MessageBox.Show(parentWindow,
                "You are about to overwrite an existing Repository. Proceed?", "Import " + repositoryMode.ToString() + "-Repository",
                MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes);

            // The selection is read once after the loop, after the user has confirmed the
            // overwrite.
            ServerConnection selectedRepositoryServerConnection = form.SelectedServerConnection;
            string selectedRepositoryName = form.SelectedRepositoryName;

            try
            {
                // The private overload shows the wait dialog and result message owned by
                // parentWindow, and turns SqlException into false.
                bool result = ImportRepository(exportFileName, parentWindow,
                        selectedRepositoryServerConnection,
                        selectedRepositoryName);

                // The ref parameters are updated whenever the import returns, whether it returned
                // true or false; they keep their old values only on cancel or on an exception.
                serverConnection = selectedRepositoryServerConnection;
                repositoryName = selectedRepositoryName;

                return result;
            }
            catch (Exception ex)
            {
                // A failure to start bcp.exe is wrapped in an Exception with an installation hint,
                // with the original kept as inner exception.
                if (ex.Message.StartsWith("Error in starting bcp.exe: path "))
                {
                    throw new Exception("For importing a repository an installation of Microsoft SQL Server is required.\n" +
                        "Please install it on this machine from your AlraVia Document Reader install media.", ex);
                }
                // Any other exception is thrown on to the caller, and the ref parameters keep
                // their previous values.
                throw ex;
            }
        }
    }
}

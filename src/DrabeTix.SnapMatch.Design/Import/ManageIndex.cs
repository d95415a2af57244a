/*
 * Lets the user choose import settings, previews the columns and replace strings the engine
 * derives from them, and then builds the index by running an external importer process. Setting
 * Parameters subscribes to the import settings' PropertyChanged, so that edits to the file,
 * format, connection or query settings re-run EnableCreateIndexButton. That method asks a new
 * engine for core parameters and fills the column and replace-list views. Create Index writes both
 * parameter sets to XML files and runs SnapMatchImporter.exe while its standard output drives the
 * Progress control. It then deletes the files and copies the core parameters back into Parameters.
 * Parameters must be set before the dialog is used, because the handlers dereference it.
 */
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.SnapMatch.Core;
using DrabeTix.SnapMatch.Engine;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace DrabeTix.SnapMatch.Design.Import
{
    public partial class ManageIndex : Form
    {
        /// <summary>
        /// Import settings control, docked to fill the file import tab page.
        /// </summary>
        Import importFromFile;
        /// <summary>
        /// Created once with the form; shown in place of the tab control while the importer runs.
        /// </summary>
        Progress progress = new Progress();
        ITrace tr;
        Parameters parameters;
        /// <summary>
        /// Filled by EnableCreateIndexButton from the engine, then saved for the importer and
        /// copied back into Parameters.CoreParameters after a successful run; null until a check
        /// succeeds.
        /// </summary>
        CoreParameters coreParameters;
        /// <summary>
        /// Replaced on every check that passes the file or SQL Server test.
        /// </summary>
        Engine.Engine importEngine;

        /// <summary>
        /// Create dialog
        /// </summary>
        public ManageIndex()
        {
            InitializeComponent();

            importFromFile = new Import();
            importFromFile.Dock = DockStyle.Fill;
            tabPageFileImport.Controls.Add(importFromFile);

            tr = TraceManager.GetTracer(GetType());
        }

        /// <summary>
        /// Gets and sets the parameters for this dialog
        /// </summary>
        public Parameters Parameters
        {
            get { return parameters; }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("Parameters");
                // Detach from the previous settings object first, so that changes to it no longer
                // re-run the check; ImportParameters must be a FileImportParameters or the cast
                // throws.
                if (parameters != null)
                {
                    FileImportParameters importParameters = (FileImportParameters)parameters.ImportParameters;
                    importParameters.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(ImportParameters_PropertyChanged);
                }
                parameters = value;
                bindingSourceParameters.DataSource = parameters;
                importFromFile.ImportParameters = parameters.ImportParameters;
                FileImportParameters importParameters2 = (FileImportParameters)parameters.ImportParameters;
                importParameters2.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(ImportParameters_PropertyChanged);
                // Checks the new settings right away, so the button and previews match them before
                // any property changes.
                EnableCreateIndexButton(false);
            }
        }
        void ImportParameters_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only these setting names trigger a new check; other property changes leave the
            // previewed columns and replace strings unchanged.
            if (e.PropertyName == "ImportFileName" ||
                e.PropertyName == "CodePage" ||
                e.PropertyName == "Separator" ||
                e.PropertyName == "TextDelimiter" ||
                e.PropertyName == "ConnectionString" ||
                e.PropertyName == "SelectStatement")
            {
                EnableCreateIndexButton(true);
            }
        }

        /// <summary>
        /// Fired when create index dialog is started
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void buttonCreateIndex_Click(object sender, EventArgs e)
        {
            try
            {
                // Shows the progress view in the same panel as the tabs; the catch block restores
                // the tabs.
                tabControlManageIndex.Visible = false;
                panelTabArea.Controls.Add(progress);
                progress.Dock = DockStyle.Fill;

                //The following lines are necessary, to avoid exceptions if the thread tries to update
                //the progress
                Control.CheckForIllegalCrossThreadCalls = false;

                // Blocks until the importer exits; its output callback runs on another thread and
                // sets progress from there, which is why the cross-thread check is turned off just
                // above.
                ImportData(parameters, coreParameters);
                // Runs only after a zero exit code; coreParameters holds the Columns and
                // ReplaceStrings objects bound to the two preview views.
                coreParameters.CopyTo(Parameters.CoreParameters);
                MessageBox.Show("SnapMatch Index created successfully.", "DrabeTix SnapMatch", MessageBoxButtons.OK);
                Close();
            }
            catch (SnapMatchException ex)
            {
                // Only SnapMatchException, including the nonzero exit code from ImportData,
                // restores the tabs and reports the error; other exception types propagate with
                // the progress view still shown.
                panelTabArea.Controls.Remove(progress);
                tabControlManageIndex.Visible = true;
                tr.WriteError(ex.Message, ex);
                MessageBox.Show(ex.Message, "DrabeTix SnapMatch", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        void buttonCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Import the data according to the settings in parameters.ImportParameters into the serachTableName table.
        /// </summary>
        /// <param name="parameters"></param>
        /// <param name="coreParameters"></param>
        void ImportData(Parameters parameters, CoreParameters coreParameters)
        {
            // The importer is expected in the same directory as this assembly.
            string importerPath = Path.Combine(GetAssemblyDir(), "SnapMatchImporter.exe");
            // Names come from BasePath plus ModuleName, for example ModuleName "Customer" gives
            // CustomerParameters.xml and CustomerCoreParameters.xml; only the first path is passed
            // to the importer, in quotes so spaces survive.
            string parameterPath = Path.Combine(parameters.BasePath, parameters.ModuleName + "Parameters.xml");
            string coreParameterPath = Path.Combine(parameters.BasePath, parameters.ModuleName + "CoreParameters.xml");

            // save parameter files
            SaveParameters(parameters, parameterPath);
            // Both files are written before the process starts, so the importer can read them at
            // launch.
            SaveParameters(coreParameters, coreParameterPath);

            // start the external process to do the importing
            int exitCode = SpawnProcessSynchronous(importerPath, "\"" + parameterPath + "\"", delegate(object sender, DataReceivedEventArgs eventArgs)
            {
                // Importer output lines are parsed by prefix: "Step: Loading" sets the label to
                // "Loading", and "Complete%: 42" sets the bar to 42; other lines are ignored.
                if (!string.IsNullOrEmpty(eventArgs.Data))
                {
                    if (eventArgs.Data.StartsWith("Step"))
                    {
                        progress.Label = eventArgs.Data.Replace("Step: ", "");
                    }
                    else if (eventArgs.Data.StartsWith("Complete%"))
                    {
                        progress.Value = Convert.ToInt32(eventArgs.Data.Replace("Complete%: ", ""));
                    }
                }
            });
            
            // remove parameter files
            File.Delete(parameterPath);
            // The files are deleted before the exit code is checked, so a failed run removes them
            // too.
            File.Delete(coreParameterPath);

            // A nonzero exit code becomes a SnapMatchException, which the Create Index handler
            // shows to the user.
            if (exitCode != 0)
                throw new SnapMatchException("SnapMatchImporter failed with exit code " + exitCode + ".");
        }

        /// <summary>
        /// Starts the program without the shell and with no window, redirecting standard output.
        /// When a handler is given, it is attached before BeginOutputReadLine so that no line is
        /// missed. The parameterless WaitForExit then blocks until the process ends and its
        /// redirected output has been handled. The working directory is the assembly directory, or
        /// an empty string if that is null.
        /// </summary>
        static int SpawnProcessSynchronous(string fileName, string args, DataReceivedEventHandler OutputDataReceivedDelegate)
        {
            int exitCode = 0;
            System.Diagnostics.ProcessStartInfo psi = new System.Diagnostics.ProcessStartInfo
            {
                FileName = fileName,
                WorkingDirectory = GetAssemblyDir() ?? "",
                WindowStyle = ProcessWindowStyle.Hidden,
                UseShellExecute = false,
                RedirectStandardOutput = true,
                CreateNoWindow = true,
                Arguments = args
            };
            using (System.Diagnostics.Process p = System.Diagnostics.Process.Start(psi))
            {
                if (OutputDataReceivedDelegate != null)
                {
                    p.OutputDataReceived += OutputDataReceivedDelegate;
                    p.BeginOutputReadLine();

                }
                p.WaitForExit();

                exitCode = p.ExitCode;
            }

            return exitCode;
        }

        /// <summary>
        /// Sets create index button state Enable or Disable.
        /// </summary>
        void EnableCreateIndexButton(bool showMessageBox)
        {
            // Enabled when the import file name is set and the file exists, or when the import
            // type is SqlServer regardless of file; for example, a missing CSV path disables the
            // button.
            bool enable = (((FileImportParameters)parameters.ImportParameters).ImportFileName != null &&
                File.Exists(((FileImportParameters)parameters.ImportParameters).ImportFileName)) ||
                parameters.ImportParameters.ImportType == ImportTypes.SqlServer;

            // Clears any error from the previous check before a new one.
            textBoxError.Text = "";
            if (enable)
            {
                importEngine = Engine.Engine.CreateEngine(parameters);
                try
                {
                    // Core parameters come from the engine's import data interface; the views
                    // receive the same Columns and ReplaceStrings objects.
                    coreParameters = importEngine.GetImportDataInterface().GetCoreParameters();
                    showColumns.Columns = coreParameters.Columns;
                    showReplaceList.ReplaceStrings = coreParameters.ReplaceStrings;
                }
                catch (SnapMatchException ex)
                {
                    // On failure the button stays disabled, the message appears in the red error
                    // box and both previews are emptied.
                    enable = false;
                    tr.WriteError(ex.Message, ex);
                    textBoxError.Text = ex.Message;
                    showColumns.Clear();
                    showReplaceList.Clear();
                }
            }
            // The previews and the button always share one enabled state.
            showReplaceList.Enabled = showColumns.Enabled = buttonCreateIndex.Enabled = enable;
        }

        /// <summary>
        /// Serializes with the static type T, so SaveParameters(coreParameters, ...) uses
        /// typeof(CoreParameters); FileMode.Create overwrites an existing file.
        /// </summary>
        static void SaveParameters<T>(T parameters, string path)
        {
            using (FileStream serializationStream = new FileStream(path, FileMode.Create, FileAccess.Write))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(T));
                serializer.Serialize(serializationStream, parameters);
            }
        }

        /// <summary>
        /// Detaches the settings handler before closing. This method hides Form.Close, so a call
        /// through a Form-typed reference goes straight to Form.Close and skips the detach.
        /// </summary>
        void Close()
        {
            if (parameters != null)
            {
                FileImportParameters importParameters = (FileImportParameters)parameters.ImportParameters;
                importParameters.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(ImportParameters_PropertyChanged);
            }

            base.Close();
        }

        /// <summary>
        /// Directory of the executing assembly, used both to locate the importer and as its working
        /// directory.
        /// </summary>
        static string GetAssemblyDir()
        {
            string dir = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
            return dir;
        }

    }
}

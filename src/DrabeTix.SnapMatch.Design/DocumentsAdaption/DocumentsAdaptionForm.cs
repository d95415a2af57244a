/*
 * Lets the user gather document files into a list and, on OK, hands them to an adaption interface
 * built by the engine, which imports them through the runtime passed to OpenDialog. OpenDialog
 * subscribes to the runtime's events only while the modal dialog is shown. Each single-run result
 * is passed to AdaptDocuments, and the run-finished event calls Save and switches the form into
 * its finished state. Both handlers move onto the UI thread with Invoke, and both use the adaption
 * interface that only the OK handler creates, so they expect OK to have started the import first.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Forms;

using DrabeTix.Diagnostics.Tracing;
using DrabeTix.SnapMatch.Engine;
using DrabeTix.SnapMatch.Core;

namespace DrabeTix.SnapMatch.Design.DocumentsAdaption
    {
    /// <summary>
    /// Form Documents for analyse and adaption
    /// </summary>
    public partial class DocumentsAdaptionForm : Form
        {

        /// <summary>
        /// Tracer used to log errors in the event handlers and the file dialog.
        /// </summary>
        ITrace tr;

        /// <summary>
        /// parameters
        /// </summary>
        Parameters parameters;

        /// <summary>
        /// Runtime
        /// </summary>
        IRuntime runtime;

        /// <summary>
        /// Interface to adapt to input documents
        /// </summary>
        IAdaptionToDocuments adaptionToDocuments;

        /// <summary>
        /// set selected files
        /// </summary>
        string[] selectedFiles;


        /// <summary>
        /// Create a new documents adaption form
        /// </summary>
        public DocumentsAdaptionForm()
            {
            InitializeComponent();
            // GetType returns the runtime type, so a derived form logs under its own type.
            tr = TraceManager.GetTracer(this.GetType());
            }

        /// <summary>
        /// Get/set parameters
        /// </summary>
        public Parameters Parameters
            {
            set
                {
                // The file dialog reads DocumentsAdaptionSourcePath from this object and writes
                // back the folder chosen, and the OK handler builds the engine from it, so it must
                // be set before either button is used.
                parameters = value;
                }
            get
                {
                return parameters;
                }
            }

        /// <summary>
        /// Open dialog
        /// </summary>
        /// <returns></returns>
        public DialogResult OpenDialog(IRuntime runtime)
            {
            this.runtime = runtime;
            // A null runtime is allowed; then no events are subscribed and none are removed
            // afterwards.
            if (runtime != null)
                {
                runtime.RunFinished += runtime_RunFinished;
                runtime.SingleRunFinished += runtime_SingleRunFinished;
                }

            // Brings the label and the OK button's enabled state in line with the list before the
            // form appears.
            UpdateSelectedFiles();

            DialogResult dialogResult = ShowDialog();

            // Unsubscribing after ShowDialog returns keeps the runtime from calling into this form
            // once it is closed.
            if (runtime != null)
                {
                runtime.RunFinished -= runtime_RunFinished;
                runtime.SingleRunFinished -= runtime_SingleRunFinished;
                }

            return dialogResult;
            }

        /// <summary>
        /// update count selected files
        /// </summary>
        private void UpdateSelectedFiles()
            {
            // With 3 items this shows "3 files to adapt to."; OK stays disabled while the list is
            // empty.
            labelSelectFiles.Text = String.Format(CultureInfo.InvariantCulture,"{0} files to adapt to.", listViewSelectedFiles.Items.Count);
            buttonOK.Enabled = listViewSelectedFiles.Items.Count > 0;
            }


        /// <summary>
        /// adapt to document
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void runtime_SingleRunFinished(object sender, RunEventArgs e)
            {
            if (InvokeRequired)
                {
                // Re-enters this handler on the UI thread with the same arguments; the return
                // keeps it from running a second time on the calling thread.
                Invoke(new EventHandler<RunEventArgs>(runtime_SingleRunFinished),new object[] { sender, e });
                return;
                }

            // Results with errors are logged and not passed to the adaption.
            if (e.ContainsError)
                {
                tr.WriteError("Document result for contains errors.");
                return;
                }

            // Exceptions are logged here instead of escaping the event handler.
            try
                {
                // start document adaption
                adaptionToDocuments.AdaptDocuments(e.RuntimeDocuments.Values);
                }
            catch (Exception ex)
                {
                tr.WriteError("Exception in adapt to a document.", ex);
                }
            }


        /// <summary>
        /// Save adaption when the run has finished
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void runtime_RunFinished(object sender, EventArgs e)
            {
            // Runner for update data
            if (InvokeRequired)
                {
                Invoke(new EventHandler<RunEventArgs>(runtime_RunFinished), new object[] { sender, e });
                return;
                }


            try
                {
                // Only SnapMatchException is caught and shown; the form still switches to its
                // finished state afterwards.
                adaptionToDocuments.Save();
                }
            catch (SnapMatchException ex)
                {
                MessageBox.Show(ex.Message, "DrabeTix SnapMatch", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }

            // The count comes from selectedFiles, which the OK handler rebuilt from the list.
            labelSelectFiles.Text = String.Format(CultureInfo.InvariantCulture, "Adapted to {0} Documents successfully.", selectedFiles.Length);

            // Cancel becomes the way out: relabelled and re-enabled, since the OK handler disabled
            // it and hid OK.
            buttonCancel.Text = "&Close";
            buttonAddFiles.Enabled = false;
            buttonClearFiles.Enabled = false;
            buttonCancel.Enabled = true;
            }


        /// <summary>
        /// Select Input files for adaption
        /// </summary>
        private void buttonSelectFiles_Click(object sender, EventArgs e)
            {
            // The current directory is saved and restored in the finally block, so showing the
            // file dialog leaves it as it was.
            string oldCurrentDirectory = Environment.CurrentDirectory;

            OpenFileDialog dlg = new OpenFileDialog();
            // Opens in the folder remembered from the previous selection, if any.
            if (parameters.DocumentsAdaptionSourcePath != null)
                {
                dlg.InitialDirectory = parameters.DocumentsAdaptionSourcePath;
                }
            dlg.Multiselect = true;
            dlg.Title = "Select typical Documents processed in your Application (should be more than 1000)";
            dlg.Filter = "Image files (*.tif;*.pdf;*.jpg;*.jpeg;*.bmp;*.tiff)|*.tif;*.pdf;*.jpg;*.jpeg;*.bmp;*.tiff|" +
                "TIF files (*.tif)|*.tif|PDF Files (*.pdf)|*.pdf|JPEG Files (*.jpg;*.jpeg)|*.jpg;*.jpeg|Document files (*.data;*.xml)|*.data;*.xml|All files (*.*)|*.*";
            dlg.RestoreDirectory = true;

            // Defaults to Cancel, so if the dialog cannot be shown the list stays unchanged.
            DialogResult result = DialogResult.Cancel;

            try
                {
                result = dlg.ShowDialog();
                }
            catch (InvalidOperationException ex)
                {
                tr.WriteError("Error in selecting files.", ex);
                MessageBox.Show(ex.Message, "DrabeTix SnapMatch");
                }
            finally
                {
                Environment.CurrentDirectory = oldCurrentDirectory;
                }


            if (result == DialogResult.OK)
                {
                // Remembers the folder of dlg.FileName for the next time the dialog opens.
                parameters.DocumentsAdaptionSourcePath = Path.GetDirectoryName(dlg.FileName);
                selectedFiles = dlg.FileNames;

                foreach (string item in dlg.FileNames)
                    {
                    // The full path serves as both key and text, so picking a file already in the
                    // list adds no second entry.
                    if (!listViewSelectedFiles.Items.ContainsKey(item))
                        {
                        listViewSelectedFiles.Items.Add(item, item, 0);
                        }
                    }

                UpdateSelectedFiles();
                }
            }



        /// <summary>
        /// Start processing files
        /// </summary>
        private void buttonOK_Click(object sender, EventArgs e)
            {
            if (buttonOK.Text == "&Close")
                {
                Close();
                }

            // Rebuilt from the list keys in list order, so it holds files from every Add click
            // since the last Clear.
            selectedFiles = new string[listViewSelectedFiles.Items.Count];
            for (int i = 0; i < selectedFiles.Length; i++)
                {
                selectedFiles[i] = listViewSelectedFiles.Items[i].Name;
                }

            // A new engine and adaption interface are created from the current parameters on each
            // OK click.
            this.adaptionToDocuments = Engine.Engine.CreateEngine(parameters).GetAdaptionToDocumentsInterface();

            // While the import runs, OK is hidden and Cancel disabled; runtime_RunFinished enables
            // Cancel again.
            buttonOK.Visible = false;
            buttonCancel.Enabled = false;

            // Results come back through the runtime events subscribed in OpenDialog.
            try
                {
                //start import documents into datamodel
                adaptionToDocuments.StartImport(runtime, selectedFiles);
                // runner informs when import is completed -> runtime_RunFinished

                }
            catch (Exception ex)
                {
                MessageBox.Show(String.Format(CultureInfo.InvariantCulture, "Exception in run Documents: {0}", ex.Message), "DrabeTix SnapMatch", MessageBoxButtons.OK, MessageBoxIcon.Error);
                tr.WriteError("Exception in run Documents", ex);
                // On failure the controls are restored so the user can retry or close the form.
                this.ControlBox = true;
                buttonOK.Visible = true;
                buttonCancel.Enabled = true;
                }
            }

        /// <summary>
        /// Cancel dialog
        /// </summary>
        private void buttonCancel_Click(object sender, EventArgs e)
            {
            Close();
            }

        /// <summary>
        /// Adapt col width
        /// </summary>
        private void listViewSelectedFiles_SizeChanged(object sender, EventArgs e)
            {
            // The column follows the list's width minus 4 pixels, e.g. a 400-pixel list gives a
            // 396-pixel column.
            columnHeaderFileName.Width = listViewSelectedFiles.Width - 4;
            }

        /// <summary>
        /// Clear selected files
        /// </summary>
        private void buttonClearFiles_Click(object sender, EventArgs e)
            {
            // Emptying the list also disables OK through UpdateSelectedFiles.
            listViewSelectedFiles.Items.Clear();
            UpdateSelectedFiles();
            }


        }
    }

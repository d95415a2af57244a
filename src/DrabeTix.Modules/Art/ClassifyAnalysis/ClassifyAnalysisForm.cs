/*
 * Shows the ART clustering result for a set of training documents and cleans up the engine's
 * repository when the form is closed. Shown starts a background worker that builds a
 * ClusteringAction behind a progress dialog. On completion the result goes to the ClusterView;
 * with ClusteringParameters present it is also exported silently and the form closes itself.
 * Closing never disposes the form: FormClosing cancels and runs a second worker that may remove
 * the samples trained during clustering, and that worker's completion hides the form.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using DrabeTix.Act.Design.Training;
using DrabeTix.Runtime.Design;

namespace DrabeTix.Modules.Art.ClassifyAnalysis
{
    public partial class ClassifyAnalysisForm : Form
    {
        /// <summary>
        /// When not null, the form runs unattended: the result is exported to ResultDirectory, and
        /// inserted samples are removed on close without asking.
        /// </summary>
        ClusteringParameters clusteringParameters;

        /// <summary>
        /// Set on the worker thread in backgroundWorker_DoWork and read by the later handlers; it
        /// is null again after cleanup, which makes the next close hide the form at once.
        /// </summary>
        ClusteringAction clusterer;
        Cursor startCursor;

        public ClassifyAnalysisForm(ClusteringParameters clusteringParameters)
        {
            InitializeComponent();
            this.clusteringParameters = clusteringParameters;
        }

        public ActTrainResources ActTrainResources { get; set; }
        public IClusterEngine ArtTransformerEngine { get; set; }

        void ClassifyAnalysisForm_Shown(object sender, EventArgs e)
        {
            // Saved so the completion handlers can restore the cursor that was active before the
            // wait cursor.
            this.startCursor = this.Cursor;
            this.Cursor = Cursors.WaitCursor;
            this.backgroundWorker.RunWorkerAsync();
        }

        private void backgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            ProgressDialog newProgressDialog = new ProgressDialog();
            newProgressDialog.Caption = "Clustering Documents";
            // The action receives the progress dialog through its constructor and no call here
            // starts it, so the clustering work depends on what the dialog does when shown.
            this.clusterer = new ClusteringAction(this.ActTrainResources, this.ArtTransformerEngine, newProgressDialog);
            newProgressDialog.ShowDialog();

        }

        private void backgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            this.clusterView.ShowClusterer(this.clusterer);
            this.Cursor = startCursor;

            if (this.clusteringParameters != null)
            {
                // Silent export skips the 'Export done' message; Close then goes through
                // FormClosing, which starts the cleanup worker.
                this.clusterer.ExportToDirectory(this.clusteringParameters.ResultDirectory, true);
                this.Close();
            }
        }

        /// <summary>
        /// Closing is always cancelled here; the form is hidden by the cleanup worker's completion
        /// handler instead, or at once when there is no clusterer.
        /// </summary>
        private void ClassifyAnalysisForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (this.clusterer != null)
            {
                if (!this.backgroundWorkerRemoveAllInsertedCenters.IsBusy)
                    this.backgroundWorkerRemoveAllInsertedCenters.RunWorkerAsync();
            }
            else
            {
                this.Hide();
            }
            e.Cancel = true;
        }

        private void backgroundWorkerRemoveAllUnusedCenters_DoWork(object sender, DoWorkEventArgs e)
        {
        }

        private void backgroundWorkerRemoveAllUnusedCenters_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            this.clusterer = null;
            this.Cursor = startCursor;
            this.Hide();
        }

        private void backgroundWorkerRemoveAllInsertedCenters_DoWork(object sender, DoWorkEventArgs e)
        {
            if (this.clusterer != null)
            {
                // True when any center was trained into the engine during this clustering run
                // rather than found there already.
                bool newSamplesInRepository = this.clusterer.RepositoryWasModified();
                if (newSamplesInRepository)
                {
                    // Only an interactive session asks, with No as the default button; with
                    // ClusteringParameters set, the new samples are always removed.
                    if (this.clusteringParameters == null)
                    {
                        DialogResult answer = MessageBox.Show("New samples were added to the repository. Do you want to keep them?", "DrabeTix ART", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
                        if (answer == DialogResult.Yes)
                        {
                            // The user wants to keep all new samples in repository, so retain them.
                            return;
                        }
                    }
                    // Now remove all new samples.
                    this.clusterer.RemoveAllInsertedCenters();
                }
            }
        }

        private void backgroundWorkerRemoveAllInsertedCenters_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            this.clusterer = null;
            this.Cursor = startCursor;
            this.Hide();
        }

        private void btnExport_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog();
            folderBrowserDialog.Description = "Please select the location to which the clusters will be exported.";
            DialogResult result = folderBrowserDialog.ShowDialog();
            if (result == DialogResult.OK)
                this.clusterer.ExportToDirectory(folderBrowserDialog.SelectedPath, false);
        }
    }
}

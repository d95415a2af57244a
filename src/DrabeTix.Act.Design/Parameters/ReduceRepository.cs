/*
 * Dialog that runs a repository-size reduction on an ActEngine as soon as it is shown. It streams
 * each reduction step into a log box, then shows sample counts and costs before and after removing
 * the samples found. SetEngine must be called before the form is shown, because the Shown handler
 * uses the reducer that SetEngine creates. On OK, after confirmation, the engine deletes those
 * samples and finishes training.
 */
using System;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Windows.Forms;
using DrabeTix.Act.Engine;
using DrabeTix.Diagnostics.Tracing;

namespace DrabeTix.Act.Design.Parameters
{
[System.Diagnostics.DebuggerStepThrough()]
    public partial class ReduceRepository : Form
    {
        static readonly ITrace tr = TraceManager.GetTracer(typeof(ReduceRepository));
        private ActEngine engine;
        // this is the class, wich computes, wich samples can be deleted from given samples
        // without lowering the recognition rate
        private RepositorySizeReducer repositorySizeReducer;
        /// <summary>
        /// Captured once in SetEngine, so the reduced count shown later is measured against the
        /// size before any deletion.
        /// </summary>
        private int originalSampleCount;

        #region Public Methods
        public ReduceRepository()
        {
            InitializeComponent();
        }

        public void SetEngine(ActEngine engine)
        {
            this.engine = engine;
            this.originalSampleCount = engine.NoOfDocuments;
            this.textBoxOriginalSampleCount.Text = this.originalSampleCount.ToString();
            this.repositorySizeReducer = new RepositorySizeReducer(engine);
            // Subscribed here so that each step is logged while DetermineSamplesToDelete runs.
            this.repositorySizeReducer.ReduceStepPerformed += new EventHandler<CancelEventArgs>(reduceRepositorySize_ReduceStepPerformed);
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Appends only the newest protocol entry, relying on the reducer adding it before raising
        /// the event; Refresh repaints the box at once, since the reduction is called synchronously
        /// from the Shown handler.
        /// </summary>
        void reduceRepositorySize_ReduceStepPerformed(object sender, CancelEventArgs e)
        {
            this.textBoxProtocoll.AppendText(this.repositorySizeReducer.ReduceProtocoll[this.repositorySizeReducer.ReduceProtocoll.Count - 1] + Environment.NewLine);
            this.textBoxProtocoll.Refresh();
        }
        #endregion

        #region Events
        private void ReduceRepository_Shown(object sender, EventArgs e)
        {
            // Paints the form before the blocking computation starts.
            this.Refresh();
            // this is the main function of computiong
            int countCandidates = 10;

            // Runs to completion before any result box is filled; 10 is the candidate count passed
            // to the reducer.
            this.repositorySizeReducer.DetermineSamplesToDelete(countCandidates);

            this.textBoxOriginalCosts.Text = this.repositorySizeReducer.OriginalTotalCosts.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture);
            this.textBoxSampleCosts.Text = this.repositorySizeReducer.SamplesTotalCosts.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture);
            this.textBoxDeletedSampleCosts.Text = this.repositorySizeReducer.CandidatesTotalCosts.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture);
            // Reduced costs are the remaining samples' costs plus the candidates' costs, and the
            // difference subtracts the original total; with 12.5 + 3.25 against 14 the boxes show
            // 15.75 and 1.75, always two decimals in the invariant culture.
            this.textBoxReducedCosts.Text = (this.repositorySizeReducer.SamplesTotalCosts + this.repositorySizeReducer.CandidatesTotalCosts).ToString("0.00", System.Globalization.CultureInfo.InvariantCulture);
            this.textBoxCostDifference.Text = (this.repositorySizeReducer.SamplesTotalCosts + this.repositorySizeReducer.CandidatesTotalCosts - this.repositorySizeReducer.OriginalTotalCosts).ToString("0.00", System.Globalization.CultureInfo.InvariantCulture);
            this.textBoxSampleToDeleteCount.Text = this.repositorySizeReducer.DeactivatedSampleIds.Count.ToString("0", System.Globalization.CultureInfo.InvariantCulture);
            this.textBoxReducedSampleCount.Text = (this.originalSampleCount - this.repositorySizeReducer.DeactivatedSampleIds.Count).ToString("0", System.Globalization.CultureInfo.InvariantCulture);

        }
        /// <summary>
        /// With nothing to delete the dialog just closes. Cancel keeps it open, No closes without
        /// deleting, and Yes deletes and retrains before closing; a read-only repository or SQL
        /// error is reported and leaves the dialog open.
        /// </summary>
        private void buttonOK_Click(object sender, EventArgs e)
        {
            if (this.repositorySizeReducer.DeactivatedSampleIds.Count > 0)
            {
                switch (MessageBox.Show("Remove the determined Samples?", "DrabeTix ACT", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question))
                {
                    case DialogResult.Cancel:
                        return;
                    case DialogResult.Yes:
                        try
                        {
                            Cursor.Current = Cursors.WaitCursor;
                            // The classifier is flagged as needed before the deletion, and
                            // FinishTraining runs only after the deletion succeeded.
                            engine.SetClassifierNeeded(true);
                            this.engine.DeleteDocuments(this.repositorySizeReducer.DeactivatedSampleIds.ToArray());
                            this.engine.FinishTraining();
                        }
                        catch (RepositoryIsReadOnlyException repoEx)
                        {
                            tr.WriteError(repoEx.Message, repoEx);
                            MessageBox.Show(repoEx.Message, "DrabeTix ACT");
                            return;
                        }
                        catch (SqlException sqlEx)
                        {
                            tr.WriteError("Could not delete selected document(s).", sqlEx);
                            MessageBox.Show("Could not delete selected document(s). Reason:" + Environment.NewLine + sqlEx.Message, "DrabeTix ACT", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return;
                        }
                        finally
                        {
                            // Restores the cursor on success and after both handled failures.
                            Cursor.Current = Cursors.Default;
                        }
                        break;
                }
            }
            this.Close();

        }
        private void buttonCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }
        #endregion
    }

/// <summary>
/// Carries one string, fixed at construction, as event data.
/// </summary>
[System.Diagnostics.DebuggerStepThrough()]
    public class StringEventArgs : EventArgs
    {
        private string value;

        public StringEventArgs(string value)
        {
            this.value = value;
        }

        public string Value
        {
            get { return this.value; }
        }
    }
}

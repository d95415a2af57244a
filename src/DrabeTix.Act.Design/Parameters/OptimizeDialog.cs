/*
 * A modal dialog that evaluates a set of parameter tries against an engine's analysis and lets the
 * user apply one of them to the engine's parameters. Show stores the engine, copies its cost
 * factor onto the track bar and hands the parameters and document results to an Optimize instance
 * before opening modally. The Shown handler then sizes the page limit and starts a first run. A
 * run builds the tries, lists them, and computes each try's minimal costs on a BackgroundWorker,
 * whose progress and completion events refresh the lists on the UI thread. The settings handlers
 * push page limit, classifier modes, cost factor and OCR options into that one Optimize instance,
 * which the lists, buttons and worker all read.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

using DrabeTix.Act.Core;
using DrabeTix.Act.Engine;

namespace DrabeTix.Act.Design.Parameters
{
	public class OptimizeDialog : Form
	{
		/// <summary>
		/// Created in code rather than in InitializeComponent. ChangeUIForProgress and
		/// ChangeUIForButtons switch it together with the designer buttons.
		/// </summary>
		private Button buttonDefault;

		/// <summary>
		/// InitializeComponent must run first because it creates every control used below. Handlers
		/// are attached before the initial values are set, so those assignments reach optimize
		/// through the handlers.
		/// </summary>
		public OptimizeDialog()
		{
			// initialize UI

			InitializeComponent();
			
			// Placed left of buttonAdvanced in panelButtons and anchored bottom right like the
			// other buttons, so the row keeps its spacing when the form is resized.
			buttonDefault = new Button();
			buttonDefault.Anchor	= AnchorStyles.Bottom | AnchorStyles.Right;
			// Enabled only when a run ends, through ChangeUIForButtons.
			buttonDefault.Enabled	= false;
			buttonDefault.Name	  = "buttonDefault";
			buttonDefault.Location  = new Point(284,5);
			buttonDefault.Size	  = new Size(120,23);
			buttonDefault.Text	  = "Reset to default";	
			buttonDefault.TabIndex  = 0;
			buttonDefault.UseVisualStyleBackColor = true;
			buttonDefault.Click += new EventHandler(buttonDefault_Click);
			panelButtons.Controls.Add(buttonDefault);
			
			// connect to event(s)

			checkBoxTryOcrQualityThresholds.CheckedChanged += new EventHandler(checkBoxTryOcrQualityThresholds_CheckedChanged);
			textBoxPoorOcrQualityClassName.TextChanged += new EventHandler(textBoxPoorOcrQualityClassName_TextChanged);

			// process dialog load

			this.Shown += new EventHandler(OptimizeDialog_Shown);
			
			// disable tuned if function not supported...
			if (Configuration.DiagnoseSetting("TunedClassifierSetting") == null)
			{
				// The check box is only hidden. Its CheckedChanged handler then never fires, so
				// optimize.TryTuned keeps whatever value Optimize starts with.
				this.checkBoxTryTuned.Visible = false;
				// The column is set to zero width rather than removed, so every sub-item ShowTries
				// writes stays at the same column position.
				this.columnHeaderTuned.Width = 0;
			}

			// disable ocr quality thresholds if function not supported...
			if (Configuration.DiagnoseSetting("PoorOcrQuality") == null)
			{
				// These controls are only hidden. Setting the text box's Text further down still
				// raises TextChanged, so optimize still receives the class name.
				labelPoorOcrQualityClassName.Visible = 
				textBoxPoorOcrQualityClassName.Visible =
				checkBoxTryOcrQualityThresholds.Visible = false;
				// The width is zeroed for the same reason: ShowTries always writes this column.
				this.columnHeaderOcrQualityThreshold.Width = 0;
			}

            // These handlers are attached here. The worker's handlers are attached inside
            // InitializeComponent instead.
            this.buttonCancel.Click += new EventHandler(buttonCancel_Click);
            this.buttonOK.Click += new EventHandler(buttonOK_Click);
            this.buttonRun.Click += new EventHandler(buttonRun_Click);
            this.comboBoxClassifierModes.SelectedIndexChanged += new EventHandler(comboBoxClassifierModes_SelectedIndexChanged);
            this.numericUpDownUsedPages.ValueChanged += new EventHandler(numericUpDownUsedPages_ValueChanged);
            this.listViewResults.ItemChecked += new ItemCheckedEventHandler(listViewResults_ItemChecked);
            this.listViewResults.SelectedIndexChanged += new EventHandler(listViewResults_SelectedIndexChanged);
            this.checkBoxTryTuned.CheckedChanged += new EventHandler(checkBoxTryTuned_CheckedChanged);
            this.trackBarCosts.Scroll += new EventHandler(trackBarCosts_Scroll);
            this.buttonAdvanced.Click += new EventHandler(buttonAdvanced_Click);
            this.buttonStop.Click += new EventHandler(buttonStop_Click);

            // Both handlers are wired above, so this raises TextChanged. That enables the OCR
            // checkbox and passes the name to optimize.
            this.textBoxPoorOcrQualityClassName.Text = "PoorOcrQuality";
            // At this point the track bar still holds its designer value 20, so the box shows
            // "2.00" until Show sets the engine's factor.
            this.textBoxCosts.Text = this.CostFactor.ToString("0.00");
            // This raises SelectedIndexChanged, which already sends the chosen modes to optimize.
            this.comboBoxClassifierModes.SelectedIndex = 0;
            // Neither the track bar nor the page control raises an event during construction; the
            // page control already holds its designer value 1. Both values are therefore passed to
            // optimize explicitly.
            this.optimize.CostFactor = CostFactor;
            this.optimize.MaximalUsedPages = MaximalUsedPages;
            this.optimize.ClassifierModesToTest = ClassifierModesToTest;
            // Because the field starts true, this collapses the form by panelAdvanced's height and
            // hides the panel. Without the ExpertsTabPage setting the toggle button is hidden
            // below, so the dialog then stays in standard mode.
            this.Advanced = false;
			
			// disable advance mode if not wished for customer...
			if (Configuration.DiagnoseSetting("ExpertsTabPage") == null)
			{
				this.buttonAdvanced.Visible = false;
			}
		}

		/// <summary>
		/// This is the entry point. engine stays null until here, and the Shown handler and every
		/// button dereference it. ShowDialog blocks until Close, so on return the engine's
		/// parameters hold whatever OK or Reset to default applied.
		/// </summary>
		public void Show(ActEngine engine, IList<DocumentResult> documentResults)
		{
			this.engine = engine;
			// The engine's factor must lie within 0 to 10 for the track bar.
			this.CostFactor = engine.Parameters.CostFactor;
			// This must happen before ShowDialog, because the Shown handler starts a run that
			// builds its tries from these parameters and results.
			this.optimize.SetCancelParameterAndClassifiers(engine.Parameters, documentResults);
			ShowDialog();
		}

		/// <summary>
		/// The decimal is cast to int. With no decimal places configured, the control holds only
		/// whole numbers, so nothing is lost.
		/// </summary>
		private int MaximalUsedPages
		{
			get
			{
				return (int)numericUpDownUsedPages.Value;
			}
		}

		/// <summary>
		/// Each read builds a new array, so optimize never shares an array with a later selection.
		/// </summary>
		private ClassifierMode[] ClassifierModesToTest
		{
			get
			{
				// The indexes follow the combo items All, Compact and Large. No selection yields
				// an empty array.
				switch (comboBoxClassifierModes.SelectedIndex)
				{
					case 0:
						return new ClassifierMode[] { ClassifierMode.Compact, ClassifierMode.Large,};
					case 1:
						return new ClassifierMode[] { ClassifierMode.Compact, };
					case 2:
						return new ClassifierMode[] { ClassifierMode.Large };
				}
				return new ClassifierMode[] { };
			}
		}

		private float CostFactor
		{
			get
			{
				// The track bar runs from 0 to 100, so the factor runs from 0.00 to 10.00. For
				// example, the designer value 20 gives 2.00.
				return trackBarCosts.Value / 10f;
			}

			set
			{
				// The value is truncated to one decimal, so 2.37 becomes 23 and reads back as
				// 2.30. A value outside 0 to 10 makes the track bar throw.
				trackBarCosts.Value = (int)(value * 10f);
				textBoxCosts.Text = CostFactor.ToString("0.00");
			}
		}

		/// <summary>
		/// OK starts disabled in the designer. It is enabled by checking a row and by
		/// ChangeUIForButtons.
		/// </summary>
		private void buttonOK_Click(object sender, EventArgs e)
		{
			// Only the first checked try is applied, together with the current cost factor. With
			// nothing checked the dialog closes without changes.
			foreach (ListViewItem item in this.listViewResults.Items)
			{
				if (item.Checked)
				{
					OptimizeTry optimizeTry = item.Tag as OptimizeTry;
					// The cost factor is written after CopyTo, so the slider's value is the one
					// that remains on the engine.
					optimizeTry.ParameterSerialzer.CopyTo(this.engine.Parameters);
					this.engine.Parameters.CostFactor = this.CostFactor;
					break;
				}
			}
			Close();
		}

		/// <summary>
		/// Thresholds, page limit and classifier mode go back to a fresh ParameterSerializer's
		/// values. The cost factor is left as it is.
		/// </summary>
		private void buttonDefault_Click(object sender, EventArgs e)
		{
			// Only used as a source of default values. Nothing else is read from it and it is not
			// stored.
			ParameterSerializer defaultParameters = new ParameterSerializer();
			this.engine.Parameters.Thresholds.Reset();
			this.engine.Parameters.StopReadingAfterPage	= defaultParameters.StopReadingAfterPage;
			this.engine.Parameters.ClassifierMode		= defaultParameters.ClassifierMode;
			Close();
		}

		private void buttonCancel_Click(object sender, EventArgs e)
		{
			Close();
		}

		/// <summary>
		/// Sets the page limit to the engine's maximal fulltext count. For example, a count of 12
		/// with the default Maximum of 100 only sets Value to 12, while a count of 150 first raises
		/// Maximum to 150 and then sets Value.
		/// </summary>
		private void PrepareOptimize()
		{
            this.textBoxStatus.Text = "Preparing Optimization..";
            // The status box is visible here only because the Shown handler has already called
            // ChangeUIForProgress.
            int maximalFulltextCount = engine.Analysis.GetMaximalFulltextCount();
            if (maximalFulltextCount > numericUpDownUsedPages.Maximum)
            {
                // NumericUpDown throws when Value exceeds Maximum, so the limit is raised first.
                // The count must also be at least 1, the designer minimum.
                numericUpDownUsedPages.Maximum = maximalFulltextCount;
            }
            // This raises ValueChanged, which passes the page limit to optimize.
            numericUpDownUsedPages.Value = maximalFulltextCount;
		}


		/// <summary>
		/// Raised by the Run button and also called directly by the Shown handler for the first
		/// run. Only SQL and IO exceptions are caught; any other exception leaves the handler with
		/// the buttons still disabled.
		/// </summary>
		private void buttonRun_Click(object sender, System.EventArgs e)
		{
			try
			{
				// The buttons are disabled before the run starts so the engine parameters cannot
				// be applied or reset mid-run.
				ChangeUIForProgress();

				// Rebuilds the tries from the engine's current parameters and from the page limit,
				// modes and options already pushed into optimize.
				this.optimize.CreateOptimizeTries(this.engine.Parameters);

				// A progress object is created only when there are analyses to compute. Otherwise
				// optimize.ProgressDialog keeps its previous value.
				int count = this.optimize.GetAnalysisToComputeCount();
				Progress progress = null;

				if (count > 0)
				{
					this.progressBar1.Visible = this.textBoxStatus.Visible = true;
					this.optimize.ProgressDialog = progress = new Progress(count);
				}

				// The list is filled before the worker starts, so the tries show "not available"
				// until they are computed.
				ShowTries();

				// Run stays disabled from ChangeUIForProgress until ChangeUIForButtons, so the
				// worker is not already busy when this is called.
				this.backgroundWorker.RunWorkerAsync();
			}
			catch (System.Data.SqlClient.SqlException sqlException)
			{
				// The message box shows the summary line, then the exception message on a new
				// line.
				string text = "Could not run configurations.";
				trace.WriteError(text, sqlException);
				MessageBox.Show(text + " Reason:" + Environment.NewLine + sqlException.Message, "DrabeTix ACT", MessageBoxButtons.OK, MessageBoxIcon.Error);
				// The worker never started, so the buttons are restored here instead of in
				// RunWorkerCompleted.
				ChangeUIForButtons();
			}
			catch (System.IO.IOException ioException)
			{
				string text = "Could not run configurations.";
				trace.WriteError(text, ioException);
				MessageBox.Show(text + " Reason:" + Environment.NewLine + ioException.Message, "DrabeTix ACT", MessageBoxButtons.OK, MessageBoxIcon.Error);
				ChangeUIForButtons();
			}
		}

		/// <summary>
		/// Clears and rebuilds every row from optimize's tries on each call. It is called when a
		/// run starts, for each finished try, when the slider moves and when the run completes.
		/// </summary>
		private void ShowTries()
		{
			this.listViewResults.Items.Clear();

			int index = 0;
			foreach (OptimizeTry optimizeTry in this.optimize.OptimzeTries)
			{
				// The entries must follow listViewResults' column order. The first entry is blank
				// because that column holds the check box.
				ListViewItem item = new ListViewItem(new string[] { "", optimizeTry.ClassifierMode.ToString(), optimizeTry.UsedPages.ToString(), 
				                                                    (optimizeTry.ThresholdsFixed ? "Fixed" : 
                                                                     (optimizeTry.ClassSpecificThresholds ? "class specific" : "global")), 
                                                                    optimizeTry.Tuned.ToString(),
                                                                    optimizeTry.ParameterSerialzer.PoorOcrQualityClassName != "" ? optimizeTry.ParameterSerialzer.OcrQualityThreshold.ToString("0.00") : "none", 
                                                                    (optimizeTry.Computed ? optimizeTry.MinimalCosts.ToString("0.00") : "not available"),
					                                                (optimizeTry.Computed ? optimizeTry.RejectRate.ToString("0.00%") : "not available"),
                                                                    (optimizeTry.Computed ? optimizeTry.SubstitutionRate.ToString("0.00%") : "not available")});
				// The Tag links each row back to its try. OK and ItemChecked read it from there.
				item.Tag = optimizeTry;

				// The index counts items in try order so it can be compared with BestTryIndex.
				if (this.optimize.BestTryIndex == index)
				{
					item.Checked = true;
				}

				// index only advances here, so it equals the row's position and the try's position
				// in OptimzeTries.
				this.listViewResults.Items.Add(item);
				index++;
			}

			// standard tests

			OptimizeTry tryAsIs  = this.optimize.OptimzeTries[0];
			// Try 0 fills the Current row, so OptimzeTries must hold at least one try whenever
			// this runs.
			this.listViewStandard.Items[0].SubItems[1].Text = (tryAsIs.Computed ? tryAsIs.RejectRate.ToString("0.00%") : "not available");
			this.listViewStandard.Items[0].SubItems[2].Text = (tryAsIs.Computed ? tryAsIs.SubstitutionRate.ToString("0.00%") : "not available");
			this.listViewStandard.Items[0].SubItems[3].Text = (tryAsIs.Computed ? tryAsIs.MinimalCosts.ToString("0.00") : "not available");

            // A negative BestTryIndex leaves the "Optimized" row unchanged.
            if (this.optimize.BestTryIndex >= 0)
            {
                // Row 1 of listViewStandard is the Optimized row. It shows the same try that is
                // checked in the result list.
                OptimizeTry tryOptimized = this.optimize.OptimzeTries[this.optimize.BestTryIndex];
                this.listViewStandard.Items[1].SubItems[1].Text = (tryOptimized.Computed ? tryOptimized.RejectRate.ToString("0.00%") : "not available");
                this.listViewStandard.Items[1].SubItems[2].Text = (tryOptimized.Computed ? tryOptimized.SubstitutionRate.ToString("0.00%") : "not available");
                this.listViewStandard.Items[1].SubItems[3].Text = (tryOptimized.Computed ? tryOptimized.MinimalCosts.ToString("0.00") : "not available");
            }
		}

		/// <summary>
		/// Keeps optimize's page limit in step with the control, including when PrepareOptimize
		/// sets Value.
		/// </summary>
		private void numericUpDownUsedPages_ValueChanged(object sender, System.EventArgs e)
		{
			this.optimize.MaximalUsedPages = this.MaximalUsedPages;
		}

		/// <summary>
		/// Also raised by the constructor's initial selection, which is how the first set of modes
		/// reaches optimize.
		/// </summary>
		private void comboBoxClassifierModes_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			this.optimize.ClassifierModesToTest = ClassifierModesToTest;
		}
		

		/// <summary>
		/// Unchecking a row leaves OK in its current state; only checking a row changes it.
		/// </summary>
		private void listViewResults_ItemChecked(object sender, ItemCheckedEventArgs e)
		{
			if (! e.Item.Checked)
				return;
			
			// Unchecking the other items re-enters this handler with Checked false, which returns
			// at once. This keeps at most one item checked.
			foreach (ListViewItem item in listViewResults.Items)
			{
				if (item != null && item != e.Item)
				{
					item.Checked = false;
				}
			}

			// Selecting the row raises SelectedIndexChanged, which sets Checked on this same row.
			// Selection and check mark therefore stay on one row.
			e.Item.Selected = true;
			// Every row gets its Tag in ShowTries, so this cast finds the row's try.
			OptimizeTry optimizeTry = e.Item.Tag as OptimizeTry;
			// Tries with fixed thresholds cannot be applied.
			this.buttonOK.Enabled = !optimizeTry.ThresholdsFixed;
		}
		
		
		/// <summary>
		/// Clicking a row checks it, so selecting and ticking a row have the same effect.
		/// </summary>
		private void listViewResults_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (this.listViewResults.SelectedItems.Count > 0)
			{
				this.listViewResults.SelectedItems[0].Checked = true;
			}
		}
		
		
		private void trackBarCosts_Scroll(object sender, System.EventArgs e)
		{
			this.textBoxCosts.Text = this.CostFactor.ToString("0.00");
			// This forces a repaint now, because the recomputation and list rebuild below run on
			// the UI thread before painting resumes.
			this.textBoxCosts.Refresh();

			// The new factor must reach optimize before UpdateTries, which recomputes the costs
			// with it.
			this.optimize.CostFactor = this.CostFactor;
			// Costs are re-weighted for the new factor without running the analysis again.
			this.optimize.UpdateTries();
			// The list is rebuilt, so the checked row moves to the try that BestTryIndex now
			// names.
			ShowTries();
		}

		private void checkBoxTryTuned_CheckedChanged(object sender, System.EventArgs e)
		{
			// Optimize reads this setting through CreateOptimizeTries on the next run.
			optimize.TryTuned = this.checkBoxTryTuned.Checked;
		}

		private void checkBoxTryOcrQualityThresholds_CheckedChanged(object sender, System.EventArgs e)
		{
			// Can only change while the check box is enabled, which requires a non-empty class
			// name.
			optimize.TryPoorOcrQualityThresholds = this.checkBoxTryOcrQualityThresholds.Checked;
		}

		private void textBoxPoorOcrQualityClassName_TextChanged(object sender, System.EventArgs e)
		{
			// An empty name disables the check box but leaves its Checked state, and optimize's
			// flag, as they were.
			checkBoxTryOcrQualityThresholds.Enabled = this.textBoxPoorOcrQualityClassName.Text != "";
			optimize.PoorOcrQualityClassName = this.textBoxPoorOcrQualityClassName.Text;
		}

		/// <summary>
		/// The work starts only once the dialog is on screen, so the progress panel is visible. The
		/// page limit is set before the first run uses it.
		/// </summary>
		private void OptimizeDialog_Shown(object sender, System.EventArgs e)
		{
            // prepare dialog

            ChangeUIForProgress();
            // The page limit is set before the run so that CreateOptimizeTries uses the maximal
            // fulltext count.
            PrepareOptimize();

            // start optimize test run

            buttonRun_Click(this, System.EventArgs.Empty);
		}

		/// <summary>
		/// Switching only happens on an actual change of mode. Setting the same mode twice leaves
		/// the height alone and only resets the button text and the panel's visibility.
		/// </summary>
		public bool Advanced
		{
			get
			{
				return advanced;
			}

			// Expanding adds a fixed 258 pixels, but collapsing subtracts the panel's current
			// height. The panel fills the remaining space, so its height follows the form size.
			set
			{
				if (value)	// go advanced mode
				{
					if (!advanced)	// switch from standard to advanced mode
						this.Height += 258;

					buttonAdvanced.Text = "Advanced <<";
				}
				else	// go standard mode
				{
					if (advanced)	// switch from advanced to standard mode
						this.Height -= panelAdvanced.Height;

					buttonAdvanced.Text = "Advanced >>";
				}

				advanced = value;
				// panelAdvanced fills the space between panelMain and panelButtons, so hiding it
				// leaves only the cost and standard views.
				panelAdvanced.Visible = advanced;
			}
		}

		/// <summary>
		/// Does nothing while the run is active, because ChangeUIForProgress disables
		/// buttonAdvanced.
		/// </summary>
		private void buttonAdvanced_Click(object sender, System.EventArgs e)
		{
			Advanced = ! Advanced;
		}

		/// <summary>
		/// buttonStop sits in panelProgress, so it can only be clicked while the progress panel is
		/// shown.
		/// </summary>
		private void buttonStop_Click(object sender, System.EventArgs e)
		{
			// CancelAsync must come before SetStatusText, because the pending flag is what appends
			// " will stop." to the status.
			this.backgroundWorker.CancelAsync();
			this.SetStatusText(this.textBoxStatus.Text);
			this.buttonStop.Enabled = false;
		}


		/// <summary>
		/// Runs on the worker thread. It touches only optimize and the worker, never controls; all
		/// UI changes go through ProgressChanged and RunWorkerCompleted.
		/// </summary>
		private void backgroundWorker_DoWork(object sender, DoWorkEventArgs e)
		{
			BackgroundWorker worker = sender as BackgroundWorker;
			if (this.optimize.ProgressDialog != null)
				(this.optimize.ProgressDialog as Progress).BackgroundWorker = worker;

			for (int i = 0; i < this.optimize.OptimzeTries.Count; i++)
			{
                // Each index is computed once per run, in list order.
                this.optimize.ComputeMinimalCosts(i);
                // Integer percentage. With 4 tries it reports 0, 25, 50 and 75 and never reaches
                // 100. A null user state tells ProgressChanged to refresh the list.
                worker.ReportProgress(i * 100 / this.optimize.OptimzeTries.Count);

				// Cancellation is checked only after a try finishes, so the current try always
				// completes and i + 1 tries are done.
				if (worker.CancellationPending)
				{
					e.Cancel = true;
					trace.WriteInfo(String.Format("Optimize has been stopped by the user. " +
								    "Only {0} of {1} settings have been tried.", i + 1, this.optimize.OptimzeTries.Count));
					break;
				}
			}
		}

		/// <summary>
		/// Runs on the UI thread, so it may update controls and rebuild the list.
		/// </summary>
		private void backgroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
		{
			// A null user state comes from DoWork after each try. Otherwise one ProgressArgs
			// carries one update, checked in the order message, maximum, value.
			if (e.UserState != null)
			{
				ProgressArgs progressArgs = e.UserState as ProgressArgs;
				if (progressArgs != null)
				{
					if (progressArgs.Message != null)
					{
						SetStatusText(progressArgs.Message);
						return;
					}
					if (progressArgs.Maximum.HasValue)
					{
						this.progressBar1.Maximum = progressArgs.Maximum.Value;
						return;
					}
					if (progressArgs.Value.HasValue)
					{
						// The value must lie within the bar's maximum, or ProgressBar throws.
						this.progressBar1.Value = progressArgs.Value.Value;
					}
				}
			}
			else
			{
				// Rebuilding after each try lets computed rows replace "not available" while the
				// run continues.
				ShowTries();
			}
		}

        /// <summary>
        /// For example, after Stop, a status "Computing" becomes "Computing will stop."; later
        /// progress messages carry the same suffix while cancellation is pending.
        /// </summary>
        private void SetStatusText(string message)
        {
            this.textBoxStatus.Text = message + (backgroundWorker.CancellationPending ? " will stop." : "");
        }

		/// <summary>
		/// Runs on the UI thread after DoWork returns, whether it finished, was cancelled or threw.
		/// </summary>
		private void backgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			try
			{
				if (e.Error != null)
				{
					// The error is rethrown so worker failures reach the same SQL and IO handlers
					// as a failed start. Other exception types still pass the finally block and
					// leave the dialog.
					throw e.Error;
				}

				// re-set list entries...

				ShowTries();

				if (this.optimize.GetAnalysisToComputeCount() > 0)
				{
					this.progressBar1.Visible = false;
					this.optimize.ProgressDialog = null;
				}

				// Also reached after a stopped run. Those tries left uncomputed keep "not
				// available" in the list.
				this.textBoxStatus.Text = "Ready.";
				return;
			}
			catch (System.Data.SqlClient.SqlException sqlException)
			{
				string text = "Could not run configurations.";
				trace.WriteError(text, sqlException);
				MessageBox.Show(text + " Reason:" + Environment.NewLine + sqlException.Message, "DrabeTix ACT", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			catch (System.IO.IOException ioException)
			{
				string text = "Could not run configurations.";
				trace.WriteError(text, ioException);
				MessageBox.Show(text + " Reason:" + Environment.NewLine + ioException.Message, "DrabeTix ACT", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			finally
			{
				// This runs on every outcome, so the buttons come back even after an error.
				ChangeUIForButtons();
			}
		}


		/// <summary>
		/// Also called by the Shown handler before PrepareOptimize, and again by the run that
		/// follows.
		/// </summary>
		private void ChangeUIForProgress()
		{
			this.panelProgress.Visible = true;
			// panelProgress fills panelButtons. buttonDefault was added after the designer
			// controls and sits above them, so without this call it would stay visible over the
			// progress panel.
			this.panelProgress.BringToFront();
			this.buttonCancel.Enabled = this.buttonOK.Enabled = this.buttonDefault.Enabled = this.buttonAdvanced.Enabled = this.buttonRun.Enabled = false;
		}

		/// <summary>
		/// Used after completion and after a failed start. It enables OK regardless of which row is
		/// checked.
		/// </summary>
		private void ChangeUIForButtons()
		{
			this.Cursor = System.Windows.Forms.Cursors.Default;
			this.panelProgress.Visible = false;
			this.buttonCancel.Enabled = this.buttonOK.Enabled = this.buttonDefault.Enabled = this.buttonAdvanced.Enabled = this.buttonRun.Enabled = true;
		}

		/// <summary>
		/// One tracer shared by all instances of the dialog. It logs start and completion failures
		/// and a stopped run.
		/// </summary>
		private static readonly DrabeTix.Diagnostics.Tracing.ITrace trace = DrabeTix.Diagnostics.Tracing.TraceManager.GetTracer(typeof(OptimizeDialog));

		/// <summary>
		/// Disposes the designer container when it is set, then lets Form dispose the controls.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Vom Windows Form-Designer generierter Code

		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung.
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			System.Windows.Forms.ListViewItem listViewItem3 = new System.Windows.Forms.ListViewItem(new string[] {
            "Current",
            "<none>",
            "<none>",
            "<none>"}, -1);
			System.Windows.Forms.ListViewItem listViewItem4 = new System.Windows.Forms.ListViewItem(new string[] {
            "Optimized",
            "<none>",
            "<none>",
            "<none>"}, -1);
			this.panelButtons = new System.Windows.Forms.Panel();
			this.panelProgress = new System.Windows.Forms.Panel();
			this.buttonStop = new System.Windows.Forms.Button();
			this.progressBar1 = new System.Windows.Forms.ProgressBar();
			this.textBoxStatus = new System.Windows.Forms.TextBox();
			this.buttonAdvanced = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.buttonOK = new System.Windows.Forms.Button();
			this.panelMain = new System.Windows.Forms.Panel();
			this.listViewStandard = new System.Windows.Forms.ListView();
			this.columnHeaderRun = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderRejectRate0 = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderSubstRate0 = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderCosts = new System.Windows.Forms.ColumnHeader();
			this.groupBoxCosts = new System.Windows.Forms.GroupBox();
			this.textBoxCosts = new System.Windows.Forms.TextBox();
			this.trackBarCosts = new System.Windows.Forms.TrackBar();
			this.label2 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.labelCosts = new System.Windows.Forms.Label();
			this.panelAdvanced = new System.Windows.Forms.Panel();
			this.splitter1 = new System.Windows.Forms.Splitter();
			this.panelResult = new System.Windows.Forms.Panel();
			this.listViewResults = new System.Windows.Forms.ListView();
			this.columnHeaderFixedThresholds = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderClassifierMode = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderUsedPages = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderClassSpecificThresholds = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderTuned = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderOcrQualityThreshold = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderMinimalCosts = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderRejectRate = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderSubstRate = new System.Windows.Forms.ColumnHeader();
			this.panelSettings = new System.Windows.Forms.Panel();
			this.groupBoxSpecifyTries = new System.Windows.Forms.GroupBox();
			this.labelPoorOcrQualityClassName = new System.Windows.Forms.Label();
			this.checkBoxTryOcrQualityThresholds = new System.Windows.Forms.CheckBox();
			this.textBoxPoorOcrQualityClassName = new System.Windows.Forms.TextBox();
			this.checkBoxTryTuned = new System.Windows.Forms.CheckBox();
			this.buttonRun = new System.Windows.Forms.Button();
			this.comboBoxClassifierModes = new System.Windows.Forms.ComboBox();
			this.labelClassifierModes = new System.Windows.Forms.Label();
			this.labelUsedPages = new System.Windows.Forms.Label();
			this.numericUpDownUsedPages = new System.Windows.Forms.NumericUpDown();
			this.backgroundWorker = new System.ComponentModel.BackgroundWorker();
			this.panelButtons.SuspendLayout();
			this.panelProgress.SuspendLayout();
			this.panelMain.SuspendLayout();
			this.groupBoxCosts.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.trackBarCosts)).BeginInit();
			this.panelAdvanced.SuspendLayout();
			this.panelResult.SuspendLayout();
			this.panelSettings.SuspendLayout();
			this.groupBoxSpecifyTries.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownUsedPages)).BeginInit();
			this.SuspendLayout();
			// 
			// panelButtons
			// 
			this.panelButtons.Controls.Add(this.panelProgress);
			this.panelButtons.Controls.Add(this.buttonAdvanced);
			this.panelButtons.Controls.Add(this.buttonCancel);
			this.panelButtons.Controls.Add(this.buttonOK);
			this.panelButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panelButtons.Location = new System.Drawing.Point(0, 468);
			this.panelButtons.Name = "panelButtons";
			this.panelButtons.Size = new System.Drawing.Size(629, 38);
			this.panelButtons.TabIndex = 0;
			// 
			// panelProgress
			// 
			this.panelProgress.BackColor = System.Drawing.SystemColors.Control;
			this.panelProgress.Controls.Add(this.buttonStop);
			this.panelProgress.Controls.Add(this.progressBar1);
			this.panelProgress.Controls.Add(this.textBoxStatus);
			this.panelProgress.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelProgress.Location = new System.Drawing.Point(0, 0);
			this.panelProgress.Name = "panelProgress";
			this.panelProgress.Size = new System.Drawing.Size(629, 38);
			this.panelProgress.TabIndex = 18;
			this.panelProgress.Visible = false;
			// 
			// buttonStop
			// 
			this.buttonStop.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonStop.Location = new System.Drawing.Point(547, 8);
			this.buttonStop.Name = "buttonStop";
			this.buttonStop.Size = new System.Drawing.Size(75, 23);
			this.buttonStop.TabIndex = 6;
			this.buttonStop.Text = "Stop";
			this.buttonStop.UseVisualStyleBackColor = true;
			// 
			// progressBar1
			// 
			this.progressBar1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.progressBar1.Location = new System.Drawing.Point(278, 11);
			this.progressBar1.Name = "progressBar1";
			this.progressBar1.Size = new System.Drawing.Size(257, 19);
			this.progressBar1.TabIndex = 5;
			this.progressBar1.Visible = false;
			// 
			// textBoxStatus
			// 
			this.textBoxStatus.BackColor = System.Drawing.SystemColors.Control;
			this.textBoxStatus.Location = new System.Drawing.Point(3, 10);
			this.textBoxStatus.Name = "textBoxStatus";
			this.textBoxStatus.ReadOnly = true;
			this.textBoxStatus.Size = new System.Drawing.Size(269, 20);
			this.textBoxStatus.TabIndex = 4;
			// 
			// buttonAdvanced
			// 
			this.buttonAdvanced.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonAdvanced.Location = new System.Drawing.Point(368, 5);
			this.buttonAdvanced.Name = "buttonAdvanced";
			this.buttonAdvanced.Size = new System.Drawing.Size(81, 23);
			this.buttonAdvanced.TabIndex = 4;
			this.buttonAdvanced.Text = "Advanced <<";
			this.buttonAdvanced.UseVisualStyleBackColor = true;
			// 
			// buttonCancel
			// 
			this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(541, 5);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(81, 23);
			this.buttonCancel.TabIndex = 1;
			this.buttonCancel.Text = "Cancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			// 
			// buttonOK
			// 
			this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonOK.Enabled = false;
			this.buttonOK.Location = new System.Drawing.Point(454, 5);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(81, 23);
			this.buttonOK.TabIndex = 0;
			this.buttonOK.Text = "OK";
			this.buttonOK.UseVisualStyleBackColor = true;
			// 
			// panelMain
			// 
			this.panelMain.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.panelMain.Controls.Add(this.listViewStandard);
			this.panelMain.Controls.Add(this.groupBoxCosts);
			this.panelMain.Dock = System.Windows.Forms.DockStyle.Top;
			this.panelMain.Location = new System.Drawing.Point(0, 0);
			this.panelMain.Name = "panelMain";
			this.panelMain.Size = new System.Drawing.Size(629, 173);
			this.panelMain.TabIndex = 5;
			// 
			// listViewStandard
			// 
			this.listViewStandard.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderRun,
            this.columnHeaderRejectRate0,
            this.columnHeaderSubstRate0,
            this.columnHeaderCosts});
			this.listViewStandard.FullRowSelect = true;
			this.listViewStandard.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.listViewStandard.Items.AddRange(new System.Windows.Forms.ListViewItem[] {
            listViewItem3,
            listViewItem4});
			this.listViewStandard.Location = new System.Drawing.Point(218, 10);
			this.listViewStandard.MultiSelect = false;
			this.listViewStandard.Name = "listViewStandard";
			this.listViewStandard.ShowItemToolTips = true;
			this.listViewStandard.Size = new System.Drawing.Size(357, 65);
			this.listViewStandard.TabIndex = 14;
			this.listViewStandard.UseCompatibleStateImageBehavior = false;
			this.listViewStandard.View = System.Windows.Forms.View.Details;
			// 
			// columnHeaderRun
			// 
			this.columnHeaderRun.Text = "Settings";
			this.columnHeaderRun.Width = 73;
			// 
			// columnHeaderRejectRate0
			// 
			this.columnHeaderRejectRate0.Text = "Reject Rate";
			this.columnHeaderRejectRate0.Width = 77;
			// 
			// columnHeaderSubstRate0
			// 
			this.columnHeaderSubstRate0.Text = "Substitution Rate";
			this.columnHeaderSubstRate0.Width = 128;
			// 
			// columnHeaderCosts
			// 
			this.columnHeaderCosts.Text = "Costs";
			this.columnHeaderCosts.Width = 64;
			// 
			// groupBoxCosts
			// 
			this.groupBoxCosts.Controls.Add(this.textBoxCosts);
			this.groupBoxCosts.Controls.Add(this.trackBarCosts);
			this.groupBoxCosts.Controls.Add(this.label2);
			this.groupBoxCosts.Controls.Add(this.label4);
			this.groupBoxCosts.Controls.Add(this.label3);
			this.groupBoxCosts.Controls.Add(this.label1);
			this.groupBoxCosts.Controls.Add(this.labelCosts);
			this.groupBoxCosts.Location = new System.Drawing.Point(7, 10);
			this.groupBoxCosts.Name = "groupBoxCosts";
			this.groupBoxCosts.Size = new System.Drawing.Size(205, 148);
			this.groupBoxCosts.TabIndex = 12;
			this.groupBoxCosts.TabStop = false;
			this.groupBoxCosts.Text = "Substitution Costs";
			// 
			// textBoxCosts
			// 
			this.textBoxCosts.Location = new System.Drawing.Point(117, 75);
			this.textBoxCosts.Name = "textBoxCosts";
			this.textBoxCosts.ReadOnly = true;
			this.textBoxCosts.Size = new System.Drawing.Size(79, 20);
			this.textBoxCosts.TabIndex = 13;
			// 
			// trackBarCosts
			// 
			this.trackBarCosts.Location = new System.Drawing.Point(7, 101);
			this.trackBarCosts.Maximum = 100;
			this.trackBarCosts.Name = "trackBarCosts";
			this.trackBarCosts.Size = new System.Drawing.Size(196, 45);
			this.trackBarCosts.TabIndex = 12;
			this.trackBarCosts.TickFrequency = 5;
			this.trackBarCosts.Value = 20;
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(6, 50);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(85, 13);
			this.label2.TabIndex = 11;
			this.label2.Text = "Costs per Reject";
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(117, 50);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(13, 13);
			this.label4.TabIndex = 11;
			this.label4.Text = "1";
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(117, 26);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(13, 13);
			this.label3.TabIndex = 11;
			this.label3.Text = "0";
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(6, 26);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(88, 13);
			this.label1.TabIndex = 11;
			this.label1.Text = "Costs per Correct";
			// 
			// labelCosts
			// 
			this.labelCosts.AutoSize = true;
			this.labelCosts.Location = new System.Drawing.Point(6, 78);
			this.labelCosts.Name = "labelCosts";
			this.labelCosts.Size = new System.Drawing.Size(109, 13);
			this.labelCosts.TabIndex = 11;
			this.labelCosts.Text = "Costs per Substitution";
			// 
			// panelAdvanced
			// 
			this.panelAdvanced.Controls.Add(this.splitter1);
			this.panelAdvanced.Controls.Add(this.panelResult);
			this.panelAdvanced.Controls.Add(this.panelSettings);
			this.panelAdvanced.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelAdvanced.Location = new System.Drawing.Point(0, 173);
			this.panelAdvanced.Name = "panelAdvanced";
			this.panelAdvanced.Size = new System.Drawing.Size(629, 295);
			this.panelAdvanced.TabIndex = 6;
			// 
			// splitter1
			// 
			this.splitter1.Location = new System.Drawing.Point(223, 0);
			this.splitter1.Name = "splitter1";
			this.splitter1.Size = new System.Drawing.Size(4, 295);
			this.splitter1.TabIndex = 5;
			this.splitter1.TabStop = false;
			// 
			// panelResult
			// 
			this.panelResult.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.panelResult.Controls.Add(this.listViewResults);
			this.panelResult.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelResult.Location = new System.Drawing.Point(223, 0);
			this.panelResult.Name = "panelResult";
			this.panelResult.Size = new System.Drawing.Size(406, 295);
			this.panelResult.TabIndex = 4;
			// 
			// listViewResults
			// 
			this.listViewResults.CheckBoxes = true;
			this.listViewResults.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderFixedThresholds,
            this.columnHeaderClassifierMode,
            this.columnHeaderUsedPages,
            this.columnHeaderClassSpecificThresholds,
            this.columnHeaderTuned,
            this.columnHeaderOcrQualityThreshold,
            this.columnHeaderMinimalCosts,
            this.columnHeaderRejectRate,
            this.columnHeaderSubstRate});
			this.listViewResults.Dock = System.Windows.Forms.DockStyle.Fill;
			this.listViewResults.FullRowSelect = true;
			this.listViewResults.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.listViewResults.Location = new System.Drawing.Point(0, 0);
			this.listViewResults.MultiSelect = false;
			this.listViewResults.Name = "listViewResults";
			this.listViewResults.ShowItemToolTips = true;
			this.listViewResults.Size = new System.Drawing.Size(402, 291);
			this.listViewResults.TabIndex = 1;
			this.listViewResults.UseCompatibleStateImageBehavior = false;
			this.listViewResults.View = System.Windows.Forms.View.Details;
			// 
			// columnHeaderFixedThresholds
			// 
			this.columnHeaderFixedThresholds.Text = "";
			this.columnHeaderFixedThresholds.Width = 22;
			// 
			// columnHeaderClassifierMode
			// 
			this.columnHeaderClassifierMode.Text = "Classifier Mode";
			this.columnHeaderClassifierMode.Width = 100;
			// 
			// columnHeaderUsedPages
			// 
			this.columnHeaderUsedPages.Text = "Used Pages";
			this.columnHeaderUsedPages.Width = 80;
			// 
			// columnHeaderClassSpecificThresholds
			// 
			this.columnHeaderClassSpecificThresholds.Text = "Thresholds";
			this.columnHeaderClassSpecificThresholds.Width = 73;
			// 
			// columnHeaderTuned
			// 
			this.columnHeaderTuned.Text = "Tuned";
			// 
			// columnHeaderOcrQualityThreshold
			// 
			this.columnHeaderOcrQualityThreshold.Text = "Ocr Quality Threshold";
			this.columnHeaderOcrQualityThreshold.Width = 80;
			// 
			// columnHeaderMinimalCosts
			// 
			this.columnHeaderMinimalCosts.Text = "Minimal Costs";
			this.columnHeaderMinimalCosts.Width = 100;
			// 
			// columnHeaderRejectRate
			// 
			this.columnHeaderRejectRate.Text = "RejectRate";
			// 
			// columnHeaderSubstRate
			// 
			this.columnHeaderSubstRate.Text = "SubstRate";
			// 
			// panelSettings
			// 
			this.panelSettings.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.panelSettings.Controls.Add(this.groupBoxSpecifyTries);
			this.panelSettings.Dock = System.Windows.Forms.DockStyle.Left;
			this.panelSettings.Location = new System.Drawing.Point(0, 0);
			this.panelSettings.Name = "panelSettings";
			this.panelSettings.Size = new System.Drawing.Size(223, 295);
			this.panelSettings.TabIndex = 2;
			// 
			// groupBoxSpecifyTries
			// 
			this.groupBoxSpecifyTries.Controls.Add(this.labelPoorOcrQualityClassName);
			this.groupBoxSpecifyTries.Controls.Add(this.checkBoxTryOcrQualityThresholds);
			this.groupBoxSpecifyTries.Controls.Add(this.textBoxPoorOcrQualityClassName);
			this.groupBoxSpecifyTries.Controls.Add(this.checkBoxTryTuned);
			this.groupBoxSpecifyTries.Controls.Add(this.buttonRun);
			this.groupBoxSpecifyTries.Controls.Add(this.comboBoxClassifierModes);
			this.groupBoxSpecifyTries.Controls.Add(this.labelClassifierModes);
			this.groupBoxSpecifyTries.Controls.Add(this.labelUsedPages);
			this.groupBoxSpecifyTries.Controls.Add(this.numericUpDownUsedPages);
			this.groupBoxSpecifyTries.Location = new System.Drawing.Point(7, 12);
			this.groupBoxSpecifyTries.Name = "groupBoxSpecifyTries";
			this.groupBoxSpecifyTries.Size = new System.Drawing.Size(205, 234);
			this.groupBoxSpecifyTries.TabIndex = 9;
			this.groupBoxSpecifyTries.TabStop = false;
			this.groupBoxSpecifyTries.Text = "SpecifyTries";
			// 
			// labelPoorOcrQualityClassName
			// 
			this.labelPoorOcrQualityClassName.AutoSize = true;
			this.labelPoorOcrQualityClassName.Location = new System.Drawing.Point(4, 150);
			this.labelPoorOcrQualityClassName.Name = "labelPoorOcrQualityClassName";
			this.labelPoorOcrQualityClassName.Size = new System.Drawing.Size(131, 13);
			this.labelPoorOcrQualityClassName.TabIndex = 97;
			this.labelPoorOcrQualityClassName.Text = "PoorOcrQualityClassName";
			// 
			// checkBoxTryOcrQualityThresholds
			// 
			this.checkBoxTryOcrQualityThresholds.AutoSize = true;
			this.checkBoxTryOcrQualityThresholds.Location = new System.Drawing.Point(7, 121);
			this.checkBoxTryOcrQualityThresholds.Name = "checkBoxTryOcrQualityThresholds";
			this.checkBoxTryOcrQualityThresholds.Size = new System.Drawing.Size(148, 17);
			this.checkBoxTryOcrQualityThresholds.TabIndex = 17;
			this.checkBoxTryOcrQualityThresholds.Text = "Try OcrQuality Thresholds";
			this.checkBoxTryOcrQualityThresholds.UseVisualStyleBackColor = true;
			// 
			// textBoxPoorOcrQualityClassName
			// 
			this.textBoxPoorOcrQualityClassName.Location = new System.Drawing.Point(7, 170);
			this.textBoxPoorOcrQualityClassName.Name = "textBoxPoorOcrQualityClassName";
			this.textBoxPoorOcrQualityClassName.Size = new System.Drawing.Size(189, 20);
			this.textBoxPoorOcrQualityClassName.TabIndex = 15;
			// 
			// checkBoxTryTuned
			// 
			this.checkBoxTryTuned.AutoSize = true;
			this.checkBoxTryTuned.Location = new System.Drawing.Point(7, 87);
			this.checkBoxTryTuned.Name = "checkBoxTryTuned";
			this.checkBoxTryTuned.Size = new System.Drawing.Size(75, 17);
			this.checkBoxTryTuned.TabIndex = 14;
			this.checkBoxTryTuned.Text = "Try Tuned";
			this.checkBoxTryTuned.UseVisualStyleBackColor = true;
			// 
			// buttonRun
			// 
			this.buttonRun.Location = new System.Drawing.Point(115, 205);
			this.buttonRun.Name = "buttonRun";
			this.buttonRun.Size = new System.Drawing.Size(81, 23);
			this.buttonRun.TabIndex = 13;
			this.buttonRun.Text = "Run";
			this.buttonRun.UseVisualStyleBackColor = true;
			// 
			// comboBoxClassifierModes
			// 
			this.comboBoxClassifierModes.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxClassifierModes.FormattingEnabled = true;
			this.comboBoxClassifierModes.Items.AddRange(new object[] {
            "All",
            "Compact",
            "Large"});
			this.comboBoxClassifierModes.Location = new System.Drawing.Point(117, 50);
			this.comboBoxClassifierModes.Name = "comboBoxClassifierModes";
			this.comboBoxClassifierModes.Size = new System.Drawing.Size(79, 21);
			this.comboBoxClassifierModes.TabIndex = 12;
			// 
			// labelClassifierModes
			// 
			this.labelClassifierModes.AutoSize = true;
			this.labelClassifierModes.Location = new System.Drawing.Point(4, 55);
			this.labelClassifierModes.Name = "labelClassifierModes";
			this.labelClassifierModes.Size = new System.Drawing.Size(98, 13);
			this.labelClassifierModes.TabIndex = 11;
			this.labelClassifierModes.Text = "Try ClassifierModes";
			// 
			// labelUsedPages
			// 
			this.labelUsedPages.AutoSize = true;
			this.labelUsedPages.Location = new System.Drawing.Point(4, 26);
			this.labelUsedPages.Name = "labelUsedPages";
			this.labelUsedPages.Size = new System.Drawing.Size(107, 13);
			this.labelUsedPages.TabIndex = 10;
			this.labelUsedPages.Text = "Try used pages up to";
			// 
			// numericUpDownUsedPages
			// 
			this.numericUpDownUsedPages.Location = new System.Drawing.Point(117, 24);
			this.numericUpDownUsedPages.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.numericUpDownUsedPages.Name = "numericUpDownUsedPages";
			this.numericUpDownUsedPages.Size = new System.Drawing.Size(79, 20);
			this.numericUpDownUsedPages.TabIndex = 9;
			this.numericUpDownUsedPages.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
			// 
			// backgroundWorker
			// 
			this.backgroundWorker.WorkerReportsProgress = true;
			this.backgroundWorker.WorkerSupportsCancellation = true;
			this.backgroundWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorker_DoWork);
			this.backgroundWorker.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.backgroundWorker_ProgressChanged);
			this.backgroundWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorker_RunWorkerCompleted);
			// 
			// OptimizeDialog
			// 
			this.AcceptButton = this.buttonOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(629, 506);
			this.ControlBox = false;
			this.Controls.Add(this.panelAdvanced);
			this.Controls.Add(this.panelButtons);
			this.Controls.Add(this.panelMain);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(592, 245);
			this.Name = "OptimizeDialog";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.Text = "Optimize ACT Settings";
			this.panelButtons.ResumeLayout(false);
			this.panelProgress.ResumeLayout(false);
			this.panelProgress.PerformLayout();
			this.panelMain.ResumeLayout(false);
			this.groupBoxCosts.ResumeLayout(false);
			this.groupBoxCosts.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.trackBarCosts)).EndInit();
			this.panelAdvanced.ResumeLayout(false);
			this.panelResult.ResumeLayout(false);
			this.panelSettings.ResumeLayout(false);
			this.groupBoxSpecifyTries.ResumeLayout(false);
			this.groupBoxSpecifyTries.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownUsedPages)).EndInit();
			this.ResumeLayout(false);

		}

		#endregion

		private System.ComponentModel.IContainer components;
        /// <summary>
        /// Field initializers run before the constructor body, so this instance exists when the
        /// constructor pushes the initial settings into it.
        /// </summary>
        private Optimize optimize = new Optimize();
		private System.Windows.Forms.Panel panelButtons;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Panel panelMain;

		private System.Windows.Forms.GroupBox groupBoxCosts;
		private System.Windows.Forms.TextBox textBoxCosts;
		private System.Windows.Forms.TrackBar trackBarCosts;
		private System.Windows.Forms.Label labelCosts;
		private System.Windows.Forms.Button buttonAdvanced;
		private System.Windows.Forms.ListView listViewStandard;
		private System.Windows.Forms.ColumnHeader columnHeaderRun;
		private System.Windows.Forms.ColumnHeader columnHeaderRejectRate0;
		private System.Windows.Forms.ColumnHeader columnHeaderSubstRate0;
		private System.Windows.Forms.ColumnHeader columnHeaderCosts;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Panel panelAdvanced;
		private System.Windows.Forms.Splitter splitter1;
		private System.Windows.Forms.Panel panelResult;
		private System.Windows.Forms.ListView listViewResults;
		private System.Windows.Forms.ColumnHeader columnHeaderFixedThresholds;
		private System.Windows.Forms.ColumnHeader columnHeaderClassifierMode;
		private System.Windows.Forms.ColumnHeader columnHeaderUsedPages;
		private System.Windows.Forms.ColumnHeader columnHeaderClassSpecificThresholds;
		private System.Windows.Forms.ColumnHeader columnHeaderTuned;
		private System.Windows.Forms.ColumnHeader columnHeaderOcrQualityThreshold;
		private System.Windows.Forms.ColumnHeader columnHeaderMinimalCosts;
		private System.Windows.Forms.ColumnHeader columnHeaderRejectRate;
		private System.Windows.Forms.ColumnHeader columnHeaderSubstRate;
		private System.Windows.Forms.Panel panelSettings;
		private System.Windows.Forms.GroupBox groupBoxSpecifyTries;
		private System.Windows.Forms.Label labelPoorOcrQualityClassName;
		private System.Windows.Forms.CheckBox checkBoxTryOcrQualityThresholds;
		private System.Windows.Forms.TextBox textBoxPoorOcrQualityClassName;
		private System.Windows.Forms.CheckBox checkBoxTryTuned;
		private System.Windows.Forms.Button buttonRun;
		private System.Windows.Forms.ComboBox comboBoxClassifierModes;
		private System.Windows.Forms.Label labelClassifierModes;
		private System.Windows.Forms.Label labelUsedPages;
		private System.Windows.Forms.NumericUpDown numericUpDownUsedPages;
		/// <summary>
		/// Starts true so that the constructor's Advanced = false actually collapses the form. The
		/// first switch subtracts panelAdvanced's height from the form height.
		/// </summary>
		private bool advanced = true;
		private System.Windows.Forms.Panel panelProgress;
		private System.Windows.Forms.Button buttonStop;
		private System.Windows.Forms.ProgressBar progressBar1;
		private System.Windows.Forms.TextBox textBoxStatus;
		private BackgroundWorker backgroundWorker;
		/// <summary>
		/// Set only by Show. Every handler that reads engine relies on Show having been called
		/// before the dialog opens.
		/// </summary>
		private ActEngine engine;
	}
}

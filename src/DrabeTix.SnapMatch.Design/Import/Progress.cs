/*
 * A user control with a progress bar, a percentage label and a message label that serves as a
 * progress and wait display. ManageIndex places it over its tabs and sets Label and Value from the
 * importer's output. Both setters ignore unchanged values, repaint at once and process pending
 * window messages, so each change shows even while the caller is busy.
 */
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.SnapMatch.Core;
using System;
using System.Globalization;
using System.Windows.Forms;

namespace DrabeTix.SnapMatch.Design.Import
{
    public partial class Progress : UserControl, IProgressDialog, IWaitDialog
    {
        /// <summary>
        /// Creates the dialog
        /// </summary>
        public Progress()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Increase progress by 1
        /// </summary>
        /// <returns></returns>
        public bool Increment()
        {
            // Stops one short of Maximum: with Maximum 100 and Value 99, 100 < 100 is false, so it
            // returns false and the value stays 99.
            if (progressBar.Value + 1 < progressBar.Maximum)
            {
                progressBar.Value++;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Gets and sets the maximum
        /// </summary>
        public int Maximum
        {
            get { return progressBar.Maximum; }
            set
            {
                progressBar.Maximum = value;
            }
        }

        /// <summary>
        /// Gets and sets the value
        /// </summary>
        public int Value
        {
            get { return progressBar.Value; }
            set
            {
                if (progressBar.Value != value)
                {
                    // Values above Maximum are traced as errors and ignored; values below the
                    // bar's minimum reach ProgressBar, which throws ArgumentOutOfRangeException.
                    if (value > progressBar.Maximum)
                    {
                        TraceManager.GetTracer(GetType()).WriteError(string.Format(CultureInfo.InvariantCulture, "Progress Value {0} is larger than maximum", value));
                        return;
                    }
                    progressBar.Value = value;
                    // For example, a value of 42 shows "Progress 42 %".
                    labelProgress.Text = string.Format(CultureInfo.InvariantCulture, "Progress {0} %", progressBar.Value);
                    Refresh();
                    // Refresh repaints now and DoEvents processes pending messages, so the new
                    // value shows even if the caller does not return to the message loop.
                    Application.DoEvents();
                }
            }
        }

        /// <summary>
        /// Gets and sets the progress label.
        /// </summary>
        public string Label
        {
            get { return labelMessage.Text; }
            set
            {
                // Same pattern as Value: unchanged text causes no repaint.
                if (labelMessage.Text != value)
                {
                    labelMessage.Text = value;
                    Refresh();
                    Application.DoEvents();
                }
            }
        }

        /// <summary>
        /// Show dialog
        /// </summary>
        public new void Show()
        {
            base.Show();
        }

        /// <summary>
        /// Hide dialog
        /// </summary>
        public void Hide()
        {
            base.Hide();
        }
    }
}

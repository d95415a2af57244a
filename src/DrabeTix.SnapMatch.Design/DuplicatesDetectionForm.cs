/*
 * Lets a user step through duplicate candidates found by the engine and mark each one as a
 * duplicate or not. Initialize must run first: it stores the Parameters and adds one list row per
 * column. When the form is first shown, it builds an Engine from those parameters, has the
 * engine's duplicates-detection interface compute candidates, and displays the first one. The
 * buttons then move forward or back through that interface, which tracks the current candidate,
 * and the report buttons write or read files next to the latest cache file.
 */
namespace DrabeTix.SnapMatch.Design
{
    using System;
    using System.Windows.Forms;
    using System.IO;
    using DrabeTix.SnapMatch.Core;
    using DrabeTix.SnapMatch.Engine;
    using IDuplicatesDetection = DrabeTix.SnapMatch.Engine.IDuplicatesDetection;

    public partial class DuplicatesDetectionForm : Form
    {
        /// <summary>
        /// Stays null until the form is first shown; the Shown handler checks this so that
        /// candidates are computed only once.
        /// </summary>
        private IDuplicatesDetection IDuplicatesDetection;

        private Parameters parameters = null;

        public DuplicatesDetectionForm()
        {
            InitializeComponent();
        }

        public void Initialize(Parameters parameters)
        {
            this.parameters = parameters;

            foreach (Column column in parameters.CoreParameters.Columns)
            {
                // Sub-items 1 and 2 start empty; ShowDuplicate fills them with the two records'
                // values, matched to rows by index.
                this.listViewRecords.Items.Add(new ListViewItem(new string[] { column.Name, "", "" }));
            }
        }

        private void buttonIsDuplicate_Click(object sender, EventArgs e)
        {
            // Checking the box raises CheckedChanged, which marks the current candidate before
            // moving on; if the box was already checked, nothing is sent.
            this.checkBoxIsDuplicate.Checked = true;
            ShowNextCandidate();
        }

        private void buttonNoDuplicate_Click(object sender, EventArgs e)
        {
            // Clearing the box raises CheckedChanged, which unmarks the current candidate before
            // moving on. If the box is already clear, nothing is sent.
            this.checkBoxIsDuplicate.Checked = false;
            ShowNextCandidate();
        }

        private void buttonWriteReport_Click(object sender, EventArgs e)
        {
            // Both report files go in the directory of the latest cache file, and ReadReport reads
            // the same report name that is written here.
            string path = System.IO.Path.GetDirectoryName(this.parameters.GetLatestCacheFileName());
            this.IDuplicatesDetection.WriteResults(
                System.IO.Path.Combine(path, "SnapMatchReport.txt"), 
                System.IO.Path.Combine(path, "SnapMatchDataFileReduced.txt"));
        }

        private void buttonReadReport_Click(object sender, EventArgs e)
        {
            string path = System.IO.Path.GetDirectoryName(this.parameters.GetLatestCacheFileName());
            this.IDuplicatesDetection.ReadReport(System.IO.Path.Combine(path, "SnapMatchReport.txt"));
        }

        private void buttonClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void ShowNextCandidate()
        {
            Duplicate duplicate = this.IDuplicatesDetection.GetNextDuplicateCandidate();

            // On null, the rows keep showing the last candidate and only the title changes.
            if (duplicate == null)
            {
                this.labelTitle.Text = "No more similar candidates";
                return;
            }

            ShowDuplicate(duplicate);
        }

        private void ShowDuplicate(Duplicate duplicate)
        {
            // Row i shows cell i of each record, so both arrays must follow the order of
            // CoreParameters.Columns and hold at least one entry per row.
            string[] cellsLow = this.IDuplicatesDetection.GetCellsToRecordNumber(duplicate.RecordNumberLow);
            string[] cellsHigh = this.IDuplicatesDetection.GetCellsToRecordNumber(duplicate.RecordNumberHigh);

            this.labelTitle.Text = string.Format(
                "RecordNumbers {0} and {1} are similar {2}",
                duplicate.RecordNumberLow,
                duplicate.RecordNumberHigh,
                duplicate.Confidence);

            for (int i = 0; i < this.listViewRecords.Items.Count; i++)
            {
                this.listViewRecords.Items[i].SubItems[1].Text = cellsLow[i];
                this.listViewRecords.Items[i].SubItems[2].Text = cellsHigh[i];
            }

            // If this changes the box, CheckedChanged sends the value just read back through
            // SetIsDuplicate.
            this.checkBoxIsDuplicate.Checked = duplicate.IsDuplicate;
        }

        private void DuplicatesDetectionForm_Shown(object sender, EventArgs e)
        {
            if (this.IDuplicatesDetection == null)
            {
                try
                {
                    this.labelTitle.Text = "Computing duplicates ...";
                    // Refresh paints the label immediately, because the computation below blocks
                    // the UI thread before the message loop can redraw it.
                    this.labelTitle.Refresh();
                    Cursor.Current = Cursors.WaitCursor;
                    Engine engine = Engine.CreateEngine(this.parameters);
                    this.IDuplicatesDetection = engine.GetDuplicatesDetectionInterface();
                    this.IDuplicatesDetection.ComputeDuplicateCandidates();
                    ShowNextCandidate();
                }
                finally
                {
                    // The finally block restores the cursor even if engine creation or candidate
                    // computation throws.
                    Cursor.Current = Cursors.Default;
                }
            }
        }

        private void buttonBack_Click(object sender, EventArgs e)
        {
            Duplicate duplicate = this.IDuplicatesDetection.GetPreviousDuplicateCandidate();

            if (duplicate == null)
            {
                this.labelTitle.Text = "No more similar candidates";
                return;
            }

            ShowDuplicate(duplicate);
        }

        private void checkBoxIsDuplicate_CheckedChanged(object sender, EventArgs e)
        {
            this.IDuplicatesDetection.SetIsDuplicate(this.checkBoxIsDuplicate.Checked);
        }
    }
}

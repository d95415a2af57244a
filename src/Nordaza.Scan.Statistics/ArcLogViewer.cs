/*
 * Shows an archive log in a read-only grid in a modal window, either grouped as one row per job or
 * as one row per document. Show stores the log and settings, then blocks in ShowDialog. The Shown
 * event then runs FillGrid, which binds either the job list or the document list depending on
 * m_bGroupByJob. The View menu items flip that flag and refill the grid. Opening a file replaces
 * m_DocLog and drops the cached job list. Drill-down opens a second instance of this form in
 * single-job mode with a filtered log; that instance hides the View menu, so it cannot drill down
 * again.
 */
using System;
using System.Diagnostics;
using System.Text;
using System.Windows.Forms;
using Nordaza.Clients.CommonLibrary;
using System.Xml.Serialization;

namespace Nordaza.Scan.Statistics
{
	[System.Runtime.InteropServices.ComVisible (false)]
    public partial class ArcLogViewer : Form
    {
		/// <summary>
		/// Drives both the warning menu's visibility and whether Save is enabled; FillGrid
		/// re-applies both at its end.
		/// </summary>
		private bool   m_bValidData = true;
		private DocLog m_DocLog = null;
		/// <summary>
		/// Job grouping is built lazily from m_DocLog and cached; null means it must be rebuilt, so
		/// every path that replaces m_DocLog resets this.
		/// </summary>
		private JobList m_Jobs = null;
		private bool   m_bGroupByJob = true;
		/// <summary>
		/// Set only for a drill-down window; it forces document view and makes OpenJobDetails do
		/// nothing.
		/// </summary>
		private bool   m_bViewSingleJob = false;
		private string m_DefaultPath = "";
		private string m_LogFilePrefix = "";
		private string m_FileSource = "";

		public ArcLogViewer()
		{
			InitializeComponent();
		}

        /// <summary>
        /// All fields are assigned before ShowDialog because the grid is filled from them only
        /// later, in the Shown handler; the call returns only after the window closes.
        /// </summary>
        internal void Show(DocLog dl, string sFileName, bool bValidData, string sDefaultPath, string sLogFilePrefix, bool bSingleJob = false)
        {
            m_DocLog = dl;
			m_Jobs = null;
            m_bValidData = bValidData;
            m_DefaultPath = sDefaultPath;
            m_LogFilePrefix = sLogFilePrefix;
            m_FileSource = sFileName;
            m_bGroupByJob = true;
            m_bViewSingleJob = bSingleJob;

            this.Text = StringTable.GetString("TitleDocuments");

            m_MenuWarning.Visible = !m_bValidData;
            m_StatusLabel1.Text = "";
            m_StatusLabel2.Text = "";

            // A single-job window always lists documents, so grouping is turned off and the
            // controls that would change the view or source are hidden or disabled.
            if (m_bViewSingleJob)
            {
                m_bGroupByJob = false;
                m_MenuView.Visible = false;
                m_MenuFile_OpenOld.Enabled = false;
            }

            this.ShowDialog();
        }

		private void FillGrid()
		{
			try
            {
                if (m_DocLog == null)
				{
					Trace.WriteLine("data reference is NULL!", "2.LOGSEV");
				}
				else
				{
					dataGridView1.DataSource = null;
					dataGridView1.Rows.Clear();
					dataGridView1.Columns.Clear();

					m_StatusLabel2.Text = "Building list ...";

                    if (m_bGroupByJob)
                    {
						// Switching back to job view reuses the cached grouping instead of
						// regrouping the whole log.
						if (m_Jobs == null)
						{
							m_Jobs = m_DocLog.GetJobLog();
						}
						dataGridView1.DataSource = m_Jobs.GetList();
					}
					else
						dataGridView1.DataSource = m_DocLog.GetList();

                    if (m_bViewSingleJob)
                    {
                        this.Text = StringTable.GetString("TitleJobDetails") + " - " + m_FileSource;
                    }
                    else
					{
						if (m_bGroupByJob)
							this.Text = StringTable.GetString("TitleJobs") + " - " + m_FileSource;
						else
							this.Text = StringTable.GetString("TitleDocuments") + " - " + m_FileSource;
                    }

                    m_StatusLabel2.Text = "";

					// This empty-header column takes the leftover width so the bound columns keep
					// their content-based widths; its empty header also keeps it out of the
					// localization loop below.
					int f = dataGridView1.Columns.Add("fill", "");
					dataGridView1.Columns[f].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
					dataGridView1.Columns[f].MinimumWidth = 20;

                    // RowCount holds only data rows here, since AllowUserToAddRows is false and no
                    // placeholder row is added.
                    int iCount = dataGridView1.RowCount;
                    
					if (m_bGroupByJob)
                    {
                        m_StatusLabel1.Text = String.Format(StringTable.GetString("LabelJobs"), iCount);
					}
					else
                    {
						m_StatusLabel1.Text = String.Format(StringTable.GetString("LabelDocuments"), iCount);
                    }

					m_StatusLabel2.Text = "";

					int n = dataGridView1.ColumnCount;
					if (n > 0)
					{
						foreach (DataGridViewColumn c in dataGridView1.Columns)
						{
							String sCol = c.HeaderText;
							if (!String.IsNullOrEmpty(sCol))
							{
								// Bound headers arrive as raw property names and are swapped for
								// their localized text.
								c.HeaderText = DocRecord.GetLocalizedHeader(sCol);
							}
						}
					}

					int last = dataGridView1.RowCount;
					if (last > 0)
					{
						// Setting CurrentCell to the last row scrolls it into view.
						dataGridView1.CurrentCell = dataGridView1.Rows[last - 1].Cells[0];
						dataGridView1.AutoResizeColumns(DataGridViewAutoSizeColumnsMode.DisplayedCells);
					}
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLine("exception: " + ex.ToString(), "2.LOGSEV");
				MessageBox.Show("Exception:\n\n" + ex.ToString(), Caption.EnterpriseScan, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}

			// These lines sit outside the try, so the menus match m_bValidData even when filling
			// failed.
			m_MenuWarning.Visible = !m_bValidData;
			m_MenuFile_Save.Enabled = m_bValidData;
		}

		private void OnShown(object sender, EventArgs e)
		{
			this.FillGrid();
		}

		private void OnResizeEnd(object sender, EventArgs e)
		{
			dataGridView1.AutoResizeColumns(DataGridViewAutoSizeColumnsMode.DisplayedCells);
		}

		private void m_MenuFile_Save_Click(object sender, EventArgs e)
		{
			SaveFileDialog dlg = new SaveFileDialog();
			dlg.Filter = "CSV files (*.csv)|*.csv";

			if (dlg.ShowDialog() == DialogResult.OK)
			{
				// In job view m_Jobs was already filled by FillGrid, so the export writes exactly
				// the list being shown.
				if (m_bGroupByJob)
				{
					m_Jobs.SaveAsCsv(dlg.FileName);
				}
				else
				{
					m_DocLog.SaveAsCsv(dlg.FileName);
				}

				MessageBox.Show(StringTable.GetString("MessageExportSuccess"), Caption.EnterpriseScan);
			}

			dlg.Dispose();
		}

		private void m_MenuFile_Exit_Click(object sender, EventArgs e)
		{
			this.Close();
		}

		private void m_MenuFile_OpenOld_Click(object sender, EventArgs e)
		{
			OpenFileDialog dlg = new OpenFileDialog();
			dlg.CheckFileExists = true;
			dlg.CheckPathExists = true;
			dlg.InitialDirectory = m_DefaultPath;
			dlg.Filter = "ArcLog files (*.dat)|" + m_LogFilePrefix + "*.dat";
			dlg.FilterIndex = 1;

			if (dlg.ShowDialog() == DialogResult.OK)
			{
				bool bValid = false;
                // The validity result comes back through the ref argument and replaces the flag of
                // the previous log.
                m_DocLog = m_DocLog.LoadFromFile(dlg.FileName, ref bValid);
				m_bValidData = bValid;
				m_Jobs = null;
				this.Text = dlg.FileName;
				m_MenuWarning_InvalidData.Visible = !m_bValidData;
				m_MenuFile_Save.Enabled = m_bValidData;
				// The view is reset to jobs with matching check marks, since m_Jobs was just
				// cleared and must be rebuilt from the new log.
				m_MenuView_Documents.Checked = false;
                m_MenuView_Jobs.Checked = true;
                m_bGroupByJob = true;

				this.FillGrid();

				MessageBox.Show(StringTable.GetString("MessageLoadingSuccess"), Caption.EnterpriseScan);
			}

			dlg.Dispose();
		}

		private void m_MenuView_Group_Click(object sender, EventArgs e)
		{
			m_MenuView_Documents.Checked = false;
			m_MenuView_Jobs.Checked = true;
			m_bGroupByJob = true;
			this.FillGrid();
		}

		private void m_MenuView_Documents_Click(object sender, EventArgs e)
		{
			m_MenuView_Jobs.Checked = false;
			m_MenuView_Documents.Checked = true;
			m_bGroupByJob = false;
			this.FillGrid();
		}

		private void OnHelpRequested(object sender, HelpEventArgs hlpevent)
		{
			HtmlHelpWrapper.Help(this, 199030u);
			hlpevent.Handled = true;
		}

		private void m_MenuWarning_InvalidData_Click(object sender, EventArgs e)
		{

		}

        private void m_MenuView_JobDetails_Click(object sender, EventArgs e)
        {
            OpenJobDetails();
        }

        private void dataGridView1_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // RowIndex is -1 for the column header, so double-clicking a header opens nothing.
            if (e.RowIndex >= 0)
            {
                OpenJobDetails();
            }
        }

        private void OpenJobDetails()
        {
            if (!m_bViewSingleJob && dataGridView1.RowCount > 0 && dataGridView1.SelectedRows.Count > 0)
            {
                var row = dataGridView1.SelectedRows[0];
                // The first cell's text serves both as the filter key for the child log and as the
                // child window's source name.
                var sJobName = row.Cells[0].Value.ToString();

                ArcLogViewer newWindow = new ArcLogViewer();
                DocLog dl = m_DocLog.FilterByTimeStamp(sJobName);
                newWindow.Show(dl, sJobName, m_bValidData, m_DefaultPath, m_LogFilePrefix, true);
                // Show blocks until the child window closes, so disposing right after is only
                // reached once it is gone.
                newWindow.Dispose();
            }
        }

        private void OnKeyPressed(object sender, KeyPressEventArgs e)
        {
            // Character 27 is Escape; marking it handled keeps the grid from processing it
            // further.
            if (e.KeyChar == (char)27)
            {
                e.Handled = true;
                this.Close();
            }
        }
    }
}

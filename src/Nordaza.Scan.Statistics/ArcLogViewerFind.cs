/*
 * Find dialog with a search text box, a Find Next button and an Up/Down direction choice, with
 * Down checked initially. Editing the text keeps Find Next enabled only while the box holds text.
 */
using System;
using System.Windows.Forms;

namespace Nordaza.Scan.Statistics
{
    public partial class ArcLogViewerFind : Form
    {
        public ArcLogViewerFind()
        {
            InitializeComponent();
        }

        private void buttonFindNext_Click(object sender, EventArgs e)
        {
            MessageBox.Show("Not implemented", "DEBUG");
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {

        }

        private void radioUp_CheckedChanged(object sender, EventArgs e)
        {
            
        }

        private void radioDown_CheckedChanged(object sender, EventArgs e)
        {
            
        }

        private void textBoxFindWhat_TextChanged(object sender, EventArgs e)
        {
            buttonFindNext.Enabled = !String.IsNullOrEmpty(textBoxFindWhat.Text);
        }
    }
}

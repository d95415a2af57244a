using System.Windows.Forms;

namespace DalmeVia.Common
{
    /// <summary>
    /// Edits the settings of a date field's practice (the invoice date's limits) in place; no
    /// practice shows nothing.
    /// </summary>
    public class InvoiceDateMethodSettingsControl : UserControl
    {
        private readonly PropertyGrid grid = new PropertyGrid { Dock = DockStyle.Fill };

        public InvoiceDateMethodSettingsControl()
        {
            Controls.Add(grid);
        }

        public Practice Practice
        {
            get { return grid.SelectedObject as Practice; }
            set { grid.SelectedObject = value; }
        }
    }
}

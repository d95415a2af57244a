using System.Globalization;
using System.Linq;
using System.Windows.Forms;

namespace Bob
{
    /// <summary>Lets the user pick cultures (several at once) of the list it is given.</summary>
    public class CultureSelectionList : Form
    {
        private readonly ListBox cultures = new ListBox { SelectionMode = SelectionMode.MultiExtended, DisplayMember = "DisplayName" };

        public CultureSelectionList()
        {
            Text = "Add Cultures";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new System.Drawing.Size(320, 400);
            cultures.SetBounds(10, 10, 300, 345);
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            ok.SetBounds(150, 365, 75, 25);
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            cancel.SetBounds(235, 365, 75, 25);
            Controls.AddRange(new Control[] { cultures, ok, cancel });
            AcceptButton = ok;
            CancelButton = cancel;
        }

        public CultureInfo[] ListToShow
        {
            set
            {
                cultures.Items.Clear();
                cultures.Items.AddRange(value);
            }
        }

        public CultureInfo[] SelectedItems
        {
            get { return cultures.SelectedItems.Cast<CultureInfo>().ToArray(); }
        }
    }
}

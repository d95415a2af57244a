using System.Windows.Forms;

namespace Bob
{
    /// <summary>Lets the user pick the rules to export (several at once).</summary>
    public class RuleSelection : Form
    {
        public ListBox RuleList { get; } = new ListBox { SelectionMode = SelectionMode.MultiExtended };

        public RuleSelection()
        {
            Text = "Export Rules";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new System.Drawing.Size(320, 300);
            RuleList.SetBounds(10, 10, 300, 245);
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            ok.SetBounds(150, 265, 75, 25);
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            cancel.SetBounds(235, 265, 75, 25);
            Controls.AddRange(new Control[] { RuleList, ok, cancel });
            AcceptButton = ok;
            CancelButton = cancel;
        }
    }
}

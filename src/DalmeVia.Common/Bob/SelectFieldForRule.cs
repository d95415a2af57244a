using System.Windows.Forms;

namespace Bob
{
    /// <summary>Lets the user pick the field a rule is attached to.</summary>
    public class SelectFieldForRule : Form
    {
        public ListBox FieldList { get; } = new ListBox();

        public SelectFieldForRule()
        {
            Text = "Attach Rule to Field";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new System.Drawing.Size(320, 300);
            FieldList.SetBounds(10, 10, 300, 245);
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            ok.SetBounds(150, 265, 75, 25);
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            cancel.SetBounds(235, 265, 75, 25);
            Controls.AddRange(new Control[] { FieldList, ok, cancel });
            AcceptButton = ok;
            CancelButton = cancel;
        }
    }
}

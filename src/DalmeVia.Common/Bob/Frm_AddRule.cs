using System.ComponentModel;
using System.Windows.Forms;

namespace Bob
{
    /// <summary>
    /// Asks for a new rule: an existing rule to copy (or the empty entry) and the new rule's name.
    /// OK raises ButtonOkClicked with the name as sender; a handler that cancels keeps the dialog open.
    /// </summary>
    public class Frm_AddRule : Form
    {
        public ComboBox ListOfRules { get; } = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
        public TextBox RuleName { get; } = new TextBox();
        public event CancelEventHandler ButtonOkClicked;

        public Frm_AddRule()
        {
            Text = "Add New Rule";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new System.Drawing.Size(420, 120);
            Label copy = new Label { Text = "Copy of", AutoSize = true };
            copy.SetBounds(10, 13, 80, 20);
            ListOfRules.SetBounds(100, 10, 310, 21);
            Label name = new Label { Text = "Name", AutoSize = true };
            name.SetBounds(10, 43, 80, 20);
            RuleName.SetBounds(100, 40, 310, 20);
            Button ok = new Button { Text = "OK" };
            ok.SetBounds(250, 85, 75, 25);
            ok.Click += (sender, e) =>
            {
                CancelEventArgs args = new CancelEventArgs();
                ButtonOkClicked?.Invoke(RuleName.Text, args);
                if (!args.Cancel)
                {
                    DialogResult = DialogResult.OK;
                }
            };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            cancel.SetBounds(335, 85, 75, 25);
            Controls.AddRange(new Control[] { copy, ListOfRules, name, RuleName, ok, cancel });
            AcceptButton = ok;
            CancelButton = cancel;
        }
    }
}

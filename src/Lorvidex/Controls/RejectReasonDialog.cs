// RejectReasonDialog stands in no folder; written from its caller, the business application's reject
// command: the user picks an action and a reason for rejecting the document, or types a reason of
// their own (code 6, which the application then stores with the listed reasons).
namespace Lorvidex.Controls
{
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;

    public class RejectReasonDialog : Form
    {
        /// <summary>The code of a reason the user typed rather than picked.</summary>
        public const int OwnReason = 6;

        private readonly ComboBox cbAction = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly ComboBox cbReason = new ComboBox { DropDownStyle = ComboBoxStyle.DropDown };

        public RejectReasonDialog(bool reasonsFromDatabase)
        {
            Text = "Reject document";
            ClientSize = new Size(380, 150);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = false;
            Actions = new List<string> { "Reject" };
            Reasons = new List<string>();
            ReasonsFromDatabase = reasonsFromDatabase;

            cbAction.SetBounds(12, 12, 356, 23);
            cbReason.SetBounds(12, 48, 356, 23);
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            ok.SetBounds(212, 110, 75, 26);
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            cancel.SetBounds(293, 110, 75, 26);
            Controls.AddRange(new Control[] { cbAction, cbReason, ok, cancel });
            AcceptButton = ok;
            CancelButton = cancel;
            Load += delegate
            {
                cbAction.Items.AddRange(Actions.ToArray());
                cbAction.SelectedIndex = cbAction.Items.Count > 0 ? 0 : -1;
                cbReason.Items.AddRange(Reasons.ToArray());
            };
            FormClosing += delegate { if (DialogResult == DialogResult.OK) TakeReason(); };
        }

        public bool ReasonsFromDatabase { get; private set; }

        /// <summary>The actions offered (from the cloud profile's reject reasons, or Reject alone).</summary>
        public List<string> Actions { get; private set; }

        /// <summary>The reasons offered; a reason the user typed is added.</summary>
        public List<string> Reasons { get; set; }

        /// <summary>The rejected document goes to training (the learning provider).</summary>
        public bool RejectToTrain { get; set; }

        public string Action { get; private set; }

        public string Reason { get; set; }

        /// <summary>The index of the picked reason, or OwnReason for a typed one.</summary>
        public int UserReason { get; set; }

        /// <summary>Takes the picked action and the picked or typed reason.</summary>
        public void TakeReason()
        {
            Action = cbAction.SelectedItem as string;
            Reason = cbReason.Text.Trim();
            UserReason = Reasons.IndexOf(Reason);
            if (UserReason < 0)
            {
                UserReason = OwnReason;
                if (Reason.Length > 0)
                {
                    Reasons.Add(Reason);
                }
            }
        }
    }
}

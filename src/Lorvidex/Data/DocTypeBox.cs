// DocTypeBox stands in no folder; written from its caller, the DSP flow provider: asks for the SAP
// archive document type (AR_OBJECT) the processed documents are stored under. OK without a type
// answers Retry, so the caller shows it again.
namespace Lorvidex.Data
{
    using System.Drawing;
    using System.Windows.Forms;

    public class DocTypeBox : Form
    {
        private readonly TextBox tbDocType = new TextBox();

        public DocTypeBox()
        {
            Text = "Document type";
            ClientSize = new Size(320, 90);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = false;
            tbDocType.SetBounds(12, 12, 296, 23);
            Button ok = new Button { Text = "OK" };
            ok.SetBounds(152, 52, 75, 26);
            ok.Click += delegate
            {
                selectedItem = tbDocType.Text.Trim();
                DialogResult = selectedItem.Length == 0 ? DialogResult.Retry : DialogResult.OK;
            };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            cancel.SetBounds(233, 52, 75, 26);
            Controls.AddRange(new Control[] { tbDocType, ok, cancel });
            AcceptButton = ok;
            CancelButton = cancel;
        }

        /// <summary>The archive document type entered.</summary>
        public string selectedItem = string.Empty;
    }
}

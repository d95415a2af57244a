using System.Windows.Forms;
using DalmeVia.Common;

namespace Bob
{
    /// <summary>
    /// Edits an archive document type (name, company code, SAP system); OK writes the values to
    /// the type it was opened with.
    /// </summary>
    public class ArchiveDocumentTypeDialog : Form
    {
        private readonly ArchiveDocumentType archiveDocumentType;
        private readonly TextBox name = new TextBox { CharacterCasing = CharacterCasing.Upper };
        private readonly TextBox companyCode = new TextBox();
        private readonly TextBox sapSystem = new TextBox();

        public ArchiveDocumentTypeDialog(ArchiveDocumentType archiveDocumentType)
        {
            this.archiveDocumentType = archiveDocumentType;
            Text = "Archive Document Type";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new System.Drawing.Size(320, 130);
            int top = 10;
            foreach (var row in new[] { new { Text = "Name", Box = name }, new { Text = "Company code", Box = companyCode }, new { Text = "SAP system", Box = sapSystem } })
            {
                Label label = new Label { Text = row.Text, AutoSize = true };
                label.SetBounds(10, top + 3, 100, 20);
                row.Box.SetBounds(120, top, 190, 20);
                Controls.Add(label);
                Controls.Add(row.Box);
                top += 28;
            }
            name.Text = archiveDocumentType.Name;
            companyCode.Text = archiveDocumentType.CompanyCode;
            sapSystem.Text = archiveDocumentType.SapSystem;
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            ok.SetBounds(150, 95, 75, 25);
            ok.Click += (sender, e) =>
            {
                this.archiveDocumentType.Name = name.Text;
                this.archiveDocumentType.CompanyCode = companyCode.Text;
                this.archiveDocumentType.SapSystem = sapSystem.Text;
            };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            cancel.SetBounds(235, 95, 75, 25);
            Controls.Add(ok);
            Controls.Add(cancel);
            AcceptButton = ok;
            CancelButton = cancel;
        }
    }
}

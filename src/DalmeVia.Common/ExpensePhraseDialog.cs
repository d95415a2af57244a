using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace DalmeVia.Common
{
    /// <summary>
    /// Edits the notations of one word translation (the phrases of an expense qualifier, or the
    /// notations of a currency), one a line. OK writes the lines back to WordTranslation as its
    /// notations, each with the translation's ISO code.
    /// </summary>
    public class ExpensePhraseDialog : Form
    {
        private readonly TextBox notations = new TextBox();
        private WordTranslation wordTranslation;

        public ExpensePhraseDialog(bool currencyList)
        {
            Text = currencyList ? "Currency notations" : "Expense phrases";
            Width = 400;
            Height = 400;
            notations.Multiline = true;
            notations.ScrollBars = ScrollBars.Vertical;
            notations.Dock = DockStyle.Fill;
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Bottom };
            Controls.Add(notations);
            Controls.Add(ok);
            Controls.Add(cancel);
            AcceptButton = ok;
            CancelButton = cancel;
            ok.Click += delegate { Apply(); };
        }

        public WordTranslation WordTranslation
        {
            get { return wordTranslation; }
            set
            {
                wordTranslation = value;
                List<string> lines = new List<string>();
                if (value.Notations != null)
                {
                    value.Notations.ForEach(n => lines.Add(n.Notation));
                }
                notations.Lines = lines.ToArray();
            }
        }

        public string ISO
        {
            get { return wordTranslation.ISO; }
        }

        private void Apply()
        {
            List<ExtendedNotation> list = new List<ExtendedNotation>();
            foreach (string line in notations.Lines)
            {
                if (line.Length > 0)
                {
                    list.Add(new ExtendedNotation(line, null) { ISO = wordTranslation.ISO });
                }
            }
            wordTranslation.Notations = list;
        }
    }
}

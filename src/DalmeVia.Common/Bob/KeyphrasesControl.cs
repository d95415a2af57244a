/*
 * Shows an editable list of key phrases in a one-column grid and reports edits through a callback.
 * Init stores the starting phrases and the callback, then fills the grid. When the grid loses
 * focus after validation, the rows are read back into a cleaned array. The callback fires only if
 * that array differs from the starting phrases.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Bob {
    public partial class KeyPhrasesControl : UserControl {
        string[] originalPhrases;
        PhrasesChangedDelegate phrasesChangedDelegate;

        public KeyPhrasesControl() {
            InitializeComponent();
            // Fixes the grid at one column so `Cells[0]` exists in every row that ViewToModel
            // reads.
            dgvPhrases.ColumnCount = 1;
        }


        public void Init(string[] phrases, PhrasesChangedDelegate phrasesChangedDelegate) {

            this.phrasesChangedDelegate = phrasesChangedDelegate;
            originalPhrases = phrases;
            ModelToView(phrases);
        }

        private void ModelToView(string[] phrases) {
            foreach (string t in phrases)
                dgvPhrases.Rows.Add(new object[] { t });
        }

        /// <summary>
        /// Drops null or empty cells, which covers the grid's blank new-entry row, and keeps the
        /// first copy of each repeated phrase. For example, rows "a", "b", "a", "" give ["a", "b"].
        /// </summary>
        private string[] ViewToModel() {
            List<string> keyPhrases = new List<string>();
            foreach (DataGridViewRow row in dgvPhrases.Rows) {
                string phrase = (string)row.Cells[0].Value;
                if (!string.IsNullOrEmpty(phrase) && !keyPhrases.Contains(phrase)) {
                    keyPhrases.Add(phrase);
                }
            }

            return keyPhrases.ToArray();
        }

        private void dgvPhrases_Validated(object sender, EventArgs e) {
            // Init must have supplied the callback before any validation can report a change.
            if (phrasesChangedDelegate == null) {
                throw new InvalidOperationException("Init of KeyPhrasesControl must be called first");
            }
            string[] phrases = ViewToModel();
            // The comparison is order-sensitive, so reordering the same phrases also counts as a
            // change.
            if (!originalPhrases.SequenceEqual(phrases)) {
                phrasesChangedDelegate(phrases);
            }
        }
    }
}

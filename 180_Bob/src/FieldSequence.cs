using System.Windows.Forms;
using DalmeVia.Common;

namespace Bob
{
    /// <summary>
    /// The settings dialog's view of one rule: its steps in order, the selected step's sequence and
    /// parameters editable in the grid below, and the cultures a rule test parses with.
    /// </summary>
    public class FieldSequence : UserControl
    {
        private readonly ListBox steps = new ListBox();
        private readonly PropertyGrid step = new PropertyGrid();
        private readonly Label rule = new Label { AutoSize = true };
        private readonly bool editable;

        public FieldSequence(bool editable)
        {
            this.editable = editable;
            rule.SetBounds(8, 8, 400, 20);
            steps.SetBounds(8, 30, 400, 120);
            steps.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            step.SetBounds(8, 156, 400, 200);
            step.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            step.Enabled = editable;
            steps.SelectedIndexChanged += (sender, e) => step.SelectedObject = steps.SelectedItem;
            Controls.AddRange(new Control[] { rule, steps, step });
        }

        /// <summary>The invoice document type strategy whose tables a rule test reads; none when null.</summary>
        public InvoiceDocumentTypeStrategy Idts { get; set; }

        /// <summary>The definitions of the norm fields the rules belong to.</summary>
        public NormFieldManager NormFields { get; set; }

        /// <summary>The display culture a rule test shows its results in.</summary>
        public string DisplayCulture { get; private set; }

        /// <summary>The cultures (space-separated) a rule test parses with.</summary>
        public string ParseCultureList { get; private set; }

        public void ConnectTest(string displayCulture, string parseCultureList)
        {
            SetCultures(displayCulture, parseCultureList);
        }

        public void SetCultures(string displayCulture, string parseCultureList)
        {
            DisplayCulture = displayCulture;
            ParseCultureList = parseCultureList;
        }

        /// <summary>Shows the rule's steps.</summary>
        public void FillGrid(NormField normField)
        {
            rule.Text = normField != null ? normField.Description : string.Empty;
            steps.Items.Clear();
            step.SelectedObject = null;
            if (normField == null)
            {
                return;
            }
            foreach (NormStep normStep in normField.NormSteps)
            {
                steps.Items.Add(normStep);
            }
        }
    }
}

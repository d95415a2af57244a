namespace DrabeTix.Modules.Art
{
    using System.Drawing;
    using System.Windows.Forms;

    using DrabeTix.Runtime;

    /// <summary>
    /// The candidates collector's settings editor, which the module names by its ComponentDesigner
    /// attribute: the collection folder, the most candidates, when a document is collected, and the
    /// fields it checks. The controls write into the settings that <see cref="Configure"/> hands in.
    /// </summary>
    public class CandidatesCollectorTransformerDesigner : UserControl, IComponentDesigner
    {
        private readonly TextBox textBoxFolder = new TextBox();
        private readonly NumericUpDown numericMax = new NumericUpDown() { Maximum = 1000000 };
        private readonly CheckBox checkBoxAlways = new CheckBox() { Text = "Always" };
        private readonly CheckBox checkBoxNoSample = new CheckBox() { Text = "No sample found" };
        private readonly CheckBox checkBoxNumber = new CheckBox() { Text = "Fields not read, at least:" };
        private readonly NumericUpDown numericNumber = new NumericUpDown() { Minimum = 1, Maximum = 1000 };
        private readonly CheckBox checkBoxExceptSample = new CheckBox() { Text = "Except when a sample was found" };
        private readonly CheckBox checkBoxExceptValue = new CheckBox() { Text = "Except when the value is in the value list" };
        private readonly ListView listViewFields = new ListView() { View = View.Details };
        private CandidatesCollectorTransformerSettings settings;

        public CandidatesCollectorTransformerDesigner()
        {
            Controls.Add(new Label() { Text = "Collection folder:", Bounds = new Rectangle(8, 10, 110, 20) });
            textBoxFolder.SetBounds(120, 8, 240, 24);
            Controls.Add(new Label() { Text = "Most candidates:", Bounds = new Rectangle(8, 40, 110, 20) });
            numericMax.SetBounds(120, 38, 80, 24);
            int y = 70;
            foreach (CheckBox box in new[] { checkBoxAlways, checkBoxNoSample, checkBoxNumber, checkBoxExceptSample, checkBoxExceptValue })
            {
                box.SetBounds(8, y, 280, 24);
                y += 26;
            }
            numericNumber.SetBounds(290, 122, 60, 24);
            listViewFields.Columns.Add("Field", 200);
            listViewFields.Columns.Add("Source", 100);
            listViewFields.SetBounds(8, y + 4, 352, 120);
            Controls.AddRange(new Control[] { textBoxFolder, numericMax, checkBoxAlways, checkBoxNoSample, checkBoxNumber, numericNumber, checkBoxExceptSample, checkBoxExceptValue, listViewFields });

            textBoxFolder.TextChanged += (sender, e) => settings.CollectionFolder = textBoxFolder.Text;
            numericMax.ValueChanged += (sender, e) => settings.MaxCandidatesCount = (int)numericMax.Value;
            checkBoxAlways.CheckedChanged += (sender, e) => settings.Always = checkBoxAlways.Checked;
            checkBoxNoSample.CheckedChanged += (sender, e) => settings.NoSampleFound = checkBoxNoSample.Checked;
            checkBoxNumber.CheckedChanged += (sender, e) => settings.NumberOfFields = checkBoxNumber.Checked;
            numericNumber.ValueChanged += (sender, e) => settings.Number = (int)numericNumber.Value;
            checkBoxExceptSample.CheckedChanged += (sender, e) => settings.ExceptSampleFound = checkBoxExceptSample.Checked;
            checkBoxExceptValue.CheckedChanged += (sender, e) => settings.ExceptInValueList = checkBoxExceptValue.Checked;
        }

        public void Configure(object settings, SettingsContext context)
        {
            this.settings = (CandidatesCollectorTransformerSettings)settings;
            // As stored: a folder starting with .\ is below the sitemap's folder.
            textBoxFolder.Text = this.settings.CollectionFolder;
            numericMax.Value = this.settings.MaxCandidatesCount;
            checkBoxAlways.Checked = this.settings.Always;
            checkBoxNoSample.Checked = this.settings.NoSampleFound;
            checkBoxNumber.Checked = this.settings.NumberOfFields;
            numericNumber.Value = this.settings.Number;
            checkBoxExceptSample.Checked = this.settings.ExceptSampleFound;
            checkBoxExceptValue.Checked = this.settings.ExceptInValueList;
            listViewFields.Items.Clear();
            foreach (CollectFieldItem item in this.settings.FieldList)
            {
                item.BindedField.DataSchemaDesigner = context.Schema;
                listViewFields.Items.Add(new CandidateFieldListViewItem(item));
            }
        }

        bool IComponentDesigner.Validate()
        {
            return Validate();
        }

        public object Save()
        {
            return settings;
        }
    }
}

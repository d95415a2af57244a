namespace DrabeTix.Modules.Art
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    using DrabeTix.Runtime;

    /// <summary>
    /// The voter module's settings editor, which the module names by its ComponentDesigner attribute:
    /// whether the intermediate documents stay, and the voting of the fields that no item names.
    /// The controls write into the settings that <see cref="Configure"/> hands in.
    /// </summary>
    public class VoterTransformerDesigner : UserControl, IComponentDesigner
    {
        private readonly CheckBox checkBoxKeep = new CheckBox();
        private readonly ComboBox comboBoxMode = new ComboBox();
        private readonly NumericUpDown numericConfidence = new NumericUpDown();
        private VoterTransformerSettings settings;

        public VoterTransformerDesigner()
        {
            checkBoxKeep.Text = "Keep extraction and ART results";
            checkBoxKeep.SetBounds(8, 8, 280, 24);
            Label labelMode = new Label() { Text = "Voting mode:", Bounds = new Rectangle(8, 40, 100, 20) };
            comboBoxMode.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBoxMode.Items.AddRange(Array.ConvertAll(Enum.GetNames(typeof(VotingMode)), name => (object)name));
            comboBoxMode.SetBounds(112, 38, 176, 24);
            Label labelConfidence = new Label() { Text = "ART confidence:", Bounds = new Rectangle(8, 72, 100, 20) };
            numericConfidence.Maximum = 100;
            numericConfidence.SetBounds(112, 70, 64, 24);
            Controls.AddRange(new Control[] { checkBoxKeep, labelMode, comboBoxMode, labelConfidence, numericConfidence });
            checkBoxKeep.CheckedChanged += (sender, e) => settings.KeepIntermediateResults = checkBoxKeep.Checked;
            comboBoxMode.SelectedIndexChanged += (sender, e) => settings.DefaultVoterItem.VotingMode = (VotingMode)Enum.Parse(typeof(VotingMode), (string)comboBoxMode.SelectedItem);
            numericConfidence.ValueChanged += (sender, e) => settings.DefaultVoterItem.Confidence = (int)numericConfidence.Value;
        }

        public void Configure(object settings, SettingsContext context)
        {
            this.settings = (VoterTransformerSettings)settings;
            checkBoxKeep.Checked = this.settings.KeepIntermediateResults;
            comboBoxMode.SelectedItem = this.settings.DefaultVoterItem.VotingMode.ToString();
            numericConfidence.Value = this.settings.DefaultVoterItem.Confidence;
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

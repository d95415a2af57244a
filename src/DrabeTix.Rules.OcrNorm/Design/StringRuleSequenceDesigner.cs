using System;
using System.Windows.Forms;

namespace DrabeTix.Rules.OcrNorm.Design
{
    /// <summary>
    /// Edits the rules of a string rule sequence: the rules in their order, a menu of the rule
    /// types (the classes of this assembly marked OcrNorm), and the designer of the selected rule
    /// (PhraseDesigner for a phrase list, a property grid for the others).
    /// </summary>
    public class StringRuleSequenceDesigner : UserControl
    {
        private StringRuleSequence sequence = new StringRuleSequence();
        private ListBox listBoxRules = new ListBox();
        private ToolStrip toolStrip = new ToolStrip();
        private ToolStripDropDownButton buttonAdd = new ToolStripDropDownButton("Add");
        private Panel panelDesigner = new Panel();
        private SplitContainer splitContainer = new SplitContainer();

        public StringRuleSequenceDesigner()
        {
            foreach (Type type in typeof(NormBase).Assembly.GetTypes())
            {
                object[] attributes = type.GetCustomAttributes(typeof(OcrNormAttribute), false);
                if (attributes.Length == 0)
                    continue;
                ToolStripItem item = buttonAdd.DropDownItems.Add(((OcrNormAttribute)attributes[0]).PositionalString, null, new EventHandler(add_Click));
                item.Tag = type;
            }
            toolStrip.Items.Add(buttonAdd);
            toolStrip.Items.Add("Remove", null, new EventHandler(remove_Click));
            toolStrip.Items.Add("Up", null, delegate { Move(-1); });
            toolStrip.Items.Add("Down", null, delegate { Move(1); });
            listBoxRules.Dock = DockStyle.Fill;
            listBoxRules.DisplayMember = "Type";
            listBoxRules.SelectedIndexChanged += new EventHandler(listBoxRules_SelectedIndexChanged);
            panelDesigner.Dock = DockStyle.Fill;
            splitContainer.Dock = DockStyle.Fill;
            splitContainer.Orientation = Orientation.Horizontal;
            splitContainer.Panel1.Controls.Add(listBoxRules);
            splitContainer.Panel2.Controls.Add(panelDesigner);
            Controls.Add(splitContainer);
            Controls.Add(toolStrip);
        }

        /// <summary>
        /// Reading it takes the edits of the open rule designer back into the sequence.
        /// </summary>
        public StringRuleSequence Sequence
        {
            get
            {
                IOcrNormDesigner designer = CurrentDesigner;
                if (designer != null)
                    _ = designer.Setting;
                return sequence;
            }
            set
            {
                sequence = value;
                listBoxRules.DataSource = null;
                listBoxRules.DataSource = sequence.NormSequence;
                listBoxRules_SelectedIndexChanged(this, EventArgs.Empty);
            }
        }

        private IOcrNormDesigner CurrentDesigner
        {
            get { return panelDesigner.Controls.Count == 0 ? null : panelDesigner.Controls[0] as IOcrNormDesigner; }
        }

        private void add_Click(object sender, EventArgs e)
        {
            NormBase rule = (NormBase)Activator.CreateInstance((Type)((ToolStripItem)sender).Tag);
            rule.Name = ((ToolStripItem)sender).Text;
            sequence.NormSequence.Add(rule);
            listBoxRules.SelectedItem = rule;
        }

        private void remove_Click(object sender, EventArgs e)
        {
            if (listBoxRules.SelectedItem != null)
                sequence.NormSequence.Remove((NormBase)listBoxRules.SelectedItem);
        }

        private void Move(int step)
        {
            int index = listBoxRules.SelectedIndex;
            if (index < 0 || index + step < 0 || index + step >= sequence.NormSequence.Count)
                return;
            NormBase rule = sequence.NormSequence[index];
            sequence.NormSequence.RemoveAt(index);
            sequence.NormSequence.Insert(index + step, rule);
            listBoxRules.SelectedIndex = index + step;
        }

        private void listBoxRules_SelectedIndexChanged(object sender, EventArgs e)
        {
            NormBase rule = listBoxRules.SelectedItem as NormBase;
            IOcrNormDesigner designer = CurrentDesigner;
            if (designer != null && designer.Setting == rule)
                return;
            panelDesigner.Controls.Clear();
            if (rule == null)
                return;
            designer = rule is Phrase ? (IOcrNormDesigner)new PhraseDesigner() : new PropertyGridDesign();
            designer.Setting = rule;
            ((Control)designer).Dock = DockStyle.Fill;
            panelDesigner.Controls.Add((Control)designer);
        }
    }
}

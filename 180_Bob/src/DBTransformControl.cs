using System.Windows.Forms;
using DalmeVia.Common;

namespace Bob
{
    /// <summary>
    /// The settings dialog's page of a translation table: its name, the rules that use it, and
    /// its editor (the table's WordTranslationControl, which the dialog saves with OK).
    /// </summary>
    public class DBTransformControl : UserControl
    {
        public DBTransformControl(NormFieldManager normFields, string tableName, WordTranslationControl translationControl)
        {
            Label name = new Label { Text = tableName, Dock = DockStyle.Top, Height = 20 };
            ListBox rules = new ListBox { Dock = DockStyle.Top, Height = 60 };
            foreach (string description in normFields.DsList)
            {
                NormField rule = normFields.GetNormFieldByDescription(description);
                foreach (NormStep step in rule.NormSteps)
                {
                    if (step.Parameter != null && step.Parameter.Contains(tableName))
                    {
                        rules.Items.Add(description);
                        break;
                    }
                }
            }
            translationControl.Dock = DockStyle.Fill;
            Controls.Add(translationControl);
            Controls.Add(rules);
            Controls.Add(name);
        }
    }
}

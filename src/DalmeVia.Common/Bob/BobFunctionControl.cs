using System.Windows.Forms;
using DalmeVia.Common;

namespace Bob
{
    /// <summary>
    /// The settings dialog's editor of one field: a Bob function's display name, whether it is
    /// inactive, and its parameters (edited in place in the grid); other fields show their own
    /// properties. StorePropertiesToField writes the name and the inactive flag back to the field.
    /// The channel, the norm fields and the dialog it is made with are the ones its fields belong to.
    /// </summary>
    public class BobFunctionControl : UserControl
    {
        private readonly TextBox displayName = new TextBox();
        private readonly CheckBox inactive = new CheckBox { Text = "Inactive" };
        private readonly PropertyGrid parameters = new PropertyGrid();
        private OutputField currentField;

        public BobFunctionControl(OutputChannel channel, NormFieldManager normFields, IBobSettingsDialog dialog)
        {
            Label label = new Label { Text = "Display name", AutoSize = true };
            label.SetBounds(8, 11, 90, 20);
            displayName.SetBounds(100, 8, 250, 20);
            inactive.SetBounds(100, 34, 250, 22);
            parameters.SetBounds(8, 62, 400, 300);
            parameters.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            Size = new System.Drawing.Size(416, 370);
            Controls.AddRange(new Control[] { label, displayName, inactive, parameters });
        }

        /// <summary>The field shown; null shows none.</summary>
        public OutputField CurrentField
        {
            get { return currentField; }
            set
            {
                currentField = value;
                BobFunction function = value as BobFunction;
                displayName.Text = function != null ? function.DisplayName : value != null ? value.Name : string.Empty;
                displayName.Enabled = inactive.Enabled = function != null;
                inactive.Checked = function != null && function.Inactive;
                parameters.SelectedObject = function != null ? (object)function.BobFunctionParams : value;
            }
        }

        /// <summary>Writes the edits to the field given, or to the current field when none is given.</summary>
        public void StorePropertiesToField(OutputField field)
        {
            BobFunction function = (field ?? currentField) as BobFunction;
            if (function == null)
            {
                return;
            }
            function.DisplayName = displayName.Text;
            function.Inactive = inactive.Checked;
        }
    }
}

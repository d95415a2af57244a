/*
 * Edits the compactness settings inside a shared Parameters object. The controls are two text
 * boxes for the horizontal and vertical maximum match distance, a pair of radio buttons choosing
 * all columns or a chosen set, and a checked list of column names. Assigning Parameters, or
 * calling UpdateControl, copies the settings into the controls. After that, each control's event
 * handler writes its own change straight back into RuntimeParameters.CompactParams, so the caller
 * reads the results from the same instance it passed in.
 */
namespace DrabeTix.SnapMatch.Design
{
    using System;
    using System.Windows.Forms;
    using DrabeTix.SnapMatch.Core;
    using DrabeTix.SnapMatch.Engine;

    public partial class CompactnessControl : UserControl
    {
        /// <summary>
        /// The handlers below read through this field, so it must be set (or UpdateControl run)
        /// before the user edits anything.
        /// </summary>
        private Parameters parameters;

        public CompactnessControl()
        {
            this.InitializeComponent();
        }

        // Summary: Configuration for whole runtime engine
        public Parameters Parameters
        {
            get
            {
                return this.parameters;
            }

            set
            {
                this.parameters = value;
                
                // A null value is stored, but the controls keep showing the previous settings;
                // UpdateControl is skipped because it would replace the null with a fresh
                // Parameters.
                if (value == null)
                {
                    return;
                }
              
                this.UpdateControl();
            }
        }
        private void textBoxMaxMatchesDistanceX_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            ValidateTextBoxMaxMatchesDistance(this.textBoxMaxMatchesDistanceX.Text, e);
        }

        private void textBoxMaxMatchesDistanceX_Validated(object sender, EventArgs e)
        {
            // Validated runs only when Validating was not cancelled, so the text here has already
            // parsed as a non-negative int.
            this.parameters.RuntimeParameters.CompactParams.HorMaxMatchesDistance = int.Parse(this.textBoxMaxMatchesDistanceX.Text);
        }

        private void textBoxMaxMatchesDistanceY_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            ValidateTextBoxMaxMatchesDistance(this.textBoxMaxMatchesDistanceY.Text, e);
        }

        private void textBoxMaxMatchesDistanceY_Validated(object sender, EventArgs e)
        {
            this.parameters.RuntimeParameters.CompactParams.VerMaxMatchesDistance = int.Parse(this.textBoxMaxMatchesDistanceY.Text);
        }

        private void checkedListBoxCompactSelection_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Rebuilds CompactColumns from every checked item instead of applying the single
            // change, so the list always mirrors the box's full check state.
            CompactnessParameters compactParams = this.parameters.RuntimeParameters.CompactParams;
            compactParams.CompactColumns.Clear();

            for (int i = 0; i <= this.checkedListBoxCompactSelection.Items.Count - 1; i++)
            {
                if (this.checkedListBoxCompactSelection.GetItemChecked(i))
                {
                    string itemName = this.checkedListBoxCompactSelection.Items[i].ToString();
                    compactParams.CompactColumns.Add(itemName);
                }
            }
        }

        /// <summary>
        /// Only this radio button is wired. Both radios share a group box, so checking the other
        /// one unchecks this one and raises this handler too, which covers both choices.
        /// </summary>
        private void radioButtonAllColumns_CheckedChanged(object sender, EventArgs e)
        {
            // this.radioButtonAllColumns.Checked is always true or false. 
            // Never null.
            this.parameters.RuntimeParameters.CompactParams.AllColumns = this.radioButtonAllColumns.Checked;
            this.checkedListBoxCompactSelection.Enabled = !this.radioButtonAllColumns.Checked;
        }

        public void UpdateControl()
        {
            if (this.parameters == null)
            {
                this.parameters = new Parameters();
            }

            CompactnessParameters compactParams = this.parameters.RuntimeParameters.CompactParams;
            this.textBoxMaxMatchesDistanceX.Text = compactParams.HorMaxMatchesDistance.ToString();
            this.textBoxMaxMatchesDistanceY.Text = compactParams.VerMaxMatchesDistance.ToString();
            
          	if (compactParams.AllColumns)
            {
                this.radioButtonAllColumns.Checked = true;
            }
            else
            {
                this.radioButtonSpecificColumns.Checked = true;
            }

            // This is set directly because CheckedChanged fires only on a real change; if the
            // radio already held this state, the handler above would not run.
            this.checkedListBoxCompactSelection.Enabled = !this.radioButtonAllColumns.Checked;
            // The list is cleared so that repeated calls do not append the names again. Only
            // columns marked ToMatch are listed, and each is pre-checked when IsSetAsCompact
            // reports it.
            this.checkedListBoxCompactSelection.Items.Clear();

            foreach (Column column in this.parameters.CoreParameters.Columns)
            {
                if (column.ToMatch)
                {
                    bool isCompact = compactParams.IsSetAsCompact(column.Name);
                    this.checkedListBoxCompactSelection.Items.Add(column.Name, isCompact);
                }
            }
        }

        private void UpdateParameters()
        {
            // Writes every control value into CompactParams at once, the same work the individual
            // handlers do one at a time.
            this.parameters.RuntimeParameters.CompactParams.HorMaxMatchesDistance = int.Parse(this.textBoxMaxMatchesDistanceX.Text);
            this.parameters.RuntimeParameters.CompactParams.VerMaxMatchesDistance = int.Parse(this.textBoxMaxMatchesDistanceY.Text);
           
            // this.radioButtonAllColumns.Checked is always true or false.
            // Never null.
            this.parameters.RuntimeParameters.CompactParams.AllColumns = this.radioButtonAllColumns.Checked;
            CompactnessParameters compactParams = this.parameters.RuntimeParameters.CompactParams;
            compactParams.CompactColumns.Clear();
            
            for (int i = 0; i <= this.checkedListBoxCompactSelection.Items.Count - 1; i++)
            {
                if (this.checkedListBoxCompactSelection.GetItemChecked(i))
                {
                    string itemName = this.checkedListBoxCompactSelection.Items[i].ToString();
                    compactParams.CompactColumns.Add(itemName);
                }
            }
        }

        /// <summary>
        /// Cancelling keeps focus in the box and blocks Validated. For example, "12" passes, "-3"
        /// parses but fails the &gt;= 0 check, and "abc" fails TryParse; 0 is accepted.
        /// </summary>
        private void ValidateTextBoxMaxMatchesDistance(string text, System.ComponentModel.CancelEventArgs e)
        {
            int result;
            bool validated = int.TryParse(text, out result);
           
            if (validated)
            {
                validated = result >= 0;
            }
           
            if (!validated)
            {
                e.Cancel = true;
            }
        }

        private void label1_Click(object sender, EventArgs e)
        {
        }
    }
}

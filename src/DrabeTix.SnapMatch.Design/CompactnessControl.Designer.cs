namespace DrabeTix.SnapMatch.Design
{
    partial class CompactnessControl
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.CheckedListBox checkedListBoxCompactSelection;
        private System.Windows.Forms.Label labelMaxDistY;
        private System.Windows.Forms.Label labelMaxDistX;
        private System.Windows.Forms.RadioButton radioButtonAllColumns;
        private System.Windows.Forms.RadioButton radioButtonSpecificColumns;
        private System.Windows.Forms.GroupBox groupBoxCompactColumns;
        private System.Windows.Forms.GroupBox groupBoxMatchesDistance;
        private System.Windows.Forms.ToolTip toolTipCompactness;
        private System.Windows.Forms.TextBox textBoxMaxMatchesDistanceY;
        private System.Windows.Forms.TextBox textBoxMaxMatchesDistanceX;
        private System.Windows.Forms.Label labelYcm;
        private System.Windows.Forms.Label labelXcm;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.checkedListBoxCompactSelection = new System.Windows.Forms.CheckedListBox();
            this.labelMaxDistY = new System.Windows.Forms.Label();
            this.labelMaxDistX = new System.Windows.Forms.Label();
            this.radioButtonAllColumns = new System.Windows.Forms.RadioButton();
            this.radioButtonSpecificColumns = new System.Windows.Forms.RadioButton();
            this.groupBoxCompactColumns = new System.Windows.Forms.GroupBox();
            this.groupBoxMatchesDistance = new System.Windows.Forms.GroupBox();
            this.labelYcm = new System.Windows.Forms.Label();
            this.labelXcm = new System.Windows.Forms.Label();
            this.textBoxMaxMatchesDistanceY = new System.Windows.Forms.TextBox();
            this.textBoxMaxMatchesDistanceX = new System.Windows.Forms.TextBox();
            this.toolTipCompactness = new System.Windows.Forms.ToolTip(this.components);
            this.groupBoxCompactColumns.SuspendLayout();
            this.groupBoxMatchesDistance.SuspendLayout();
            this.SuspendLayout();
            // 
            // checkedListBoxCompactSelection
            // 
            this.checkedListBoxCompactSelection.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                | System.Windows.Forms.AnchorStyles.Left)
                | System.Windows.Forms.AnchorStyles.Right)));
            this.checkedListBoxCompactSelection.BackColor = System.Drawing.SystemColors.Window;
            this.checkedListBoxCompactSelection.CheckOnClick = true;
            this.checkedListBoxCompactSelection.ForeColor = System.Drawing.SystemColors.WindowText;
            this.checkedListBoxCompactSelection.Location = new System.Drawing.Point(29, 66);
            this.checkedListBoxCompactSelection.Name = "checkedListBoxCompactSelection";
            this.checkedListBoxCompactSelection.Size = new System.Drawing.Size(219, 184);
            this.checkedListBoxCompactSelection.TabIndex = 2;
            this.toolTipCompactness.SetToolTip(this.checkedListBoxCompactSelection, "Column matches that needs to be near to each other");
            this.checkedListBoxCompactSelection.SelectedIndexChanged += new System.EventHandler(this.checkedListBoxCompactSelection_SelectedIndexChanged);
            // 
            // labelMaxDistY
            // 
            this.labelMaxDistY.AutoSize = true;
            this.labelMaxDistY.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.labelMaxDistY.Location = new System.Drawing.Point(126, 31);
            this.labelMaxDistY.Name = "labelMaxDistY";
            this.labelMaxDistY.Size = new System.Drawing.Size(17, 13);
            this.labelMaxDistY.TabIndex = 14;
            this.labelMaxDistY.Text = "Y:";
            // 
            // labelMaxDistX
            // 
            this.labelMaxDistX.AutoSize = true;
            this.labelMaxDistX.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.labelMaxDistX.Location = new System.Drawing.Point(6, 31);
            this.labelMaxDistX.Name = "labelMaxDistX";
            this.labelMaxDistX.Size = new System.Drawing.Size(17, 13);
            this.labelMaxDistX.TabIndex = 12;
            this.labelMaxDistX.Text = "X:";
            // 
            // radioButtonAllColumns
            // 
            this.radioButtonAllColumns.AutoSize = true;
            this.radioButtonAllColumns.Location = new System.Drawing.Point(8, 20);
            this.radioButtonAllColumns.Name = "radioButtonAllColumns";
            this.radioButtonAllColumns.Size = new System.Drawing.Size(78, 17);
            this.radioButtonAllColumns.TabIndex = 0;
            this.radioButtonAllColumns.TabStop = true;
            this.radioButtonAllColumns.Text = "All columns";
            this.toolTipCompactness.SetToolTip(this.radioButtonAllColumns, "Max. matches distance will be applied on all columns.");
            this.radioButtonAllColumns.UseVisualStyleBackColor = true;
            this.radioButtonAllColumns.CheckedChanged += new System.EventHandler(this.radioButtonAllColumns_CheckedChanged);
            // 
            // radioButtonSpecificColumns
            // 
            this.radioButtonSpecificColumns.AutoSize = true;
            this.radioButtonSpecificColumns.Location = new System.Drawing.Point(8, 43);
            this.radioButtonSpecificColumns.Name = "radioButtonSpecificColumns";
            this.radioButtonSpecificColumns.Size = new System.Drawing.Size(108, 17);
            this.radioButtonSpecificColumns.TabIndex = 1;
            this.radioButtonSpecificColumns.TabStop = true;
            this.radioButtonSpecificColumns.Text = "Specific columns:";
            this.toolTipCompactness.SetToolTip(this.radioButtonSpecificColumns, "Max. matches distance will be applied on following columns.");
            this.radioButtonSpecificColumns.UseVisualStyleBackColor = true;
            // 
            // groupBoxCompactColumns
            // 
            this.groupBoxCompactColumns.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                | System.Windows.Forms.AnchorStyles.Left)
                | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxCompactColumns.Controls.Add(this.radioButtonSpecificColumns);
            this.groupBoxCompactColumns.Controls.Add(this.radioButtonAllColumns);
            this.groupBoxCompactColumns.Controls.Add(this.checkedListBoxCompactSelection);
            this.groupBoxCompactColumns.Location = new System.Drawing.Point(3, 70);
            this.groupBoxCompactColumns.Name = "groupBoxCompactColumns";
            this.groupBoxCompactColumns.Size = new System.Drawing.Size(267, 261);
            this.groupBoxCompactColumns.TabIndex = 19;
            this.groupBoxCompactColumns.TabStop = false;
            this.groupBoxCompactColumns.Text = "Compact columns";
            // 
            // groupBoxMatchesDistance
            // 
            this.groupBoxMatchesDistance.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxMatchesDistance.Controls.Add(this.labelYcm);
            this.groupBoxMatchesDistance.Controls.Add(this.labelXcm);
            this.groupBoxMatchesDistance.Controls.Add(this.textBoxMaxMatchesDistanceY);
            this.groupBoxMatchesDistance.Controls.Add(this.textBoxMaxMatchesDistanceX);
            this.groupBoxMatchesDistance.Controls.Add(this.labelMaxDistY);
            this.groupBoxMatchesDistance.Controls.Add(this.labelMaxDistX);
            this.groupBoxMatchesDistance.Location = new System.Drawing.Point(3, 3);
            this.groupBoxMatchesDistance.Name = "groupBoxMatchesDistance";
            this.groupBoxMatchesDistance.Size = new System.Drawing.Size(267, 61);
            this.groupBoxMatchesDistance.TabIndex = 0;
            this.groupBoxMatchesDistance.TabStop = false;
            this.groupBoxMatchesDistance.Text = "Max. matches distance";
            // 
            // labelYcm
            // 
            this.labelYcm.AutoSize = true;
            this.labelYcm.Location = new System.Drawing.Point(209, 31);
            this.labelYcm.Name = "labelYcm";
            this.labelYcm.Size = new System.Drawing.Size(21, 13);
            this.labelYcm.TabIndex = 18;
            this.labelYcm.Text = "cm";
            this.labelYcm.Click += new System.EventHandler(this.label1_Click);
            // 
            // labelXcm
            // 
            this.labelXcm.AutoSize = true;
            this.labelXcm.Location = new System.Drawing.Point(92, 31);
            this.labelXcm.Name = "labelXcm";
            this.labelXcm.Size = new System.Drawing.Size(21, 13);
            this.labelXcm.TabIndex = 17;
            this.labelXcm.Text = "cm";
            // 
            // textBoxMaxMatchesDistanceY
            // 
            this.textBoxMaxMatchesDistanceY.Location = new System.Drawing.Point(149, 28);
            this.textBoxMaxMatchesDistanceY.Name = "textBoxMaxMatchesDistanceY";
            this.textBoxMaxMatchesDistanceY.Size = new System.Drawing.Size(54, 20);
            this.textBoxMaxMatchesDistanceY.TabIndex = 16;
            this.textBoxMaxMatchesDistanceY.Text = "0";
            this.textBoxMaxMatchesDistanceY.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.toolTipCompactness.SetToolTip(this.textBoxMaxMatchesDistanceY, "Vertical maximum distance between matches in centimeters. Default is 0 (disabled).");
            this.textBoxMaxMatchesDistanceY.Validating += new System.ComponentModel.CancelEventHandler(this.textBoxMaxMatchesDistanceY_Validating);
            this.textBoxMaxMatchesDistanceY.Validated += new System.EventHandler(this.textBoxMaxMatchesDistanceY_Validated);
            // 
            // textBoxMaxMatchesDistanceX
            // 
            this.textBoxMaxMatchesDistanceX.Location = new System.Drawing.Point(29, 28);
            this.textBoxMaxMatchesDistanceX.Name = "textBoxMaxMatchesDistanceX";
            this.textBoxMaxMatchesDistanceX.Size = new System.Drawing.Size(57, 20);
            this.textBoxMaxMatchesDistanceX.TabIndex = 15;
            this.textBoxMaxMatchesDistanceX.Text = "0";
            this.textBoxMaxMatchesDistanceX.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.toolTipCompactness.SetToolTip(this.textBoxMaxMatchesDistanceX, "Horizontal maximum distance between matches in centimeters. Default is 0 (disabled).");
            this.textBoxMaxMatchesDistanceX.Validating += new System.ComponentModel.CancelEventHandler(this.textBoxMaxMatchesDistanceX_Validating);
            this.textBoxMaxMatchesDistanceX.Validated += new System.EventHandler(this.textBoxMaxMatchesDistanceX_Validated);
            // 
            // CompactnessControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBoxMatchesDistance);
            this.Controls.Add(this.groupBoxCompactColumns);
            this.Name = "CompactnessControl";
            this.Size = new System.Drawing.Size(277, 334);
            this.groupBoxCompactColumns.ResumeLayout(false);
            this.groupBoxCompactColumns.PerformLayout();
            this.groupBoxMatchesDistance.ResumeLayout(false);
            this.groupBoxMatchesDistance.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}

namespace DrabeTix.Rules.OcrNorm.Design
{
    partial class PhraseDesigner
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.labelMatchRate = new System.Windows.Forms.Label();
            this.numericUpDownRelSimilarity = new System.Windows.Forms.NumericUpDown();
            this.dataGridView = new System.Windows.Forms.DataGridView();
            this.phraseDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.valueDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.bindingSourceReplaceList = new System.Windows.Forms.BindingSource(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownRelSimilarity)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSourceReplaceList)).BeginInit();
            this.SuspendLayout();
            // labelMatchRate
            this.labelMatchRate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.labelMatchRate.AutoSize = true;
            this.labelMatchRate.Location = new System.Drawing.Point(31, 234);
            this.labelMatchRate.Name = "labelMatchRate";
            this.labelMatchRate.Size = new System.Drawing.Size(63, 13);
            this.labelMatchRate.TabIndex = 2;
            this.labelMatchRate.Text = "Match Rate";
            // numericUpDownRelSimilarity
            this.numericUpDownRelSimilarity.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.numericUpDownRelSimilarity.Location = new System.Drawing.Point(114, 232);
            this.numericUpDownRelSimilarity.Name = "numericUpDownRelSimilarity";
            this.numericUpDownRelSimilarity.Size = new System.Drawing.Size(94, 20);
            this.numericUpDownRelSimilarity.TabIndex = 3;
            this.numericUpDownRelSimilarity.ValueChanged += new System.EventHandler(this.numericUpDownRelSimilarity_ValueChanged);
            // dataGridView
            this.dataGridView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.dataGridView.AutoGenerateColumns = false;
            this.dataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.phraseDataGridViewTextBoxColumn,
            this.valueDataGridViewTextBoxColumn});
            this.dataGridView.DataSource = this.bindingSourceReplaceList;
            this.dataGridView.Location = new System.Drawing.Point(3, 3);
            this.dataGridView.Name = "dataGridView";
            this.dataGridView.Size = new System.Drawing.Size(240, 217);
            this.dataGridView.TabIndex = 4;
            // phraseDataGridViewTextBoxColumn
            this.phraseDataGridViewTextBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.phraseDataGridViewTextBoxColumn.DataPropertyName = "Phrase";
            this.phraseDataGridViewTextBoxColumn.HeaderText = "Phrase";
            this.phraseDataGridViewTextBoxColumn.Name = "phraseDataGridViewTextBoxColumn";
            // valueDataGridViewTextBoxColumn
            this.valueDataGridViewTextBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.valueDataGridViewTextBoxColumn.DataPropertyName = "Value";
            this.valueDataGridViewTextBoxColumn.HeaderText = "Value";
            this.valueDataGridViewTextBoxColumn.Name = "valueDataGridViewTextBoxColumn";
            // bindingSourceReplaceList
            this.bindingSourceReplaceList.DataSource = typeof(PhraseValue);
            // PhraseDesigner
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.dataGridView);
            this.Controls.Add(this.numericUpDownRelSimilarity);
            this.Controls.Add(this.labelMatchRate);
            this.Name = "PhraseDesigner";
            this.Size = new System.Drawing.Size(246, 260);
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownRelSimilarity)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSourceReplaceList)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label labelMatchRate;
        private System.Windows.Forms.NumericUpDown numericUpDownRelSimilarity;
        private System.Windows.Forms.BindingSource bindingSourceReplaceList;
        private System.Windows.Forms.DataGridView dataGridView;
        private System.Windows.Forms.DataGridViewTextBoxColumn phraseDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn valueDataGridViewTextBoxColumn;
    }
}

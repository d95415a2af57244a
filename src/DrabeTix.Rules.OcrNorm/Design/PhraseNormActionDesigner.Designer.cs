namespace DrabeTix.Rules.OcrNorm.Design
{
    partial class PhraseNormActionDesigner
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
            this.groupBoxReplacePhrases = new System.Windows.Forms.GroupBox();
            this.dataGridView = new System.Windows.Forms.DataGridView();
            this.phraseDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.valueDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.bindingSourcePhraseValue = new System.Windows.Forms.BindingSource(this.components);
            this.labelMatchRate = new System.Windows.Forms.Label();
            this.numericUpDownRelSimilarity = new System.Windows.Forms.NumericUpDown();
            this.groupBoxReplacePhrases.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSourcePhraseValue)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownRelSimilarity)).BeginInit();
            this.SuspendLayout();
            // groupBoxReplacePhrases
            this.groupBoxReplacePhrases.Controls.Add(this.dataGridView);
            this.groupBoxReplacePhrases.Controls.Add(this.labelMatchRate);
            this.groupBoxReplacePhrases.Controls.Add(this.numericUpDownRelSimilarity);
            this.groupBoxReplacePhrases.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBoxReplacePhrases.Location = new System.Drawing.Point(0, 0);
            this.groupBoxReplacePhrases.Name = "groupBoxReplacePhrases";
            this.groupBoxReplacePhrases.Size = new System.Drawing.Size(309, 333);
            this.groupBoxReplacePhrases.TabIndex = 1;
            this.groupBoxReplacePhrases.TabStop = false;
            this.groupBoxReplacePhrases.Text = "Replace Phrases";
            // dataGridView
            this.dataGridView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.dataGridView.AutoGenerateColumns = false;
            this.dataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.phraseDataGridViewTextBoxColumn,
            this.valueDataGridViewTextBoxColumn});
            this.dataGridView.DataSource = this.bindingSourcePhraseValue;
            this.dataGridView.Location = new System.Drawing.Point(6, 19);
            this.dataGridView.Name = "dataGridView";
            this.dataGridView.Size = new System.Drawing.Size(297, 282);
            this.dataGridView.TabIndex = 7;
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
            // bindingSourcePhraseValue
            this.bindingSourcePhraseValue.DataSource = typeof(PhraseValue);
            // labelMatchRate
            this.labelMatchRate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.labelMatchRate.AutoSize = true;
            this.labelMatchRate.Location = new System.Drawing.Point(47, 309);
            this.labelMatchRate.Name = "labelMatchRate";
            this.labelMatchRate.Size = new System.Drawing.Size(63, 13);
            this.labelMatchRate.TabIndex = 5;
            this.labelMatchRate.Text = "Match Rate";
            // numericUpDownRelSimilarity
            this.numericUpDownRelSimilarity.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.numericUpDownRelSimilarity.Location = new System.Drawing.Point(136, 307);
            this.numericUpDownRelSimilarity.Name = "numericUpDownRelSimilarity";
            this.numericUpDownRelSimilarity.Size = new System.Drawing.Size(122, 20);
            this.numericUpDownRelSimilarity.TabIndex = 6;
            this.numericUpDownRelSimilarity.ValueChanged += new System.EventHandler(this.numericUpDownRelSimilarity_ValueChanged);
            // PhraseNormActionDesigner
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBoxReplacePhrases);
            this.Name = "PhraseNormActionDesigner";
            this.Size = new System.Drawing.Size(309, 333);
            this.groupBoxReplacePhrases.ResumeLayout(false);
            this.groupBoxReplacePhrases.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSourcePhraseValue)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownRelSimilarity)).EndInit();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.GroupBox groupBoxReplacePhrases;
        private System.Windows.Forms.DataGridView dataGridView;
        private System.Windows.Forms.DataGridViewTextBoxColumn phraseDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn valueDataGridViewTextBoxColumn;
        private System.Windows.Forms.BindingSource bindingSourcePhraseValue;
        private System.Windows.Forms.Label labelMatchRate;
        private System.Windows.Forms.NumericUpDown numericUpDownRelSimilarity;
    }
}

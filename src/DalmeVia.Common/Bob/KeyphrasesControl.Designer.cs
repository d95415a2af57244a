namespace Bob {
    partial class KeyPhrasesControl {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.lblKeys = new System.Windows.Forms.Label();
            this.dgvPhrases = new System.Windows.Forms.DataGridView();
            ((System.ComponentModel.ISupportInitialize)(this.dgvPhrases)).BeginInit();
            this.SuspendLayout();
            // 
            // lblKeys
            // 
            this.lblKeys.AutoSize = true;
            this.lblKeys.Location = new System.Drawing.Point(-3, 0);
            this.lblKeys.Name = "lblKeys";
            this.lblKeys.Size = new System.Drawing.Size(68, 13);
            this.lblKeys.TabIndex = 1;
            this.lblKeys.Text = "Key phrases:";
            // 
            // dgvPhrases
            // 
            this.dgvPhrases.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dgvPhrases.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dgvPhrases.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCells;
            this.dgvPhrases.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvPhrases.Location = new System.Drawing.Point(92, 0);
            this.dgvPhrases.Margin = new System.Windows.Forms.Padding(0);
            this.dgvPhrases.Name = "dgvPhrases";
            this.dgvPhrases.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.dgvPhrases.Size = new System.Drawing.Size(258, 194);
            this.dgvPhrases.TabIndex = 2;
            this.dgvPhrases.Validated += new System.EventHandler(this.dgvPhrases_Validated);
            // 
            // KeyPhrasesControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.dgvPhrases);
            this.Controls.Add(this.lblKeys);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "KeyPhrasesControl";
            this.Size = new System.Drawing.Size(350, 194);
            ((System.ComponentModel.ISupportInitialize)(this.dgvPhrases)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label lblKeys;
        private System.Windows.Forms.DataGridView dgvPhrases;
    }
}

/*
 * Lets the user choose between extracting on all pages and extracting on a set number of first and
 * last pages, and reports each choice through a callback. Init stores the starting UsedPages and
 * the callback, then ModelToView sets the radio buttons and spinners. The radio button and spinner
 * handlers rebuild a UsedPages value and pass it to the callback. The `refreshui` flag blocks
 * those handlers while the code itself sets control values, so programmatic updates don't report
 * changes.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;


using ProjectBaseIEE;


namespace Bob {
    public class UsePagesControl : UserControl {

        public UsePagesControl() {
            InitializeComponent();
        }

        UsePagesChangedDelegate usePagesChangedDelegate;
        UsedPages origUsedPages;
        /// <summary>
        /// Set to true while the code changes controls, so the change handlers return early and
        /// don't fire the callback.
        /// </summary>
        bool refreshui = false;

        private IContainer components = null;
        private NumericUpDown num_pagesFirst;
        private NumericUpDown num_pagesLast;
        private Label label7;
        private RadioButton rbAllPages;
        private RadioButton rbFirstLast;
        private Label label2;

        public void Init(UsedPages usedPages, UsePagesChangedDelegate usePagesChangedDelegate) {

            this.usePagesChangedDelegate = usePagesChangedDelegate;
            origUsedPages = usedPages;
            ModelToView();

        }

        private void ModelToView() {

            refreshui = true;

            // If either count matches UsedPages.All(), the whole setting is shown as all pages.
            // Both spinners are set to -1 and disabled.
            if (origUsedPages.NumFirstPages == UsedPages.All().NumFirstPages
                || origUsedPages.NumLastPages == UsedPages.All().NumLastPages) {
                rbAllPages.Checked = true;
                num_pagesFirst.Value = -1;
                num_pagesFirst.Enabled = false;
                num_pagesLast.Value = -1;
                num_pagesLast.Enabled = false;
            }
            else {
                rbFirstLast.Checked = true;
                num_pagesFirst.Value = origUsedPages.NumFirstPages;
                num_pagesFirst.Enabled = true;
                num_pagesLast.Value = origUsedPages.NumLastPages;
                num_pagesLast.Enabled = true;
            }

            refreshui = false;
        }

        private void rbAllPages_CheckedChanged(object sender, EventArgs e) {

            // Returns early while ModelToView is setting this button.
            if (refreshui) return;


            if (rbAllPages.Checked) {
                // Guards the spinner resets so their ValueChanged handlers don't also fire the
                // callback.
                refreshui = true;
                num_pagesFirst.Enabled = false;
                num_pagesLast.Enabled = false;
                num_pagesLast.Value = -1;
                num_pagesFirst.Value = -1;
                refreshui = false;

                usePagesChangedDelegate(UsedPages.All());
            }
            else {
                // This branch is not guarded, so restoring the stored counts can raise the spinner
                // handlers. Those handlers can then report the restored first and last counts.
                num_pagesFirst.Value = origUsedPages.NumFirstPages;
                num_pagesLast.Value = origUsedPages.NumLastPages;

                num_pagesFirst.Enabled = true;
                num_pagesLast.Enabled = true;
            }
        }

        private void num_pagesFirst_ValueChanged(object sender, EventArgs e) {

            if (refreshui) return;

            // Outside all-pages mode, a leftover -1 is clamped to 0. Setting the value re-enters
            // this handler with the clamped value.
            if (num_pagesFirst.Value < 0 && !rbAllPages.Checked) {
                num_pagesFirst.Value = 0;
            }
            // Replaces only the first-page count and keeps the stored last-page count, so the two
            // spinners update it independently.
            origUsedPages = new UsedPages((int)num_pagesFirst.Value, origUsedPages.NumLastPages, false);

            UsedPages usedPagesSetting = SetUsePagesParameter();
            usePagesChangedDelegate(usedPagesSetting);
        }

        private void num_pagesLast_ValueChanged(object sender, EventArgs e) {

            if (refreshui) return;

            if (num_pagesLast.Value < 0 && !rbAllPages.Checked) {
                num_pagesLast.Value = 0;
            }
            origUsedPages = new UsedPages(origUsedPages.NumFirstPages, (int)num_pagesLast.Value, false);
            UsedPages usedPagesSetting = SetUsePagesParameter();

            usePagesChangedDelegate(usedPagesSetting);
        }

        private UsedPages SetUsePagesParameter() {

            decimal numFirstPages = num_pagesFirst.Value;
            decimal numLastPages = num_pagesLast.Value;

            // Zero first and zero last pages means all pages, for example 0 and 0 gives All().
            // Checking `rbAllPages` here raises its handler, which resets both spinners to -1. A
            // case such as 2 and 0 instead gives UsedPages(2, 0, false).
            if (numFirstPages <= 0 && numLastPages <= 0) {
                rbAllPages.Checked = true;
                return UsedPages.All();
            }
            return new UsedPages((int)num_pagesFirst.Value, (int)num_pagesLast.Value, false);
        }

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.num_pagesFirst = new NumericUpDown();
            this.num_pagesLast = new NumericUpDown();
            this.label7 = new Label();
            this.rbAllPages = new RadioButton();
            this.rbFirstLast = new RadioButton();
            this.label2 = new Label();
            ((ISupportInitialize)(this.num_pagesFirst)).BeginInit();
            ((ISupportInitialize)(this.num_pagesLast)).BeginInit();
            this.SuspendLayout();
            // 
            // num_pagesFirst
            // 
            this.num_pagesFirst.Font = new Font("Microsoft Sans Serif", 8.25F);
            this.num_pagesFirst.Location = new Point(211, 30);
            this.num_pagesFirst.Maximum = new decimal(new int[] { 2147483647, 0, 0, 0 });
            this.num_pagesFirst.Minimum = new decimal(new int[] { 1, 0, 0, -2147483648 });
            this.num_pagesFirst.Name = "num_pagesFirst";
            this.num_pagesFirst.Size = new Size(45, 20);
            this.num_pagesFirst.TabIndex = 35;
            this.num_pagesFirst.ValueChanged += new EventHandler(this.num_pagesFirst_ValueChanged);
            // 
            // num_pagesLast
            // 
            this.num_pagesLast.Font = new Font("Microsoft Sans Serif", 8.25F);
            this.num_pagesLast.Location = new Point(294, 30);
            this.num_pagesLast.Maximum = new decimal(new int[] { 2147483647, 0, 0, 0 });
            this.num_pagesLast.Minimum = new decimal(new int[] { 1, 0, 0, -2147483648 });
            this.num_pagesLast.Name = "num_pagesLast";
            this.num_pagesLast.Size = new Size(45, 20);
            this.num_pagesLast.TabIndex = 36;
            this.num_pagesLast.ValueChanged += new EventHandler(this.num_pagesLast_ValueChanged);
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Font = new Font("Microsoft Sans Serif", 8.25F);
            this.label7.Location = new Point(263, 33);
            this.label7.Name = "label7";
            this.label7.Size = new Size(27, 13);
            this.label7.TabIndex = 37;
            this.label7.Text = "Last";
            // 
            // rbAllPages
            // 
            this.rbAllPages.AutoSize = true;
            this.rbAllPages.Font = new Font("Microsoft Sans Serif", 8.25F);
            this.rbAllPages.Location = new Point(40, 8);
            this.rbAllPages.Name = "rbAllPages";
            this.rbAllPages.Size = new Size(118, 17);
            this.rbAllPages.TabIndex = 33;
            this.rbAllPages.TabStop = true;
            this.rbAllPages.Text = "Extract on all pages";
            this.rbAllPages.UseVisualStyleBackColor = true;
            this.rbAllPages.CheckedChanged += new EventHandler(this.rbAllPages_CheckedChanged);
            // 
            // rbFirstLast
            // 
            this.rbFirstLast.AutoSize = true;
            this.rbFirstLast.Font = new Font("Microsoft Sans Serif", 8.25F);
            this.rbFirstLast.Location = new Point(40, 31);
            this.rbFirstLast.Name = "rbFirstLast";
            this.rbFirstLast.Size = new Size(134, 17);
            this.rbFirstLast.TabIndex = 34;
            this.rbFirstLast.TabStop = true;
            this.rbFirstLast.Text = "Extract on these pages";
            this.rbFirstLast.UseVisualStyleBackColor = true;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new Font("Microsoft Sans Serif", 8.25F);
            this.label2.Location = new Point(181, 33);
            this.label2.Name = "label2";
            this.label2.Size = new Size(26, 13);
            this.label2.TabIndex = 38;
            this.label2.Text = "First";
            // 
            // UsePagesControl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.label2);
            this.Controls.Add(this.rbFirstLast);
            this.Controls.Add(this.rbAllPages);
            this.Controls.Add(this.num_pagesFirst);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.num_pagesLast);
            this.Name = "UsePagesControl";
            this.Size = new Size(348, 58);
            ((ISupportInitialize)(this.num_pagesFirst)).EndInit();
            ((ISupportInitialize)(this.num_pagesLast)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

    }
}

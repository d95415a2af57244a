/*
 * Gives a UseMultiSamples object a small editing panel. Assigning the UseMultiSamples property
 * copies its four settings into two number boxes and two check boxes, and each control's change
 * event writes its value straight back to that object. The object must be assigned before the user
 * edits a control, because the handlers write through it.
 */
namespace DrabeTix.Modules.Art
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Drawing;
    using System.Windows.Forms;

    using DrabeTix.Art.Engine;

    /// <summary>
    /// The UseMultiSamples designer plugin providing a visual designer.
    /// The UseMultiSamples component allows a multi sampling analysis of field results.
    /// <para/>
    /// This designer component allows to control the component in design mode.
    /// </summary>
    public class UseMultiSamplesDesigner : System.Windows.Forms.UserControl
    {
        private DrabeTix.Art.Engine.UseMultiSamples useMultiSamples;

        public UseMultiSamplesDesigner()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The UseMultiSamples object this plugin controls.
        /// </summary>
        [Browsable(false)]
        public DrabeTix.Art.Engine.UseMultiSamples UseMultiSamples
        {
            get
            {
                return useMultiSamples;
            }

            set
            {
                // A null assignment is ignored and the previous object stays attached.
                if (value == null)
                    return;

                this.useMultiSamples = value;
                // Each control fires its change handler when its value differs, which writes the
                // same value back to this object. NumericUpDown throws if a value lies outside its
                // range, whose minimum here is 1.
                this.numericUpDownMaxUsedSamples.Value = useMultiSamples.MaxUsedSamplesCount;
                this.numericUpDownMinimalFieldResultCountForAcceptance.Value = useMultiSamples.MinimalFieldResultCountForAcceptance;
                this.checkBoxAllFieldsEqual.Checked = useMultiSamples.AcceptAllFieldResultsEqual;
                this.checkBoxRemoveTableRows.Checked = useMultiSamples.DeleteLowConfidenceInCompleteRows;
            }
        }

        /// <summary>
        /// The cast to int drops any fractional part of the decimal value.
        /// </summary>
        private void numericUpDownMaxUsedSamples_ValueChanged(System.Object sender, System.EventArgs e)
        {
            // sync designer value with contained sample
            useMultiSamples.MaxUsedSamplesCount = (int)this.numericUpDownMaxUsedSamples.Value;
        }

        private void numericUpDownMinimalFieldResultCountForAcceptance_ValueChanged(System.Object sender, System.EventArgs e)
        {
            // sync designer value with contained sample
            useMultiSamples.MinimalFieldResultCountForAcceptance = (int)this.numericUpDownMinimalFieldResultCountForAcceptance.Value;
        }

        private void checkBoxAllFieldsEqual_CheckedChanged(System.Object sender, System.EventArgs e)
        {
            // sync designer value with contained sample
            this.UseMultiSamples.AcceptAllFieldResultsEqual = this.checkBoxAllFieldsEqual.Checked;
        }

        private void checkBoxRemoveTableRows_CheckedChanged(System.Object sender, System.EventArgs e)
        {
            // sync designer value with contained sample
            this.UseMultiSamples.DeleteLowConfidenceInCompleteRows = this.checkBoxRemoveTableRows.Checked;
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components stays null in this class, so only base.Dispose, which disposes the child
            // controls, does work here.
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Designer generated code

        /// <summary>
        /// ApplyResources loads text, position and size for each control from this type's
        /// resources. Each Value is set before its ValueChanged handler is attached, so building
        /// the panel does not call handlers while useMultiSamples is still null; new decimal(new
        /// int[] {3,0,0,0}) is simply 3.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UseMultiSamplesDesigner));
            this.labelMaxUsedSamplesCount = new System.Windows.Forms.Label();
            this.numericUpDownMaxUsedSamples = new System.Windows.Forms.NumericUpDown();
            this.groupBoxAcceptFieldIf = new System.Windows.Forms.GroupBox();
            this.numericUpDownMinimalFieldResultCountForAcceptance = new System.Windows.Forms.NumericUpDown();
            this.labelAnd1 = new System.Windows.Forms.Label();
            this.labelMinimalFieldResultCountForAcceptance = new System.Windows.Forms.Label();
            this.checkBoxAllFieldsEqual = new System.Windows.Forms.CheckBox();
            this.checkBoxRemoveTableRows = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMaxUsedSamples)).BeginInit();
            this.groupBoxAcceptFieldIf.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMinimalFieldResultCountForAcceptance)).BeginInit();
            this.SuspendLayout();
            // 
            // labelMaxUsedSamplesCount
            // 
            resources.ApplyResources(this.labelMaxUsedSamplesCount, "labelMaxUsedSamplesCount");
            this.labelMaxUsedSamplesCount.Name = "labelMaxUsedSamplesCount";
            // 
            // numericUpDownMaxUsedSamples
            // 
            resources.ApplyResources(this.numericUpDownMaxUsedSamples, "numericUpDownMaxUsedSamples");
            this.numericUpDownMaxUsedSamples.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownMaxUsedSamples.Name = "numericUpDownMaxUsedSamples";
            this.numericUpDownMaxUsedSamples.Value = new decimal(new int[] {
            3,
            0,
            0,
            0});
            this.numericUpDownMaxUsedSamples.ValueChanged += new System.EventHandler(this.numericUpDownMaxUsedSamples_ValueChanged);
            // 
            // groupBoxAcceptFieldIf
            // 
            this.groupBoxAcceptFieldIf.Controls.Add(this.numericUpDownMinimalFieldResultCountForAcceptance);
            this.groupBoxAcceptFieldIf.Controls.Add(this.labelAnd1);
            this.groupBoxAcceptFieldIf.Controls.Add(this.labelMinimalFieldResultCountForAcceptance);
            this.groupBoxAcceptFieldIf.Controls.Add(this.checkBoxAllFieldsEqual);
            resources.ApplyResources(this.groupBoxAcceptFieldIf, "groupBoxAcceptFieldIf");
            this.groupBoxAcceptFieldIf.Name = "groupBoxAcceptFieldIf";
            this.groupBoxAcceptFieldIf.TabStop = false;
            // 
            // numericUpDownMinimalFieldResultCountForAcceptance
            // 
            resources.ApplyResources(this.numericUpDownMinimalFieldResultCountForAcceptance, "numericUpDownMinimalFieldResultCountForAcceptance");
            this.numericUpDownMinimalFieldResultCountForAcceptance.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownMinimalFieldResultCountForAcceptance.Name = "numericUpDownMinimalFieldResultCountForAcceptance";
            this.numericUpDownMinimalFieldResultCountForAcceptance.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownMinimalFieldResultCountForAcceptance.ValueChanged += new System.EventHandler(this.numericUpDownMinimalFieldResultCountForAcceptance_ValueChanged);
            // 
            // labelAnd1
            // 
            resources.ApplyResources(this.labelAnd1, "labelAnd1");
            this.labelAnd1.Name = "labelAnd1";
            // 
            // labelMinimalFieldResultCountForAcceptance
            // 
            resources.ApplyResources(this.labelMinimalFieldResultCountForAcceptance, "labelMinimalFieldResultCountForAcceptance");
            this.labelMinimalFieldResultCountForAcceptance.Name = "labelMinimalFieldResultCountForAcceptance";
            // 
            // checkBoxAllFieldsEqual
            // 
            resources.ApplyResources(this.checkBoxAllFieldsEqual, "checkBoxAllFieldsEqual");
            this.checkBoxAllFieldsEqual.Name = "checkBoxAllFieldsEqual";
            this.checkBoxAllFieldsEqual.UseVisualStyleBackColor = true;
            this.checkBoxAllFieldsEqual.CheckedChanged += new System.EventHandler(this.checkBoxAllFieldsEqual_CheckedChanged);
            // 
            // checkBoxRemoveTableRows
            // 
            resources.ApplyResources(this.checkBoxRemoveTableRows, "checkBoxRemoveTableRows");
            this.checkBoxRemoveTableRows.Name = "checkBoxRemoveTableRows";
            this.checkBoxRemoveTableRows.UseVisualStyleBackColor = true;
            this.checkBoxRemoveTableRows.CheckedChanged += new System.EventHandler(this.checkBoxRemoveTableRows_CheckedChanged);
            // 
            // UseMultiSamplesDesigner
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBoxAcceptFieldIf);
            this.Controls.Add(this.numericUpDownMaxUsedSamples);
            this.Controls.Add(this.labelMaxUsedSamplesCount);
            this.Controls.Add(this.checkBoxRemoveTableRows);
            this.Name = "UseMultiSamplesDesigner";
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMaxUsedSamples)).EndInit();
            this.groupBoxAcceptFieldIf.ResumeLayout(false);
            this.groupBoxAcceptFieldIf.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMinimalFieldResultCountForAcceptance)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label labelMaxUsedSamplesCount;
        private System.Windows.Forms.NumericUpDown numericUpDownMaxUsedSamples;
        private System.Windows.Forms.GroupBox groupBoxAcceptFieldIf;
        private System.Windows.Forms.CheckBox checkBoxAllFieldsEqual;
        private System.Windows.Forms.NumericUpDown numericUpDownMinimalFieldResultCountForAcceptance;
        private System.Windows.Forms.Label labelMinimalFieldResultCountForAcceptance;
        private System.Windows.Forms.Label labelAnd1;
        private System.Windows.Forms.CheckBox checkBoxRemoveTableRows;
    }
}

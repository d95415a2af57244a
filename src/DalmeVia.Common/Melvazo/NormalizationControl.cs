/*
 * Shows an IntelligentNormalization setting as one check box and reports changes to its owner
 * through a callback. The owner calls Init with the starting value and the callback, and Init
 * stores both and sets the box. When the box is validated, the checked state is mapped back to a
 * value: unchecked gives None and checked gives StringReplacement. The callback runs only when
 * that value differs from the last one reported.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DrabeTix.SnapMatch.Engine;
using DrabeTix.USE;
using ZENRATOR.Table;
using MelvazoResult;
using Melvazo.Tools;
using Melvazo.Tools.Graph;
using Melvazo.Tools.Graph.Auxiliary;
using Melvazo.Setup;
using ZENRATOR.IntelligentNormalization;

namespace Melvazo
{
    public class NormalizationControl : UserControl
    {
        private NormalizationChangedDelegate normalizationChangedDelegate; 

        // Fields
        private IntelligentNormalization orig;

        private IContainer components = null;
        private CheckBox checkBox1;


        public NormalizationControl()
        {
            InitializeComponent();
        }

        public void Init(IntelligentNormalization param, NormalizationChangedDelegate normalizationChangedDelegate)
        {
            this.normalizationChangedDelegate = normalizationChangedDelegate;
            this.orig = param;

            ModelToView(param);
        }

        private void ModelToView(IntelligentNormalization param)
        {
            // Only None and StringReplacement change the box; any other value leaves its checked
            // state as it was.
            switch (param)
            {
                case IntelligentNormalization.None:
                    {
                        checkBox1.Checked = false;
                        break;
                    }
                case IntelligentNormalization.StringReplacement:
                    {
                        checkBox1.Checked = true;
                        break;
                    }
            }
        }

        private IntelligentNormalization ViewToModel()
        {
            if (!checkBox1.Checked)
                return IntelligentNormalization.None;
            else
                return IntelligentNormalization.StringReplacement;
        }

        private void checkBox1_Validated(object sender, EventArgs e)
        {
            // Init is the only place the callback is set, so a validation before Init stops here
            // rather than invoking a null delegate.
            if (this.normalizationChangedDelegate == null) throw new InvalidOperationException("Init of NormalizationControl must be called first");

            IntelligentNormalization param = ViewToModel();
            // Compared with the last value the owner knows (first the one given to Init), so the
            // owner hears nothing when the box ends where it started.
            if (param != this.orig)
            {
                this.normalizationChangedDelegate(param);
                // Moving the baseline makes each report relative to the previous one: after
                // Init(None), checking sends StringReplacement, and unchecking again then sends
                // None.
                this.orig = param;
            }
        }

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
            this.checkBox1 = new CheckBox();
            this.SuspendLayout();
            // 
            // checkBox1
            // 
            this.checkBox1.AutoSize = true;
            this.checkBox1.Location = new Point(9, 8);
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.RightToLeft = RightToLeft.No;
            this.checkBox1.Size = new Size(162, 17);
            this.checkBox1.TabIndex = 0;
            this.checkBox1.Text = "Automatic string replacement";
            this.checkBox1.UseVisualStyleBackColor = true;
            this.checkBox1.Validated += new EventHandler(this.checkBox1_Validated);
            // 
            // NormalizationControl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.checkBox1);
            this.Name = "NormalizationControl";
            this.Size = new Size(177, 32);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}

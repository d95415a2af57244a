/*
 * Builds an editing form from any settings object by reflection. Assigning Settings looks through
 * the object's public properties for a WiringAttribute. Each match gets one row: a label, a text
 * box bound to that property and, if the attribute names an overwrite property, a check box bound
 * to it. Rows go into the input or output group box depending on the attribute's direction. Each
 * box grows by one line per row, the output box shifts down as the input box grows, and a box that
 * ends up with no rows is removed from the control.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace DrabeTix.Data.Xml
{
    public class WiringControl : UserControl
    {
        /// <summary>
        /// Holds the object last assigned through Settings, which is also the data source for every
        /// binding the rows create.
        /// </summary>
        private object settings;
        private IContainer components;
        private GroupBox groupBoxIn;
        private GroupBox groupBoxOut;

        public WiringControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Browsable(false) keeps the property out of the designer's property grid, since rows can
        /// only be built from a runtime object.
        /// </summary>
        [Browsable(false)]
        [ReadOnly(true)]
        public object Settings
        {
            get { return settings; }
            set
            {
                settings = value;
                // A null value is stored, and the method returns without touching the existing
                // layout or rows.
                if (settings == null)
                    return;
                // Layout constants in pixels: a 20-pixel control height on a 25-pixel row pitch.
                int labelHeight = 20;
                int lineHeight = 25;
                int labelWidth = 100;
                int overwriteWidth = 70;

                int cntIn = 0, cntOut = 0, gap = 5;

                // scan properties of settings for WiringAttribute
                foreach (PropertyInfo prop in settings.GetType().GetProperties())
                {
                    object[] attribs = prop.GetCustomAttributes(typeof(WiringAttribute), true);
                    // Only properties carrying exactly one WiringAttribute, inherited ones
                    // included, get a row.
                    if (attribs.Length == 1)
                    {
                        WiringAttribute proc = (WiringAttribute)attribs[0];
                        // A row offers the check box only when the attribute names a non-empty
                        // overwrite property.
                        bool hasOverwrite = !string.IsNullOrEmpty(proc.OverwriteProperty);

                        // identify direction and use corresponding Control
                        GroupBox grp = (proc.Direction == WiringDirection.In) ? groupBoxIn : groupBoxOut;
                        // Pre-incremented, so the first row sits at y = 25, below the group box
                        // caption.
                        int cnt = (proc.Direction == WiringDirection.In) ? ++cntIn : ++cntOut;

                        // increase height of group box
                        grp.Size = new System.Drawing.Size(grp.Size.Width, cnt * lineHeight + lineHeight);

                        // adjust position to new size
                        if (grp == groupBoxIn)
                            groupBoxOut.Location = new Point(groupBoxOut.Location.X, groupBoxOut.Location.Y + lineHeight);

                        // label
                        Label lbl = new Label();
                        lbl.Anchor = ((AnchorStyles)(AnchorStyles.Top | AnchorStyles.Left));
                        // The row's y is cnt × 25, and the box height is (cnt + 1) × 25. After two
                        // rows the second row sits at 50 in a box 75 high, which leaves 5 pixels
                        // below the 20-pixel row.
                        lbl.Location = new System.Drawing.Point(3, cnt*lineHeight);
                        lbl.Size = new System.Drawing.Size(labelWidth, labelHeight);
                        // All controls in one row share the row number as their TabIndex.
                        lbl.TabIndex = cnt;
                        // Uses the attribute's Label if set, otherwise the property name, with a
                        // colon appended either way.
                        lbl.Text = string.IsNullOrEmpty(proc.Label) ? prop.Name +":" : proc.Label +":";
                        grp.Controls.Add(lbl);

                        // textbox
                        TextBox txt = new TextBox();
                        txt.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right)));
                        txt.Location = new System.Drawing.Point(gap + labelWidth, cnt * lineHeight);
                        int overWriteSpace = hasOverwrite ? overwriteWidth + gap : 0;
                        // The field fills the remaining width, minus room for the checkbox. At
                        // width 437 that is 437 − 105 − 5 = 327, or 252 with a checkbox.
                        txt.Size = new System.Drawing.Size(grp.Size.Width - txt.Location.X - gap - overWriteSpace, labelHeight);
                        txt.TabIndex = cnt;
                        // Two-way binding to the property of the same name on the settings object.
                        txt.DataBindings.Add("Text", settings, prop.Name);
                        grp.Controls.Add(txt);

                        // checkbox
                        if (hasOverwrite)
                        {
                            CheckBox chk = new CheckBox();
                            chk.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
                            // Right-aligned at 437 − 70 − 5 = 362 and anchored right, so it
                            // follows the edge on resize.
                            chk.Location = new System.Drawing.Point(grp.Size.Width - overwriteWidth - gap, cnt * lineHeight);
                            chk.Size = new System.Drawing.Size(overwriteWidth, labelHeight);
                            chk.TabIndex = cnt;
                            chk.Text = "overwrite";
                            // Binds to the property named by OverwriteProperty, so that property
                            // must hold a bool for Checked.
                            chk.DataBindings.Add("Checked", settings, proc.OverwriteProperty);
                            grp.Controls.Add(chk);
                        }
                    }
                }

                // This runs only after every property has been scanned, when the final row counts
                // are known.
                if (cntIn == 0)
                {
                    // The output box takes the input box's place so no empty space stays at the
                    // top.
                    groupBoxOut.Location = groupBoxIn.Location;
                    this.Controls.Remove(groupBoxIn);
                }

                if (cntOut == 0)
                {
                    // With neither direction present, both boxes are removed and the control shows
                    // nothing.
                    this.Controls.Remove(groupBoxOut);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            // The components container is disposed only on explicit disposal, not from a
            // finalizer.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Places both group boxes at x = 3 with width 437, the value the row-width calculations
        /// use. The input box starts at y = 3 and the output box at y = 44. AutoScroll lets a long
        /// list of rows scroll within the fixed 443 × 90 control.
        /// </summary>
        private void InitializeComponent()
        {
            this.groupBoxIn = new System.Windows.Forms.GroupBox();
            this.groupBoxOut = new System.Windows.Forms.GroupBox();
            this.SuspendLayout();
            // 
            // groupBoxIn
            // 
            this.groupBoxIn.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right)));
            this.groupBoxIn.Location = new System.Drawing.Point(3, 3);
            this.groupBoxIn.Name = "groupBoxIn";
            this.groupBoxIn.Size = new System.Drawing.Size(437, 35);
            this.groupBoxIn.TabIndex = 0;
            this.groupBoxIn.TabStop = false;
            this.groupBoxIn.Text = "Input variants";
            // 
            // groupBoxOut
            // 
            this.groupBoxOut.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right)));
            this.groupBoxOut.Location = new System.Drawing.Point(3, 44);
            this.groupBoxOut.Name = "groupBoxOut";
            this.groupBoxOut.Size = new System.Drawing.Size(437, 38);
            this.groupBoxOut.TabIndex = 1;
            this.groupBoxOut.TabStop = false;
            this.groupBoxOut.Text = "Output variants";
            // 
            // WiringControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.Controls.Add(this.groupBoxOut);
            this.Controls.Add(this.groupBoxIn);
            this.Name = "WiringControl";
            this.Size = new System.Drawing.Size(443, 90);
            this.ResumeLayout(false);
        }
    }
}

/*
 * Defines an empty, font-scaled settings panel of 325 by 165 pixels; its only resource is the
 * components container, released when the control is disposed.
 */
namespace DrabeTix.Runtime.Design
{
    using System.Drawing;
    using System.Windows.Forms;
    using System.ComponentModel;

    public class GeneralProjectSettingsControl : UserControl
    {

        private IContainer components = null;

        public GeneralProjectSettingsControl()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            // Only the explicit disposing path releases the container, and it is skipped while the
            // container was never created.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            SuspendLayout();
            // 
            // GeneralProjectSettingsControl
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Name = "GeneralProjectSettingsControl";
            Size = new Size(325, 165);
            ResumeLayout(false);
        }
    }
}

/*
 * Remembers which control on the parent form has focus when the mouse is pressed on the split
 * container, and gives focus back to it when the mouse is released. The focused field carries that
 * control from OnMouseDown to OnMouseUp, and getFocused finds it by descending only through
 * containers that hold focus.
 */
using System.Windows.Forms;
using System.ComponentModel;

namespace DrabeTix.Runtime.Design
{
    /// <summary>
    /// Splitcontainer to hande focus change when splitter is moved!
    /// </summary>
    public class SplitContainer : System.Windows.Forms.SplitContainer
    {
        private System.ComponentModel.IContainer components;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        public SplitContainer()
        {
            InitializeComponent();
        }

        Control focused = null;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (this.ParentForm != null && this.ParentForm.Controls != null)
            {
                // The control is recorded before the base handler processes the press.
                focused = getFocused(this.ParentForm.Controls);
            }
            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (focused != null)
            {
                focused.Focus();
                // Cleared so a later mouse-up with nothing recorded does nothing.
                focused = null;
            }
            base.OnMouseUp(e);
        }

        private Control getFocused(Control.ControlCollection controls)
        {
            foreach (Control item in controls)
            {
                if (item.Focused)
                {
                    return item;
                }
                else if (item.ContainsFocus)
                {
                    // Returns the nested result even if null, without checking later siblings.
                    return getFocused(item.Controls);
                }
            }
            return null;
        }
    }
}

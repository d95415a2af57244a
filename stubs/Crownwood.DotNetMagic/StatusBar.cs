// Stand-in for the status bar of Crownwood.DotNetMagic.Controls (StatusBarControl, StatusPanel):
// a strip of text panels at the foot of a form, laid out from left to right; a Spring panel takes
// the width the others leave.
namespace Crownwood.DotNetMagic.Controls
{
    using System;
    using System.Collections;
    using System.Drawing;
    using System.Windows.Forms;
    using Crownwood.DotNetMagic.Common;

    /// <summary>One text panel of a status bar.</summary>
    public class StatusPanel : Label
    {
        public StatusPanel()
        {
            TextAlign = ContentAlignment.MiddleLeft;
            BorderStyle = BorderStyle.Fixed3D;
        }

        public StatusBarPanelAutoSize AutoSizing { get; set; }

        /// <summary>The width the panel keeps at least.</summary>
        public int RequestedWidth { get; set; }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            if (Parent != null)
                Parent.PerformLayout();
        }
    }

    /// <summary>The status bar: docked to the bottom, its panels side by side.</summary>
    public class StatusBarControl : Control
    {
        private readonly StatusPanelCollection panels;

        public StatusBarControl()
        {
            panels = new StatusPanelCollection(this);
            Dock = DockStyle.Bottom;
            Height = 22;
        }

        public StatusPanelCollection StatusPanels { get { return panels; } }

        public VisualStyle Style { get; set; }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            int fixedWidth = 0;
            StatusPanel spring = null;
            foreach (StatusPanel panel in panels)
            {
                if (panel.AutoSizing == StatusBarPanelAutoSize.Spring)
                    spring = panel;
                else
                    fixedWidth += WidthOf(panel);
            }
            int x = 0;
            foreach (StatusPanel panel in panels)
            {
                int width = panel == spring ? Math.Max(0, ClientSize.Width - fixedWidth) : WidthOf(panel);
                panel.SetBounds(x, 0, width, ClientSize.Height);
                x += width;
            }
        }

        private static int WidthOf(StatusPanel panel)
        {
            int width = panel.AutoSizing == StatusBarPanelAutoSize.Contents ? TextRenderer.MeasureText(panel.Text, panel.Font).Width + 8 : 0;
            return Math.Max(width, panel.RequestedWidth);
        }
    }

    public class StatusPanelCollection : CollectionBase
    {
        private readonly StatusBarControl owner;

        internal StatusPanelCollection(StatusBarControl owner) { this.owner = owner; }

        public void AddRange(StatusPanel[] values)
        {
            foreach (StatusPanel panel in values)
            {
                List.Add(panel);
                owner.Controls.Add(panel);
            }
        }
    }
}

/*
 * Event data carrying one visibility flag, which handlers may change after construction.
 */
using System;

namespace DrabeTix.Runtime.Design.SitemapEditorGo
{
    /// <summary>
    /// Summary description for OverviewEventArgs.
    /// </summary>
    public class OverviewEventArgs : EventArgs
    {
        private bool visible;

        public OverviewEventArgs(bool visible)
        {
            this.visible = visible;
        }

        public bool Visible
        {
            get
            {
                return visible;
            }
            set
            {
                visible = value;
            }
        }
    }
}

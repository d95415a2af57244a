/*
 * Shows a single value in one of two hosts, chosen by the value's type. Setting InnerContent sends
 * a Windows Forms control to WinFormHost.Child and any other non-null object to WPFHost.Content.
 * It clears the other host, so only one shows at a time, and null empties both. A host that is
 * null is skipped.
 */
using System.Windows.Controls;

namespace Lorvidex.Controls
{
    public partial class LegacyContentUserControl : UserControl
    {
        /// <summary>
        /// Keeps the last value set. The getter returns it even if no host took it.
        /// </summary>
        private object content;

        public LegacyContentUserControl()
        {
            InitializeComponent();
        }

        public object InnerContent
        {
            get
            {
                return content;
            }
            set
            {
                content = value;

                if (value == null)
                {
                    if (this.WinFormHost != null)
                    {
                        this.WinFormHost.Child = null;
                    }

                    if (this.WPFHost != null)
                    {
                        this.WPFHost.Content = null;
                    }
                }
                else if (value is System.Windows.Forms.Control)
                {
                    // The WPF host is emptied first, so the value replaces what it was showing
                    // rather than sitting beside it.
                    if (this.WPFHost != null)
                    {
                        this.WPFHost.Content = null;
                    }

                    if (this.WinFormHost != null)
                    {
                        this.WinFormHost.Child = (System.Windows.Forms.Control)value;
                    }
                }
                else
                {
                    // Any other object, such as a string or a WPF element, ends up here.
                    if (this.WPFHost != null)
                    {
                        this.WPFHost.Content = value;
                    }

                    if (this.WinFormHost != null)
                    {
                        this.WinFormHost.Child = null;
                    }
                }
            }
        }
    }
}

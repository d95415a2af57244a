/*
 * Hosts either a Windows Forms control or ordinary WPF content in one templated control, routing
 * InnerContent by type into a WindowsFormsHost part or a ContentControl part. The template names
 * the parts PART_WinForm and PART_WPF. Until the template is applied, the value is only stored,
 * and OnApplyTemplate pushes it into the new parts.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms.Integration;

namespace Lorvidex.Controls
{
    public class LegacyContentControl : Control
    {
        static LegacyContentControl()
        {
            // The default style is looked up by this type.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(LegacyContentControl), new FrameworkPropertyMetadata(typeof(LegacyContentControl)));
        }

        private WindowsFormsHost winHost;
        private ContentControl wpfHost;

        private object content;
        public object InnerContent
        {
            get { return this.content; }
            set
            {
                // The value is stored even before the template is applied; it is pushed into a host
                // part when it is set and again whenever the template is applied.
                this.content = value;
                // Null empties both hosts. A Windows Forms control goes only to the
                // WindowsFormsHost, anything else goes only to the ContentControl, and the other
                // host is emptied each time.
                if (value == null)
                {
                    if (this.winHost != null)
                    {
                        this.winHost.Child = null;
                    }
                    if (this.wpfHost != null)
                    {
                        this.wpfHost.Content = null;
                    }
                }
                else if (value is System.Windows.Forms.Control)
                {
                    if (this.wpfHost != null)
                    {
                        this.wpfHost.Content = null;
                    }
                    if (this.winHost != null)
                    {
                        this.winHost.Child = value as System.Windows.Forms.Control;
                    }
                }
                else
                {
                    if (this.wpfHost != null)
                    {
                        this.wpfHost.Content = value;
                    }
                    if (this.winHost != null)
                    {
                        this.winHost.Child = null;
                    }
                }
            }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            object current = this.content;
            // Clearing first detaches the content from any parts of a previous template before the
            // new parts are fetched.
            this.InnerContent = null;
            // A missing or differently typed part gives null, and that kind of content is then
            // stored but not shown.
            this.winHost = this.GetTemplateChild("PART_WinForm") as WindowsFormsHost;
            this.wpfHost = this.GetTemplateChild("PART_WPF") as ContentControl;
            this.InnerContent = current;
        }
    }
}

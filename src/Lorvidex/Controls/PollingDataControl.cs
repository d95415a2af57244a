/*
 * A templated control with no logic; its default style key lets the theme style for
 * PollingDataControl supply its look.
 */
using System.Windows;
using System.Windows.Controls;

namespace Lorvidex.Controls
{
    public class PollingDataControl : Control
    {
        static PollingDataControl()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(PollingDataControl), new FrameworkPropertyMetadata(typeof(PollingDataControl)));
        }
    }
}

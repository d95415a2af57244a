/*
 * A templated control whose static setup gives it its theme style and keyboard navigation: arrow
 * keys and Tab cycle through its children, wrapping from last to first, while Ctrl+Tab enters and
 * leaves it once.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Lorvidex.Controls
{
    public class FieldsControl : Control
    {
        static FieldsControl()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(FieldsControl), new FrameworkPropertyMetadata(typeof(FieldsControl)));
            KeyboardNavigation.DirectionalNavigationProperty.OverrideMetadata(typeof(FieldsControl), new FrameworkPropertyMetadata(KeyboardNavigationMode.Cycle));
            KeyboardNavigation.TabNavigationProperty.OverrideMetadata(typeof(FieldsControl), new FrameworkPropertyMetadata(KeyboardNavigationMode.Cycle));
            KeyboardNavigation.ControlTabNavigationProperty.OverrideMetadata(typeof(FieldsControl), new FrameworkPropertyMetadata(KeyboardNavigationMode.Once));
        }
    }
}

/*
 * A templated control with no logic; its default style key lets the theme style for FieldsView
 * supply its look.
 */
using System.Windows;
using System.Windows.Controls;

namespace Lorvidex.Controls
{
    public class FieldsView : Control
    {
        static FieldsView()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(FieldsView), new FrameworkPropertyMetadata(typeof(FieldsView)));
        }
    }
}

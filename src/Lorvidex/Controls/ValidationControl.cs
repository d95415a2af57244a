/*
 * Declares a WPF control with no logic of its own, whose look comes from the default style keyed
 * to its type.
 */
using System.Windows;
using System.Windows.Controls;

namespace Lorvidex.Controls
{
    /// <summary>
    /// Validation dialog control
    /// </summary>
    public class ValidationControl : Control
    {
        static ValidationControl()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ValidationControl), new FrameworkPropertyMetadata(typeof(ValidationControl)));
        }
    }
}

/*
 * A templated control with no logic; its default style key lets the theme style for DocumentsView
 * supply its look.
 */
using System.Windows;
using System.Windows.Controls;

namespace Lorvidex.Controls
{
    public class DocumentsView : Control
    {
        static DocumentsView()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(DocumentsView), new FrameworkPropertyMetadata(typeof(DocumentsView)));
        }
    }
}

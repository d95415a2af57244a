/*
 * A thumbnail control owned by a DocumentItem. Mouse down and up are passed to the parent only
 * while the parent's IsUiSelectable is true. Changing IsPreviewSelected sets the parent's
 * PreviewSelected to this thumbnail's DataContext when true and to null when false.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Lorvidex.Controls
{
    public class ThumbnailItem : Control
    {
        public static readonly DependencyProperty IsPreviewSelectedProperty;

        static ThumbnailItem()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ThumbnailItem), new FrameworkPropertyMetadata(typeof(ThumbnailItem)));
            // The callback runs only when the value actually changes, not when it is set to the
            // value it already has.
            IsPreviewSelectedProperty = DependencyProperty.Register("IsPreviewSelected", typeof(bool), typeof(ThumbnailItem), new PropertyMetadata(false, OnIsPreviewSelectedChanged));

        }

        private DocumentItem parent;

        /// <summary>
        /// Mouse handlers are attached here, so every instance forwards clicks to the parent given
        /// at construction.
        /// </summary>
        public ThumbnailItem(DocumentItem parent)
        {
            this.parent = parent;
            this.MouseDown += OnMouseDown;
            this.MouseUp += OnMouseUp;
        }

        internal void OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (parent.IsUiSelectable)
            {
                parent.OnMouseDown(this, e);
            }
        }

        internal void OnMouseUp(object sender, MouseButtonEventArgs e)
        {
            if (parent.IsUiSelectable)
            {
                parent.OnMouseUp(this, e);
            }
        }

        public bool IsPreviewSelected
        {
            get { return (bool)GetValue(IsPreviewSelectedProperty); }
            set { SetValue(IsPreviewSelectedProperty, value); }
        }

        /// <summary>
        /// A false value writes null into the parent's PreviewSelected.
        /// </summary>
        protected void OnIsPreviewSelectedChanged(bool value)
        {
            if (parent != null)
            {
                parent.PreviewSelected = value ? DataContext : null;
            }
        }

        private static void OnIsPreviewSelectedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ThumbnailItem t = d as ThumbnailItem;
            if (t != null)
            {
                t.OnIsPreviewSelectedChanged((bool)e.NewValue);
            }
        }
    }
}

/*
 * Attached properties that record the drag state of elements: whether dragging is allowed, which
 * element is the drag source or target, which is being dragged, and where a drop would fall. The
 * lookup helpers walk the visual tree upward from a start element. Setting ForceDragPosition on an
 * ItemsControl copies that position onto the container of its last item.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Lorvidex.Controls
{
    /// <summary>
    /// Tracks dependency properties of the selected item
    /// </summary>
    public static class ItemDragState
    {
        #region IsDragAllowed Attached DependencyProperty

        /// <summary>
        /// Defaults to true, so dragging is blocked only where an element or one of its ancestors
        /// sets it to false.
        /// </summary>
        public static readonly DependencyProperty IsDragAllowedProperty = DependencyProperty.RegisterAttached(
            "IsDragAllowed",
            typeof(bool),
            typeof(ItemDragState),
            new UIPropertyMetadata(true));

        public static bool GetIsDragAllowed(DependencyObject item)
        {
            return (bool)item.GetValue(IsDragAllowedProperty);
        }

        public static void SetIsDragAllowed(DependencyObject item, bool value)
        {
            item.SetValue(IsDragAllowedProperty, value);
        }

        #endregion IsDragAllowed Attached DependencyProperty

        #region ForceDragPosition Attached DependencyProperty

        public static readonly DependencyProperty ForceDragPositionProperty = DependencyProperty.RegisterAttached(
            "ForceDragPosition",
            typeof(DragPosition),
            typeof(ItemDragState),
            new UIPropertyMetadata(DragPosition.None, InvalidForceDragPosition));

        public static DragPosition GetForceDragPosition(DependencyObject item)
        {
            return (DragPosition)item.GetValue(ForceDragPositionProperty);
        }

        public static void SetForceDragPosition(DependencyObject item, DragPosition value)
        {
            item.SetValue(ForceDragPositionProperty, value);
        }

        /// <summary>
        /// Acts only on an ItemsControl with items whose last container has been generated; with 5
        /// items the container at index 4 gets the new position, and an ungenerated container
        /// returns null and is skipped.
        /// </summary>
        private static void InvalidForceDragPosition(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            if (!(sender is ItemsControl control))
            {
                return;
            }

            ItemContainerGenerator generator = control.ItemContainerGenerator;
            if (generator == null)
            {
                return;
            }

            if (control.Items.Count <= 0)
            {
                return;
            }

            DependencyObject lastItem = generator.ContainerFromIndex(control.Items.Count - 1);
            if (lastItem == null)
            {
                return;
            }

            SetDragPosition(lastItem, (DragPosition)e.NewValue);
        }

        #endregion ForceDragPosition Attached DependencyProperty

        #region IsDragSource Attached DependencyProperty

        /// <summary>
        /// Defaults to false; FindDragSource returns the nearest element with this set to true.
        /// </summary>
        public static readonly DependencyProperty IsDragSourceProperty = DependencyProperty.RegisterAttached(
            "IsDragSource",
            typeof(bool),
            typeof(ItemDragState),
            new UIPropertyMetadata(false));

        public static bool GetIsDragSource(DependencyObject item)
        {
            return (bool)item.GetValue(IsDragSourceProperty);
        }

        public static void SetIsDragSource(DependencyObject item, bool value)
        {
            item.SetValue(IsDragSourceProperty, value);
        }

        #endregion IsDragSource Attached DependencyProperty

        #region DragTargetMode Attached DependencyProperty

        /// <summary>
        /// None means the element is not a drop target; FindDragTarget accepts any other mode.
        /// </summary>
        public static readonly DependencyProperty DragTargetModeProperty = DependencyProperty.RegisterAttached(
            "DragTargetMode",
            typeof(DragTargetMode),
            typeof(ItemDragState),
            new UIPropertyMetadata(DragTargetMode.None));

        public static DragTargetMode GetDragTargetMode(DependencyObject item)
        {
            return (DragTargetMode)item.GetValue(DragTargetModeProperty);
        }

        public static void SetDragTargetMode(DependencyObject item, DragTargetMode value)
        {
            item.SetValue(DragTargetModeProperty, value);
        }

        #endregion DragTargetMode Attached DependencyProperty

        #region IsBeingDragged Attached DependencyProperty

        /// <summary>
        /// A plain flag with no change callback.
        /// </summary>
        public static readonly DependencyProperty IsBeingDraggedProperty = DependencyProperty.RegisterAttached(
            "IsBeingDragged",
            typeof(bool),
            typeof(ItemDragState),
            new UIPropertyMetadata(false));

        public static bool GetIsBeingDragged(DependencyObject item)
        {
            return (bool)item.GetValue(IsBeingDraggedProperty);
        }

        public static void SetIsBeingDragged(DependencyObject item, bool value)
        {
            item.SetValue(IsBeingDraggedProperty, value);
        }

        #endregion IsBeingDragged Attached DependencyProperty

        #region DragPosition Attached DependencyProperty

        //Tracks whether the dragged object is above, below, or on top of the current item.
        public static readonly DependencyProperty DragPositionProperty = DependencyProperty.RegisterAttached(
            "DragPosition",
            typeof(DragPosition),
            typeof(ItemDragState),
            new UIPropertyMetadata(DragPosition.None));

        public static DragPosition GetDragPosition(DependencyObject item)
        {
            return (DragPosition)item.GetValue(DragPositionProperty);
        }

        public static void SetDragPosition(DependencyObject item, DragPosition value)
        {
            item.SetValue(DragPositionProperty, value);
        }

        #endregion DragPosition Attached DependencyProperty

        /// <summary>
        /// Every element from the start up to the root must allow dragging; the walk ends at null
        /// above the root and returns true, so an item whose panel sets false is refused.
        /// </summary>
        public static bool IsDragAllowed(DependencyObject item)
        {
            if (item == null) return true;
            if (!GetIsDragAllowed(item)) return false;
            return IsDragAllowed(VisualTreeHelper.GetParent(item));
        }

        /// <summary>
        /// Recursively find UI element that is registered as drag source,
        /// starting with the given starting point and following up the visual tree.
        /// </summary>
        /// <param name="item">Starting point.</param>
        /// <returns>Drag source or null if not found.</returns>
        public static DependencyObject FindDragSource(DependencyObject item)
        {
            // Each element on the walk must be a Visual or Visual3D, as VisualTreeHelper.GetParent
            // requires.
            if (item == null) return null;
            if (GetIsDragSource(item)) return item;
            return FindDragSource(VisualTreeHelper.GetParent(item));
        }

        /// <summary>
        /// Recursively find UI element that is registered as drag target,
        /// starting with the given starting point and following up the visual tree.
        /// </summary>
        /// <param name="item">Starting point.</param>
        /// <returns>Drag target or null if not found.</returns>
        public static DependencyObject FindDragTarget(DependencyObject item)
        {
            // Returns the start element itself when it has a target mode, before looking at any
            // parent.
            if (item == null) return null;
            if (GetDragTargetMode(item) != DragTargetMode.None) return item;
            return FindDragTarget(VisualTreeHelper.GetParent(item));
        }
    }
}

using System;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Lorvidex.ProgramBase;

namespace Lorvidex.Data
{
    /// <summary>
    /// Attached properties that select an ISelectable on click or focus and move keyboard focus to
    /// a chosen element. Selection goes by the element's DataContext, not by the attached
    /// SelectableItem value.
    /// </summary>
    public static class SelectItem
    {
        public static ISelectable GetSelectableItem(DependencyObject sender)
        {
            return (ISelectable)sender.GetValue(SelectableItemProperty);
        }
        public static void SetSelectableItem(DependencyObject sender, ISelectable item)
        {
            sender.SetValue(SelectableItemProperty, item);
        }

        public static readonly DependencyProperty SelectableItemProperty =
            DependencyProperty.RegisterAttached("SelectableItem", typeof(ISelectable), typeof(SelectItem),
            new PropertyMetadata(OnSelectableItemInvalidated));

        public static bool GetIsMouseDown(DependencyObject sender)
        {
            return (bool)sender.GetValue(IsMouseDownProperty);
        }
        public static void SetIsMouseDown(DependencyObject sender, bool value)
        {
            sender.SetValue(IsMouseDownProperty, value);
        }

        public static readonly DependencyProperty IsMouseDownProperty =
            DependencyProperty.RegisterAttached("IsMouseDown", typeof(bool), typeof(SelectItem), new PropertyMetadata(false));

        public static FrameworkElement GetFocusElement(DependencyObject sender)
        {
            return (FrameworkElement)sender.GetValue(FocusElementProperty);
        }
        public static void SetFocusElement(DependencyObject sender, FrameworkElement item)
        {
            sender.SetValue(FocusElementProperty, item);
        }

        public static readonly DependencyProperty FocusElementProperty =
            DependencyProperty.RegisterAttached("FocusElement", typeof(FrameworkElement), typeof(SelectItem), new PropertyMetadata(null));

        /// <summary>
        /// Returns the FocusElement set on the item or on its nearest visual ancestor. Returns null
        /// once the root has been passed.
        /// </summary>
        public static FrameworkElement FindFocusElement(DependencyObject item)
        {
            if (item == null)
                return null;

            FrameworkElement result = GetFocusElement(item);
            if (result != null)
                return result;

            return FindFocusElement(VisualTreeHelper.GetParent(item));
        }

        #region Handler
        /// <summary>
        /// Diese Methode wird automatisch gerufen, wenn sich die Wert von 
        /// <see cref="SelectableItemProperty"/> ändert.
        /// </summary>
        /// <param name="dependencyObject">Das veränderte Objekte.</param>
        /// <param name="e">Die Änderungen im Objekt.</param>
        private static void OnSelectableItemInvalidated(DependencyObject dependencyObject,
                                                DependencyPropertyChangedEventArgs e)
        {

            // Die Methode kann nur auf FrameworkElements ausgeführt werden.
            FrameworkElement frameworkElement = (FrameworkElement)dependencyObject;

            // Wenn der alte Wert null war, und der neue Wert nicht null
            // ist, kann man annehmen, dass der Handler noch nicht registriert
            // wurde.
            if (e.OldValue == null && e.NewValue != null)
            {
                // Going from one non-null value to another leaves the handlers in place, so they
                // are never added twice. They are attached with +=, so they do not run for mouse
                // events a child has already marked handled.
                frameworkElement.MouseDown += OnMouseDown;
                frameworkElement.MouseUp += OnMouseUp;
                frameworkElement.GotFocus += OnGotFocus;
            }
            // Wenn der alte Wert nicht null war, und der neue Wert 
            // ist, kann man annehmen, dass der Handler registriert
            // wurde und nun wieder entfernt werden muss.
            if (e.OldValue != null && e.NewValue == null)
            {
                frameworkElement.MouseDown -= OnMouseDown;
                frameworkElement.MouseUp -= OnMouseUp;
                frameworkElement.GotFocus -= OnGotFocus;
            }
        }

        /// <summary>
        /// This methods handles the GotFocus event. It is called automatically.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">The mouse event arguments.</param>
        private static void OnGotFocus(object sender, RoutedEventArgs e)
        {
            // GotFocus bubbles, so focus landing on any child inside the element also selects its
            // item.
            FrameworkElement selectableElement = FindSelectableFrameworkElement(sender, e.OriginalSource);
            ISelectable selectableItem = selectableElement != null ? selectableElement.DataContext as ISelectable : null;
            if (selectableItem != null)
            {
                selectableItem.IsSelected = true;
            }
        }

        private static void PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            FrameworkElement item = FindSelectableFrameworkElement(sender, e.OriginalSource);
            SetIsMouseDown(item, true);
            ISelectable selectableItem = item.DataContext as ISelectable;
            if (selectableItem != null)
            {
                selectableItem.IsSelected = true;

                FrameworkElement theFocusElement = FindFocusElement(item);
                if (theFocusElement != null)
                {
                    SetFocus(theFocusElement);
                }
            }
        }

        /// <summary>
        /// This methods handles the MouseDown event. It is called automatically.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">The mouse event arguments.</param>
        private static void OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            // The element found may be the click source rather than sender. IsMouseDown is set on
            // whichever element was found.
            FrameworkElement item = FindSelectableFrameworkElement(sender, e.OriginalSource);
            if (item == null)
                return;
            SetIsMouseDown(item, true);
            
            ISelectable selectableItem = item.DataContext as ISelectable;
            if (selectableItem != null)
            {
                // The item is selected before focus moves. The GotFocus handler then sets
                // IsSelected once more.
                selectableItem.IsSelected = true;

                // Focus goes to the nearest FocusElement set on the item or an ancestor. Without
                // one, focus is left where it is.
                FrameworkElement theFocusElement = FindFocusElement(item);
                if (theFocusElement != null)
                {
                    SetFocus(theFocusElement);
                }
            }
            
        }

        /// <summary>
        /// This methods handles the MouseUp event. It is called automatically.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">The mouse event arguments.</param>
        private static void OnMouseUp(object sender, MouseButtonEventArgs e)
        {
            // Clears the flag on the element found by the same search that OnMouseDown uses.
            FrameworkElement item = FindSelectableFrameworkElement(sender, e.OriginalSource);
            if (item != null)
                SetIsMouseDown(item, false);
        }

        /// <summary>
        /// Diese Methode sucht eine Control, welche ein ISelectable als DataContext hat.
        /// Suchreihenfolge ist nun erst nach unten im Visual-Tree, dann nach oben. 
        /// </summary>
        /// <param name="sender">Der FrameworkElement, auf dem der Handler registriert ist.</param>
        /// <param name="item">Ein Object.</param>
        /// <returns>Ein FrameworkElement.</returns>
        private static FrameworkElement FindSelectableFrameworkElement(object sender, object item)
        {
            // The original source is checked on its own, without its parents. Only then is sender
            // checked, with the search continuing upward. Example: clicking a TextBlock whose
            // DataContext is ISelectable returns that TextBlock.
            FrameworkElement f = FindSelectableFrameworkElement(item, false);
            if (f != null)
                return f;

            return FindSelectableFrameworkElement(sender, true);
        }

        /// <summary>
        /// Diese rekursive Methode sucht eine Control, welche ein ISelectable als 
        /// DataContext hat. Wenn <paramref name="toTop"/> den Wert false hat, so
        /// wird nur das Objekt selbst geprüft, anderenfalls
        /// wird nach oben im VisualTree versucht das Objekt zu finden.
        /// </summary>
        /// <param name="item">Ein Object.</param>
        /// <param name="toTop">Flag, ob nach oben gesucht wird.</param>
        /// <returns>Ein Frameworkelement, welches ein ISelectable als DataContext besitzt.</returns>
        private static FrameworkElement FindSelectableFrameworkElement(object item, bool toTop)
        {
            if (item == null)
                return null;

            FrameworkElement frameworkElement = item as FrameworkElement;
            // An object that is not a FrameworkElement ends the search. On the upward walk the
            // search stops at the first such parent.
            if (frameworkElement == null)
                return null;

            if (frameworkElement.DataContext is ISelectable)
            {
                return frameworkElement;
            }

            // Nur bei der Suche nach oben wird beim Elternelement weitergesucht.
            if (toTop)
            {
                return FindSelectableFrameworkElement(VisualTreeHelper.GetParent(frameworkElement), toTop);
            }

            return null;
        }

        private static void SetFocus(UIElement element)
        {
            // Focus returns false when the element cannot take focus yet, e.g. before it is loaded
            // or visible.
            if (!element.Focus())
            {
                // Falls der Focus nicht sofort gesetzt werden konnte, dann später noch mal versuchen.
                element.Dispatcher.BeginInvoke(DispatcherPriority.Input, new ThreadStart(
                                                                delegate
                                                                {
                                                                    // The retry runs once at Input priority and its
                                                                    // outcome is not checked. Keyboard.Focus is called
                                                                    // in addition to Focus.
                                                                    element.Focus();
                                                                    Keyboard.Focus(element);
                                                                }));
            }
        }
        #endregion
    }
}

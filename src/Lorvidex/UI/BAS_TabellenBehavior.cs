/*
 * Attaches WPF behaviors that tie focus, selection, scrolling and a lookup dropdown to the
 * business objects in each element's DataContext. Most classes subscribe to element or data events
 * in the behavior's load hook and remove them in the unload hook, so handlers only live while the
 * element is loaded. ItemToScrollViewerBehavior shares one static ScrollViewer across all its
 * instances, so the instance placed on the scroll viewer must attach before focus-driven scrolling
 * on the other instances can do anything. Several focus moves are deferred through the dispatcher
 * at Input priority, which runs them after pending loading, rendering and binding work.
 * DatabaseLookupBehavior shows a list in an adorner below a TextBox, lets arrow keys move through
 * it, and copies the chosen row into the document's fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Lorvidex.Data;
using Lorvidex.UI.Interactivity;

namespace Lorvidex.UI
{
    /// <summary>
    /// Plays one of two roles, chosen by the attached element's type: on a ScrollViewer it toggles
    /// the table header while scrolling, and on any other element it scrolls that element into view
    /// when it gets focus.
    /// </summary>
    public class ItemToScrollViewerBehavior : Behavior<FrameworkElement>
    {
        /// <summary>
        /// Static, so every instance shares the last ScrollViewer any instance attached to; the
        /// focus handlers on other elements rely on it being set.
        /// </summary>
        public static ScrollViewer scrollViewer;

        //used to recognize if we are currently scrolling up or down. (See ScrollViewer_ScrollChanged)
        private Boolean lastVChangedUp = true;
        /// <summary>
        /// Read from InvoiceTableFieldsBehavior.itemsControl once, at attach time; if that is still
        /// null then, header toggling stays off for this instance.
        /// </summary>
        private ItemsControl invoiceTableControl;

        //To only change the visibility one time
        private Boolean headerChangeLocked = false;
        /// <summary>
        /// Used both as extra padding when checking whether a focused element fits and as the step
        /// size, in pixels, for each scroll-down increment.
        /// </summary>
        private const double borderwidth = 10;

        protected override void OnAttach() {
            base.OnAttach();
            
              // The role is fixed here; a later change of AssociatedObject type is not
              // re-evaluated.
              if (AssociatedObject is ScrollViewer)
            {
                scrollViewer = (ScrollViewer)AssociatedObject;
                scrollViewer.ScrollChanged += new ScrollChangedEventHandler(ScrollViewer_ScrollChanged);
                invoiceTableControl = (ItemsControl)InvoiceTableFieldsBehavior.itemsControl;
            }
            else
            {
                //event registrieren für GotFocus
                this.AssociatedObject.GotFocus += new RoutedEventHandler(AssociatedObject_GotFocus);
            }
        }


        /*
         * This is just so the InvoiceTableHeaders just disappear on scrolling down
         * and appear again on scrolling up.
         */
        private void ScrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e) {
            // This local is always false, so the comparison below is true exactly when
            // lastVChangedUp is true.
            Boolean test = false;
            // Set before the lock check so an upward move in this same event already releases the
            // lock.
            if (e.VerticalChange < 0) {
                lastVChangedUp = true;
            }
     
            // The lock is released whenever the previous or the current event scrolled upward;
            // during steady downward scrolling after one toggle it stays set, so the header
            // changes at most once per downward run.
            if (test != lastVChangedUp) {
                headerChangeLocked = false;
            }

            // lastVChangedUp is used on the scrollertopactions method to detect if it is called from scrolling or from someone else
            if (!headerChangeLocked) {
                if (scrollViewer != null && invoiceTableControl != null && InvoiceTableHeadersBehavior.header != null){
                    // The same header origin is expressed in two coordinate spaces, relative to
                    // the items control and relative to the scroll viewer's parent, and the two Y
                    // values are compared below.
                    Point invoiceTableControlAbsolutePosition = InvoiceTableHeadersBehavior.header.TranslatePoint(new Point(0, 0), InvoiceTableFieldsBehavior.itemsControl);
                    Point scrollviewerPosition = InvoiceTableHeadersBehavior.header.TranslatePoint(new Point(0, 0), (UIElement)scrollViewer.Parent);
                    // The position is measured on InvoiceTableHeadersBehavior.header, but the
                    // visibility being switched is that of TableHeaderHeaderBehavior.header.
                    switch (TableHeaderHeaderBehavior.header.Visibility) {
                        case Visibility.Hidden:
                        case Visibility.Collapsed:
                            //added +5 since there was blank space between the fieldsviewidgetcontrol headers and the UIwidget but still there was not enough to trigger change
                            if ((scrollviewerPosition.Y + 5) <= invoiceTableControlAbsolutePosition.Y) {
                                // Example: with the header at Y 12 in the items control and Y 7
                                // relative to the scroll parent, 7 + 5 = 12 ≤ 12, so the header is
                                // shown and the lock prevents another toggle until an upward
                                // scroll.
                                headerChangeLocked = true;
                                TableHeaderHeaderBehavior.header.Visibility = Visibility.Visible;
                                // Forces an immediate layout pass so positions read by the next
                                // scroll event already include the now visible header.
                                scrollViewer.UpdateLayout();
                            }
                            break;
                        case Visibility.Visible:

                            // Hides as soon as the scroll-parent Y exceeds the items-control Y,
                            // while showing needs a margin of 5; the gap keeps the header from
                            // flipping back and forth at the boundary. Hidden keeps the header's
                            // layout space, unlike Collapsed.
                            if (scrollviewerPosition.Y > invoiceTableControlAbsolutePosition.Y) {
                                headerChangeLocked = true;
                                TableHeaderHeaderBehavior.header.Visibility = Visibility.Hidden;
                            }
                            break;
                    }
                }
            }

             // Stores the direction for the next event; a zero vertical change, such as a
             // horizontal scroll or extent change, counts as not upward.
             if (e.VerticalChange < 0) {     
                lastVChangedUp = true;
            }
            else {
                lastVChangedUp = false;
            }
        }

        protected override void OnDetach() {
            // The handler is removed from whichever viewer the static field currently holds;
            // removing a handler that was never added has no effect.
            if (scrollViewer != null) {
                scrollViewer.ScrollChanged -= ScrollViewer_ScrollChanged;
            }

            base.OnDetach();
            // Also runs for the scroll-viewer instance, which never subscribed GotFocus; removal
            // of an absent handler is harmless.
            AssociatedObject.GotFocus -= AssociatedObject_GotFocus;

            //eventhandler löschen
            if (AssociatedObject is ScrollViewer && scrollViewer != null) {
                // Only the instance attached to the ScrollViewer clears the shared field, which
                // turns off focus scrolling for all other instances.
                scrollViewer = null;
            }
        }

        /*ScrollUp on GotFocus of element*/
        private void AssociatedObject_GotFocus(Object sender, RoutedEventArgs e) {
            // Does nothing until some instance has attached to a ScrollViewer.
            if (scrollViewer != null){
				//change TableWidgetHeader visibility based on position of current element
                Point scrollviewerPosition = InvoiceTableHeadersBehavior.header.TranslatePoint(new Point(0, 0), (UIElement)scrollViewer.Parent);
                // When the header's bottom edge sits at or above the top of the scroll viewer's
                // parent, the header has scrolled out of sight, so the separate table header is
                // shown; otherwise it is collapsed.
                if (scrollviewerPosition.Y + InvoiceTableHeadersBehavior.header.ActualHeight <= 0) {
                    TableHeaderHeaderBehavior.header.Visibility = Visibility.Visible;
                }
                else {
                    TableHeaderHeaderBehavior.header.Visibility = Visibility.Collapsed;
                }
            
                FrameworkElement focusedElement = (FrameworkElement)sender;
          
                // Twice the element's height plus the padding; for an element 20 high this gives
                // 20 + 20 + 10 = 50, leaving room below the element when it is scrolled into view.
                Double elementsHeight = focusedElement.ActualHeight + focusedElement.ActualHeight + borderwidth;
             
                Point relativePoint = focusedElement.TranslatePoint(new Point(0, 0), scrollViewer);
                // Example: an element at Y 400 with elementsHeight 50 gives 450; in a 420-high
                // viewport the loop below scrolls down in steps of 10 until the value fits or the
                // bottom is reached.
                Double currentHeight = relativePoint.Y + elementsHeight;
               
                //if it is out of view, scrolls down
                while (currentHeight > scrollViewer.ViewportHeight && scrollViewer.VerticalOffset < scrollViewer.ScrollableHeight) {
                    //scrolls down a determieded amount
                    scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset + borderwidth);
                    // Layout must be updated after each offset change, or TranslatePoint would
                    // still report the old position and the loop would not end until the bottom.
                    scrollViewer.UpdateLayout();
                    relativePoint = focusedElement.TranslatePoint(new Point(0, 0), scrollViewer);
                    currentHeight = relativePoint.Y + elementsHeight;
                }
            }
        }
    }

    /// <summary>
    /// Tracks whether keyboard focus is inside the element through the HasFocus attached property,
    /// and lets other code ask whether an item lies under an element carrying a given scope name.
    /// </summary>
    public class FocusScopeBehavior : Behavior<FrameworkElement>
    {
        /// <summary>
        /// Only settable from within the assembly; an empty name makes IsItemInFocusScope ignore
        /// this behavior and keep searching upward.
        /// </summary>
        public String FocusScopeName { get; internal set; }

        /// <summary>
        /// Defaults to false, so an element reads as unfocused until a focus event sets it.
        /// </summary>
        public static readonly DependencyProperty HasFocusProperty =
            DependencyProperty.RegisterAttached("HasFocus", typeof(bool), typeof(FocusScopeBehavior), new UIPropertyMetadata(false));
        
        public static bool GetHasFocus(DependencyObject obj) {
            return (bool) obj.GetValue(HasFocusProperty);
        }

        public static void SetHasFocus(DependencyObject obj, bool value) {
            // Writes only when the value differs, so repeated focus events on the same state leave
            // the property untouched.
            if ((bool) obj.GetValue(HasFocusProperty) != value) {
                obj.SetValue(HasFocusProperty, value);
            }
        }
        
        public FocusScopeBehavior() {
        }

        protected override void OnAttach() {
        }

        protected override void OnDetach() {
        }

        /// <summary>
        /// Called after the behavior is attached to an AssociatedObject.
        /// </summary>
        /// <remarks>
        /// Override this to hook up functionality to the AssociatedObject.
        /// </remarks>
        protected override void OnLoaded() {
            // Preview focus events tunnel through this element, so focus moving to any descendant
            // also sets HasFocus.
            base.AssociatedObject.PreviewGotKeyboardFocus += OnPreviewGotKeyboardFocus;
            base.AssociatedObject.PreviewLostKeyboardFocus += OnPreviewLostKeyboardFocus;
        }

        /// <summary>
        /// Called when the behavior is being detached from its AssociatedObject.
        /// </summary>
        /// <remarks>
        /// Override this to unhook functionality from the AssociatedObject.
        /// </remarks>
        protected override void OnUnloaded() {
            base.AssociatedObject.PreviewGotKeyboardFocus -= OnPreviewGotKeyboardFocus;
            base.AssociatedObject.PreviewLostKeyboardFocus -= OnPreviewLostKeyboardFocus;
        }

        /// <summary>
        /// When focus moves between two descendants, the lost handler runs first and this handler
        /// then sets the flag back to true.
        /// </summary>
        private void OnPreviewGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e) {
            SetHasFocus(base.AssociatedObject, true);
        }

        private void OnPreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e) {
            SetHasFocus(base.AssociatedObject, false);
        }

        /// <summary>
        /// Walks up the visual tree from the item; the nearest element whose behavior has a
        /// non-empty scope name decides the answer, and reaching the root without one returns
        /// false.
        /// </summary>
        public static bool IsItemInFocusScope(DependencyObject item, String scopeName) {
            if (null == item) return false;

            var fe = item as FrameworkElement;

            if (fe != null) {
                var behavior = BehaviorManager.GetTypedBehavior<FocusScopeBehavior>(fe);
                if (behavior != null && !String.IsNullOrEmpty(behavior.FocusScopeName)) {
                    // An inner scope shadows outer ones: a match is decided here and the walk
                    // stops even if an ancestor carries the requested name.
                    return behavior.FocusScopeName.Equals(scopeName);
                }
            }

            return IsItemInFocusScope(System.Windows.Media.VisualTreeHelper.GetParent(item), scopeName);
        }
    }

    /// <summary>
    /// Base class that forwards GotFocus and LostFocus of the element to the parameterless virtual
    /// hooks, so subclasses only override those hooks.
    /// </summary>
    public class FocusBehavior : Behavior<FrameworkElement>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FocusBehavior"/> class.
        /// </summary>
        public FocusBehavior() {
        }

        /// <summary>
        /// Called when the behavior is being attached to its AssociatedObject, but
        ///             before it has actually been completely initialized.
        /// </summary>
        /// <remarks>
        /// Override this to hook up functionality to the AssociatedObject.
        /// </remarks>
        protected override void OnAttach() {
        }

        /// <summary>
        /// Called when the behavior is being detached from its AssociatedObject.
        /// </summary>
        /// <remarks>
        /// Override this to unhook functionality from the AssociatedObject.
        /// </remarks>
        protected override void OnDetach() {
        }

        /// <summary>
        /// Called after the behavior is attached to an AssociatedObject.
        /// </summary>
        /// <remarks>
        /// Override this to hook up functionality to the AssociatedObject.
        /// </remarks>
        protected override void OnLoaded() {
            // Handlers are bound on load and removed on unload, so the hooks only fire while the
            // element is loaded.
            base.AssociatedObject.GotFocus += OnGotFocus;
            base.AssociatedObject.LostFocus += OnLostFocus;
        }

        /// <summary>
        /// Called when the behavior is being detached from its AssociatedObject.
        /// </summary>
        /// <remarks>
        /// Override this to unhook functionality from the AssociatedObject.
        /// </remarks>
        protected override void OnUnloaded() {
            base.AssociatedObject.GotFocus -= OnGotFocus;
            base.AssociatedObject.LostFocus -= OnLostFocus;
        }

        /// <summary>
        /// Empty by default; subclasses such as FieldDeselectFocusBehavior add the actual reaction.
        /// </summary>
        protected virtual void OnGotFocus() {
        }

        protected virtual void OnLostFocus() {  
        }

        private void OnLostFocus(object sender, RoutedEventArgs e) {
            OnLostFocus();
        }

        private void OnGotFocus(object sender, RoutedEventArgs e) {
            OnGotFocus();
        }
    }

    /// <summary>
    /// When an element bound to a whole BusinessDocument gets focus, clears the selected field in
    /// the document's field selection scope.
    /// </summary>
    public class FieldDeselectFocusBehavior : FocusBehavior
    {
        protected override void OnGotFocus() {
            var doc = base.AssociatedObject.DataContext as BusinessDocument;
            if (doc != null) {
                // Passing null selects no item; elements whose DataContext is not a
                // BusinessDocument are left alone.
                doc.Root.SelectionScopeConnector.FieldScope.SelectItem(null);
            }
        }
    }

    /// <summary>
    /// Marks the element's ISelectable data as selected whenever the element or a descendant gets
    /// focus.
    /// </summary>
    public class FocusSelectBehavior : Behavior<FrameworkElement>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FocusSelectBehavior"/> class.
        /// </summary>
        public FocusSelectBehavior() {
        }

        /// <summary>
        /// Called when the behavior is being attached to its AssociatedObject, but
        ///             before it has actually been completely initialized.
        /// </summary>
        /// <remarks>
        /// Override this to hook up functionality to the AssociatedObject.
        /// </remarks>
        protected override void OnAttach() {
        }

        /// <summary>
        /// Called when the behavior is being detached from its AssociatedObject.
        /// </summary>
        /// <remarks>
        /// Override this to unhook functionality from the AssociatedObject.
        /// </remarks>
        protected override void OnDetach() {
        }

        /// <summary>
        /// Called after the behavior is attached to an AssociatedObject.
        /// </summary>
        /// <remarks>
        /// Override this to hook up functionality to the AssociatedObject.
        /// </remarks>
        protected override void OnLoaded() {
            base.AssociatedObject.GotFocus += OnGotFocus;
        }

        /// <summary>
        /// Called when the behavior is being detached from its AssociatedObject.
        /// </summary>
        /// <remarks>
        /// Override this to unhook functionality from the AssociatedObject.
        /// </remarks>
        protected override void OnUnloaded() {
            base.AssociatedObject.GotFocus -= OnGotFocus;
        }

        private void OnGotFocus(object sender, RoutedEventArgs e) {
            // GotFocus bubbles up from descendants; an event already marked handled by another
            // handler is ignored.
            if (e.Handled) {
                return;
            }

            ISelectable sel = base.AssociatedObject.DataContext as ISelectable;
            if (sel != null) {
                sel.IsSelected = true;
            }
        }
    }

    /// <summary>
    /// Connects BusinessField and BusinessDocument focus requests to the element, either focusing a
    /// field's element (or a named child) or focusing a button bound to the document.
    /// </summary>
    public class SetFocusBehavior : Behavior<FrameworkElement>{
        /// <summary>
        /// Initializes a new instance of the <see cref="SetFocusBehavior"/> class.
        /// </summary>
        public SetFocusBehavior() {
        }

        /// <summary>
        /// Called when the behavior is being attached to its AssociatedObject, but
        ///             before it has actually been completely initialized.
        /// </summary>
        /// <remarks>
        /// Override this to hook up functionality to the AssociatedObject.
        /// </remarks>
        protected override void OnAttach() {

        }

        /// <summary>
        /// Called when the behavior is being detached from its AssociatedObject.
        /// </summary>
        /// <remarks>
        /// Override this to unhook functionality from the AssociatedObject.
        /// </remarks>
        protected override void OnDetach() {
        }

        /// <summary>
        /// Name of a child element, looked up by FindName, that receives focus instead of the
        /// element when a field gets selected.
        /// </summary>
        public String FocusElementName { get; set; }

        /// <summary>
        /// The document is remembered so its ButtonFocusRequest subscription is made once per
        /// behavior instance and can be removed on unload.
        /// </summary>
        private BusinessDocument doc = null;
        private BusinessField bfld = null;
        /// <summary>
        /// Called after the behavior is attached to an AssociatedObject.
        /// </summary>
        /// <remarks>
        /// Override this to hook up functionality to the AssociatedObject.
        /// </remarks>
        protected override void OnLoaded() {
            //Field's behaviour
            bfld = base.AssociatedObject.DataContext as BusinessField;
            if (bfld != null) {
                if (doc == null) {
                    doc = bfld.Document;
                    if (doc != null) {
                        doc.ButtonFocusRequest += new EventHandler<EventArgs>(OnButtonFocusRequest); // nur einmal 
                    }
                }

                // Subscribed on every load, paired with the removal in OnUnloaded.
                bfld.FocusRequest += new EventHandler<EventArgs>(OnFieldFocusRequest);
                // When the last statically created field loads, the document moves focus to its
                // first field, which gives the form its initial focus.
                if (bfld.IsLast && !bfld.DynamicallyAdded) {
                    bfld.Document.SetFocusToFirstField();
                }

                if (bfld.RequestFocusWhenLoaded) {
                    bfld.RequestFocusWhenLoaded = false; // otherwise we run into an endless loop (OnFieldFocusRequest -> e.DataContext.RequestFocusWhenLoaded = false -> OnFieldFocusRequest so on)
                    SetFieldFocus(base.AssociatedObject);
                }
            }
            //Button's behavior
            if (base.AssociatedObject is System.Windows.Controls.Button) {
                (base.AssociatedObject as System.Windows.Controls.Button).DataContextChanged += new DependencyPropertyChangedEventHandler(OnButtonDataContextChanged);
                // A button bound to the document subscribes here; its handler only acts when the
                // element really is a Button.
                BusinessDocument btn = base.AssociatedObject.DataContext as BusinessDocument;
                if (btn != null) {
                    btn.ButtonFocusRequest += new EventHandler<EventArgs>(OnButtonFocusRequest);
                }
            }
        }

        /// <summary>
        /// Subscribes to the new DataContext's request whenever a button's DataContext changes to a
        /// BusinessDocument.
        /// </summary>
        private void OnButtonDataContextChanged(object sender, DependencyPropertyChangedEventArgs e) {
            BusinessDocument btn = base.AssociatedObject.DataContext as BusinessDocument;
            if (btn != null) {
                btn.ButtonFocusRequest += new EventHandler<EventArgs>(OnButtonFocusRequest);
            }
        }

        /// <summary>
        /// Shared by field elements and buttons; for any non-Button element the request is ignored.
        /// </summary>
        private void OnButtonFocusRequest(object sender, EventArgs e) {
            System.Windows.Controls.Button btn = base.AssociatedObject as System.Windows.Controls.Button;
            if (btn == null) {
                return;
            }

            // Hidden or collapsed buttons are skipped, so a request does not move focus to
            // something the user cannot see.
            if (!btn.IsVisible) {
                return;
            }

            // Both logical and keyboard focus are set so the button also receives key input.
            btn.Focus();
            System.Windows.Input.Keyboard.Focus(btn);
        }

        /// <summary>
        /// Called when the behavior is being detached from its AssociatedObject.
        /// </summary>
        /// <remarks>
        /// Override this to unhook functionality from the AssociatedObject.
        /// </remarks>
        protected override void OnUnloaded() {
            if (bfld != null) {
                bfld.FocusRequest -= OnFieldFocusRequest;
            }

            // The document reference is cleared so the next load subscribes again.
            if (doc != null) {
                doc.ButtonFocusRequest -= OnButtonFocusRequest;
                doc = null;
            }

            //Button's behavior
            if (base.AssociatedObject is System.Windows.Controls.Button) {
                (base.AssociatedObject as System.Windows.Controls.Button).DataContextChanged -= OnButtonDataContextChanged;
                BusinessDocument btn = base.AssociatedObject.DataContext as BusinessDocument;
                if (btn != null) {
                    btn.ButtonFocusRequest -= OnButtonFocusRequest;
                }
            }
        }

        /// <summary>
        /// Raised by the bound field; the actual focus change is deferred in SetFieldFocus.
        /// </summary>
        private void OnFieldFocusRequest(object sender, EventArgs e) {
            SetFieldFocus(base.AssociatedObject);
        }

        /// <summary>
        /// Sets focus to given element
        /// </summary>
        /// <param name="element">IInputElement</param>
        private void SetFieldFocus(UIElement element) {
            if (element != null) {
                // Input priority runs the lambda after pending loading, rendering and binding
                // work, so the element and its named child exist in the tree when focus is set.
                element.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Input, new System.Threading.ThreadStart(() => {
                    ISelectable selectable = base.AssociatedObject.DataContext as Lorvidex.Data.ISelectable;
                    BusinessField busines = selectable as BusinessField;
                    // Focus is skipped when the field's parent document has IgnoreFocusBehavior
                    // set; the parent is cast to BusinessDocument, and non-field data contexts
                    // always pass.
                    if (busines == null || busines.Parent == null || !((BusinessDocument)busines.Parent).IgnoreFocusBehavior) {
                        UIElement focElement = element;
                        // The named child is only used when the data was not yet selected; for
                        // already selected data the element itself is focused.
                        if (selectable != null && !selectable.IsSelected) {
                            selectable.IsSelected = true;
                            if (FocusElementName != null) {
                                // If FindName finds nothing or a non-UIElement, the fallback below
                                // focuses the element itself.
                                focElement = ((FrameworkElement)element).FindName(FocusElementName) as UIElement;
                            }

                            if (focElement == null) {
                                focElement = element;
                            }
                        }

                        focElement.Focus();

                        // A DataGrid only gets logical focus here, not keyboard focus.
                        if (!(focElement is System.Windows.Controls.DataGrid)) {  
                            System.Windows.Input.Keyboard.Focus(focElement); // always calling this leads to skiping fields using the tab key but it will be resetted with this function.
                        }
                    }

                }));
            }
        }
    }

    /// <summary>
    /// Brings the element into view when its bound BusinessImage raises RequestScrollIntoView.
    /// </summary>
    public class ThumbnailScrollBehavior : Behavior<FrameworkElement>
    {
        private BusinessImage image = null;
        public ThumbnailScrollBehavior() {
        }
       
        protected override void OnAttach() {
        }

        protected override void OnDetach() {
        }

        protected override void OnLoaded() {
            // The image is taken from the DataContext at load time; later DataContext changes are
            // not followed.
            image = base.AssociatedObject.DataContext as BusinessImage;
            if (image != null) {
                image.RequestScrollIntoView += new EventHandler<EventArgs>(OnRequestScrollIntoView);
            }
        }

        /// <summary>
        /// BringIntoView asks the enclosing scrolling container to make the element visible.
        /// </summary>
        private void OnRequestScrollIntoView(object sender, EventArgs e) {
            if (base.AssociatedObject != null) {
                base.AssociatedObject.BringIntoView();
            }
        }

        protected override void OnUnloaded() {
            if (image != null) {               	
                image.RequestScrollIntoView -= OnRequestScrollIntoView;
            }
        }
    }

    /// <summary>
    /// Shows a lookup list for a TextBox in an adorner below it while the box has focus, and copies
    /// the chosen row into the fields described by the bound LookupListGroupBusinessField.
    /// </summary>
    public class DatabaseLookupBehavior : Behavior<System.Windows.Controls.TextBox>
    {
        /// <summary>
        /// Adorner, layer and list view are non-null together while the dropdown is shown;
        /// HideDatabase resets all three.
        /// </summary>
        private Lorvidex.Controls.UIElementAdorner<UIElement> adorner;
        private System.Windows.Documents.AdornerLayer layer;
        private System.Windows.Controls.ListView currentListView;

        public DataTemplate ContentTemplate { get; set; }

        protected override void OnLoaded() {
            base.AssociatedObject.LostFocus += OnLostFocus;
            base.AssociatedObject.GotFocus += OnGotFocus;
            // PreviewKeyDown is used so navigation keys are seen before the TextBox handles them
            // itself.
            base.AssociatedObject.PreviewKeyDown += OnKeyDown;
        }

        protected override void OnUnloaded() {
            base.AssociatedObject.LostFocus -= OnLostFocus;
            base.AssociatedObject.GotFocus -= OnGotFocus;
            base.AssociatedObject.PreviewKeyDown -= OnKeyDown;
            // The list and data subscriptions are also removed here in case the element unloads
            // while the dropdown is open.
            if (currentListView != null) { currentListView.MouseUp -= OnMouseUp; }

            LookupListGroupBusinessField lookupField = base.AssociatedObject.DataContext as LookupListGroupBusinessField;
            if (lookupField != null) { lookupField.DataChanged -= OnDataChanged; }
        }

        /// <summary>
        /// Return and Tab commit the selection; any other key opens the dropdown if needed, and Up
        /// and Down move through the list.
        /// </summary>
        private void OnKeyDown(object sender, System.Windows.Input.KeyEventArgs e) {
            //Verhalten TAB und ENTER
            if (e.Key == System.Windows.Input.Key.Return || e.Key == System.Windows.Input.Key.Tab) {
                // The event is not marked handled, so after the transfer Tab still moves focus and
                // Return continues its normal route.
                TransferAndHideDatabase();
                var businessField = base.AssociatedObject.DataContext as BusinessField;

                //CTRL+ENTER/TAB should allow to skip the field if it has an error, by acknowledging the error
                if (businessField.HasError && (System.Windows.Input.Keyboard.Modifiers == System.Windows.Input.ModifierKeys.Control)) {
                    // With Control held, a field that has an error is marked confirmed so the
                    // error no longer blocks moving on.
                    businessField.IsConfirmed = true;
                }
                return;
            }

            //Buttons durch Liste bewegen
            if (currentListView == null) {
                // Any other key reopens a closed dropdown; if ShowDatabase cannot build a list,
                // the handler stops at the next check.
                ShowDatabase();
            }

            if (currentListView == null) {
                return;
            }

            // With nothing selected, the first Down or Up press selects row 0 instead of moving.
            if (e.Key == System.Windows.Input.Key.Down && adorner.Child != null) {
                if (currentListView.SelectedIndex == -1) {
                    currentListView.SelectedIndex = 0;
                    return;
                }

                // Clamped at the last row: with 5 items and index 4, Down leaves the index at 4.
                if (currentListView.SelectedIndex < currentListView.Items.Count - 1) {
                    currentListView.SelectedIndex = currentListView.SelectedIndex + 1;
                }

                if (currentListView.SelectedItem != null) {
                    currentListView.ScrollIntoView(currentListView.SelectedItem);
                }
            }
            else if (e.Key == System.Windows.Input.Key.Up && adorner.Child != null) {
                if (currentListView.SelectedIndex == -1) {
                    currentListView.SelectedIndex = 0;
                    return;
                }

                if (currentListView.SelectedIndex > 0) {
                    currentListView.SelectedIndex = currentListView.SelectedIndex - 1;
                }

                if (currentListView.SelectedItem != null) {
                    currentListView.ScrollIntoView(currentListView.SelectedItem);
                }
            }
            else {
                // Typing keeps the current selection scrolled into view while the list filters or
                // changes.
                if (currentListView != null && currentListView.SelectedItem != null) {
                    currentListView.ScrollIntoView(currentListView.SelectedItem);
                }
            }
        }

        private void OnLostFocus(object sender, RoutedEventArgs e) {
            HideDatabase();
        }

        private void OnGotFocus(object sender, RoutedEventArgs e) {
            ShowDatabase();
        }

        /// <summary>
        /// Does nothing unless the dropdown is open.
        /// </summary>
        private void TransferAndHideDatabase() {
            if (currentListView == null) { return; }
            // Rows are expected to be string lists; the selection is read before HideDatabase
            // clears currentListView.
            var itemList = currentListView.SelectedItem as List<string>;
            var lookup = base.AssociatedObject.DataContext as LookupListGroupBusinessField;
            HideDatabase();

            if (itemList != null && lookup != null && lookup.SearchDescriptions != null) {
                string value = string.Empty;
                foreach (var desc in lookup.SearchDescriptions) {
                    var index = -1;
                    if (desc.Field != null) {
                        //Item field need to be updated
                        index = lookup.GetColumnIndex(desc.ColumnName);
                        if (index >= 0 && index < itemList.Count) {
                            // The field's zone is reset to Rect.Empty before the value is written
                            // from the row.
                            desc.Field.Zone = Rect.Empty;
                            // Example: for a row of three strings and a column index of 1, the
                            // field receives the second string.
                            desc.Field.Value = itemList[index];
                            
                            if (!string.IsNullOrEmpty(value)) {
                                value += " ";
                            }

                            value += itemList[index];
                        }
                    }
                }

                // After the fields are filled, the lookup's own value is verified again and the
                // result stored.
                lookup.ValueVerifyResult = lookup.OnVerifyValue(lookup.Value);
            }
        }

        /// <summary>
        /// Removes the adorner and its subscriptions and resets all state, so the next ShowDatabase
        /// builds a fresh list.
        /// </summary>
        private void HideDatabase() {
            if (adorner == null) { return; }

            if (layer != null && adorner != null) {
                layer.Remove(adorner);
            }

            if (currentListView != null) {
                currentListView.MouseUp -= OnMouseUp;
            }

            LookupListGroupBusinessField lookupField = base.AssociatedObject.DataContext as LookupListGroupBusinessField;
            if (lookupField != null) {
                lookupField.DataChanged -= OnDataChanged;
            }

            adorner.Visibility = System.Windows.Visibility.Collapsed;
            // Dropping the child detaches the template content so the next show can load it again.
            adorner.Child = null;
            adorner = null;
            currentListView = null;
            layer = null;
        }

        /// <summary>
        /// Builds the dropdown from ContentTemplate, adds columns, subscribes to list and data
        /// events, positions the adorner below the TextBox and adds it to the adorner layer.
        /// </summary>
        private void ShowDatabase() {
            // An open dropdown or a missing template leaves things unchanged, so repeated key
            // presses do not stack adorners.
            if (adorner != null || ContentTemplate == null) { return; }

            adorner = new Lorvidex.Controls.UIElementAdorner<UIElement>(base.AssociatedObject);

            var view = ContentTemplate.LoadContent() as FrameworkElement;
            if (view == null) { return; }
            var field = base.AssociatedObject.DataContext as LookupListGroupBusinessField;
            // The template must contain a ListView named PART_ListView for selection and column
            // setup to work.
            currentListView = view.FindName("PART_ListView") as System.Windows.Controls.ListView;
            var currentGridView = currentListView == null ? null : currentListView.View as GridView;
            if (currentGridView != null && field != null && field.SearchDescriptions != null) {
                foreach (var desc in field.SearchDescriptions) {
                    // Only descriptions with an index of zero or more get a column.
                    if (desc.Index >= 0) {
                        var gvc = new System.Windows.Controls.GridViewColumn();
                        // The path uses the indexer syntax, so Index 2 becomes "[2]" and shows the
                        // third entry of each row.
                        gvc.DisplayMemberBinding = new System.Windows.Data.Binding(string.Format("[{0}]", desc.Index));
                        gvc.Header = desc.Caption;
                        currentGridView.Columns.Add(gvc);
                    }
                }
            }

            if (currentListView != null) {
                currentListView.MouseUp += new System.Windows.Input.MouseButtonEventHandler(OnMouseUp);
            }

            if (field != null) {
                field.DataChanged += new EventHandler<EventArgs>(OnDataChanged);
            }

            // The template content shares the TextBox's DataContext, so its list binds to the
            // lookup field's data.
            view.DataContext = base.AssociatedObject.DataContext;
            adorner.Child = view;

            // The nearest FieldsView ancestor supplies the horizontal origin and the initial width
            // of the dropdown.
            FrameworkElement relativeElement = FindParentAdorner(base.AssociatedObject) as FrameworkElement;
            Point loc = relativeElement.TranslatePoint(new Point(0, 0), base.AssociatedObject);
            Point offset = base.AssociatedObject.TranslatePoint(new Point(0, 0), adorner.AdornedElement);
            // The adorned element is the TextBox itself, so the offset is its height plus 1; a box
            // 22 high puts the list at Y 23, just below it.
            offset.Y += base.AssociatedObject.ActualHeight + 1;
            adorner.Width = relativeElement.ActualWidth;

            adorner.SetOffsets(loc.X, offset.Y);

            System.Windows.Data.Binding relativeWidthBinding = new System.Windows.Data.Binding("ActualWidth");
            // The width is then bound to the nearest FieldsControl or InvoiceTableFieldsControl
            // ancestor, replacing the width set above and following that control's resizing.
            relativeWidthBinding.Source = FindParentControlAdorner(base.AssociatedObject);
            adorner.SetBinding(System.Windows.FrameworkElement.WidthProperty, relativeWidthBinding);

            // Adds the adorner to the FieldsView adorner layer unless it already has a parent.
            VerifyAdornerLayer();
            if (field != null) {
                // The dropdown is only visible while the field reports HasData; otherwise it is
                // collapsed.
                System.Windows.Data.Binding visibilityBinding = new System.Windows.Data.Binding("HasData");
                Lorvidex.Converter.BooleanConverter visibilityConverter = new Lorvidex.Converter.BooleanConverter() {
                    TrueValue = System.Windows.Visibility.Visible,
                    FalseValue = System.Windows.Visibility.Collapsed
                };

                visibilityBinding.Converter = visibilityConverter;
                visibilityBinding.Source = field;
                adorner.SetBinding(System.Windows.FrameworkElement.VisibilityProperty, visibilityBinding);
            }
            
            // Measures and lays out the adorner immediately so it appears at the right size and
            // position.
            adorner.InvalidateMeasure();
            adorner.UpdateLayout();
        }

        private void OnMouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e) {
            // Focus returns to the TextBox first.
            base.AssociatedObject.Focus();
           
            
            // A transfer happens only when the pointer is over the list, so a mouse-up elsewhere
            // just refocuses the box.
            if (currentListView != null && currentListView.IsMouseOver) {
                TransferAndHideDatabase();
                //focus next field after transfer
                FocusNextTabField();
            }
        }

        /// <summary>
        /// Moves focus to the next field in tab order, or to the document's button when there is
        /// none.
        /// </summary>
        private void FocusNextTabField() {
            var field = base.AssociatedObject.DataContext as Lorvidex.Data.BusinessField;
            if (field == null) { return; }

            var doc = field.Document;
            var next = doc.GetNextTabbedField(field);
            if (next != null) {
                next.SetFocus();
            }
            else {
                doc.SetFocusToButton();
            }
        }

        private void OnCurrentChanged(object sender, EventArgs e) {
            ForceSelection();
        }

        private void OnDataChanged(object sender, EventArgs e) {
            ForceSelection();
        }

        private void OnCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e) {
            ForceSelection();
        }

        /// <summary>
        /// When the list's data changes and nothing is selected, row 0 is selected so Return or Tab
        /// always has a row to transfer.
        /// </summary>
        private void ForceSelection() {
            if (currentListView != null) {
                if (currentListView != null && currentListView.SelectedItem == null && currentListView.Items.Count > 0) {
                    currentListView.SelectedIndex = 0;
                }

                if (currentListView.SelectedItem != null) {
                    currentListView.ScrollIntoView(currentListView.SelectedItem);
                }
            }
        }

        private bool VerifyAdornerLayer() {
            if (adorner == null) { return false; }

            // A parented adorner is already in a layer, so no second add happens.
            if (adorner.Parent != null) {
                return true;
            }

            var adornerted = FindParentAdorner(base.AssociatedObject);
            if (adornerted == null) {
                return false;
            }

            // The layer belongs to the nearest FieldsView ancestor; it is stored so HideDatabase
            // can remove the adorner from it.
            layer = System.Windows.Documents.AdornerLayer.GetAdornerLayer(adornerted);
            if (layer == null) {
                return false;
            }

            layer.Add(adorner);
            return true;
        }

        /// <summary>
        /// Returns the item itself or its nearest FieldsView ancestor; a null item or a visual
        /// parent that is not a UIElement ends the search with null.
        /// </summary>
        public static UIElement FindParentAdorner(UIElement item) {
            if (item == null) { return null; }
            if (item is Lorvidex.Controls.FieldsView) { return item; }
            return FindParentAdorner(System.Windows.Media.VisualTreeHelper.GetParent(item) as UIElement);
        }

        /// <summary>
        /// Same upward search as FindParentAdorner, but it stops at a FieldsControl or an
        /// InvoiceTableFieldsControl.
        /// </summary>
        public static UIElement FindParentControlAdorner(UIElement item) {
            if (item == null) { return null; }
            if (item is Lorvidex.Controls.FieldsControl || item is Lorvidex.Controls.InvoiceTableFieldsControl) { return item; }
            return FindParentControlAdorner(System.Windows.Media.VisualTreeHelper.GetParent(item) as UIElement);
        }
    }

    /// <summary>
    /// On mouse down either selects the element's ISelectable data or, when FocusElementName is
    /// set, focuses that named child.
    /// </summary>
    public class MouseDownSelectBehavior : Behavior<FrameworkElement>
    {
        private string focusElementName;

        public string FocusElementName {
            get {
                return focusElementName;
            }
            set {
                focusElementName = value;
            }
        }        
        /// <summary>
        /// Defaults to true, so a click that focuses a named child is marked handled and stops
        /// routing further.
        /// </summary>
        public bool StopMouseDownEvent { get; set; } = true;
      
        public MouseDownSelectBehavior() {
        }

        protected override void OnAttach() {
        }

        protected override void OnDetach() {
        }

        protected override void OnLoaded() {
            base.AssociatedObject.MouseDown += new System.Windows.Input.MouseButtonEventHandler(AssociatedObject_MouseDown);
        }

        protected override void OnUnloaded() {
            // A new delegate for the same method and target compares equal, so this removes the
            // handler added on load.
            base.AssociatedObject.MouseDown -= new System.Windows.Input.MouseButtonEventHandler(AssociatedObject_MouseDown);
        }

        private void AssociatedObject_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e) {
            FrameworkElement fe = sender as FrameworkElement;
            // Without a focus name the event is left unhandled and only the data is selected.
            if (string.IsNullOrEmpty(focusElementName)) {
                if (base.AssociatedObject != null) {
                    ISelectable sel = base.AssociatedObject.DataContext as ISelectable;
                    if (sel != null) {
                        sel.IsSelected = true;
                    }
                }
            }
            else {
                // The name is resolved from the clicked sender; an unknown name skips focusing but
                // still marks the event handled.
                UIElement element = fe.FindName(focusElementName) as UIElement;
                if (element != null) {
                    SetFocus(element, e);
                }

                if (StopMouseDownEvent) { 
                    e.Handled = true;
                }
            }
        }

        private void SetFocus(UIElement element, System.Windows.Input.MouseButtonEventArgs e) {
            ISelectable sel = base.AssociatedObject.DataContext as ISelectable;
            // Work is only scheduled when the target lacks focus or its data is not yet selected,
            // so clicks on an already active element do nothing.
            if (!element.IsFocused || (sel != null && !sel.IsSelected)) {
                // Deferred at Input priority so focus is set after the current mouse handling
                // finishes; the event args are captured and read when the lambda runs.
                element.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Input, new System.Threading.ThreadStart(() => {
                    ISelectable selectable = base.AssociatedObject.DataContext as ISelectable;
                    if (selectable != null) {
                        selectable.IsSelected = true;
                    }

                    // A click on text inside a DataGrid cell focuses that cell directly.
                    if (element is System.Windows.Controls.DataGrid && e.OriginalSource is System.Windows.Controls.TextBlock && ((System.Windows.Controls.TextBlock)e.OriginalSource).Parent != null
                     && ((System.Windows.Controls.TextBlock)e.OriginalSource).Parent is System.Windows.Controls.DataGridCell) {//is DataGrid:
                        var curCell= (System.Windows.Controls.DataGridCell)((System.Windows.Controls.TextBlock)e.OriginalSource).Parent; //3 Mausklick Problematik
                        curCell.Focus();
                    }
                    else if (element is System.Windows.Controls.DataGrid && e.OriginalSource is System.Windows.Controls.TextBlock && ((System.Windows.Controls.TextBlock)e.OriginalSource).Parent != null) {
                        // Text in a DataGrid that is not inside a cell focuses the grid itself.
                        element.Focus();
                    }

                    else {
                        //Another 3 Mausklick Problematik - `Lorvidex.Data.FieldRow` check (`DataGridRow`, `PageItem` and `BusinessField` all also have an `IsSelected` property)
                        if (element is System.Windows.Controls.DataGrid && e.OriginalSource is System.Windows.Controls.Image && ((System.Windows.Controls.Image)e.OriginalSource).Parent != null) {
                            // An image click in a DataGrid focuses the grid reached through the
                            // FieldRow's dgrid.mygrid, or nothing when the image's data is not a
                            // FieldRow.
                            if (((System.Windows.Controls.Image)e.OriginalSource).DataContext is Lorvidex.Data.FieldRow) {
                                ((Lorvidex.Data.FieldRow)((System.Windows.Controls.Image)e.OriginalSource).DataContext).dgrid.mygrid.Focus();
                            }
                            // Returning here skips the keyboard focus call below for image clicks.
                            return;
                        }
                        element.Focus();
                    }

                    // Keyboard focus is given to the element after the logical focus moves above.
                    System.Windows.Input.Keyboard.Focus(element); // always calling this leads to skiping fields using the tab key but it will be resetted with this function.
                }));
            }
        }
    }

    /// <summary>
    /// On right-button press over an element bound to an XmlBusinessField, asks the field to open
    /// its popup for that element.
    /// </summary>
    public class ContextMenuBehavior : Behavior<FrameworkElement>
    {
        public ContextMenuBehavior() {
        }

        protected override void OnAttach() {
        }

        protected override void OnDetach() {
        }

        protected override void OnLoaded() {
            // The preview event runs on the way down, before the element and its children handle
            // the right-button press.
            base.AssociatedObject.PreviewMouseRightButtonDown += new System.Windows.Input.MouseButtonEventHandler(AssociatedObject_PreviewMouseRightButtonDown);
        }

        protected override void OnUnloaded() {
            base.AssociatedObject.PreviewMouseRightButtonDown -= new System.Windows.Input.MouseButtonEventHandler(AssociatedObject_PreviewMouseRightButtonDown);
        }

        private void AssociatedObject_PreviewMouseRightButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e) {
            if (base.AssociatedObject != null) {
                XmlBusinessField field = base.AssociatedObject.DataContext as XmlBusinessField;
                // The pressed-state check limits the popup to presses where the right button is
                // actually down.
                if (field != null && e.RightButton == System.Windows.Input.MouseButtonState.Pressed) {
                    field.PopupDataContext(base.AssociatedObject);
                }
            }
        }
    }
}

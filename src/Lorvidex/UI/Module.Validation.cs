/*
 * Attached behaviors for WPF elements bound to business documents and fields that route keyboard
 * input and move focus between fields. The two navigation behaviors hook key and focus events when
 * their element loads, register the element with its field (lookup, list box, data grid), and
 * unhook on unload. Each key goes first to the owning BusinessDocument, then to a list-box field,
 * and this code acts only if neither set Handled. Moves ask the document for the next or previous
 * focusable or tabbed field, wrapping or jumping to the toolbar button at the ends, while invoice
 * item cells move up and down between table rows in the same column. ShortcutBehavior switches
 * field layouts by key, and three small behaviors publish their element through static fields.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Markup;
using Microsoft.Win32;

using Lorvidex.Data;
using Lorvidex.UI;

using Infragistics.Windows.Ribbon;
using Lorvidex.UI.Interactivity;

namespace Lorvidex.UI {
    /// <summary>
    /// Navigation behavior is used to work with controls as textboxes, lookups, etc.
    /// </summary>
    public class ListBoxNavigationBehavior : Behavior<FrameworkElement> {
        /// <summary>
        /// Set in OnLoaded when the bound field is a list-box field and cleared in OnUnloaded;
        /// OnPreviewKeyDown lets it handle a key before the built-in navigation runs.
        /// </summary>
        ListBoxBusinessField lbbf = null;

        #region Constructors.
        public ListBoxNavigationBehavior() {
            // Empty.
        }
        #endregion

        protected override void OnAttach() {
            // Empty.
        }

        /// <summary>
        /// Table is loaded event handler
        /// </summary>
        /// <param name="t">table object</param>
        public virtual void OnTableLoaded(object t) {
            // Empty.
        }
        
        /// <summary>
        /// The data context is read only here, at load time, and the handlers hooked here are
        /// unhooked in OnUnloaded.
        /// </summary>
        protected override void OnLoaded() {
            AssociatedObject.KeyDown += this.OnKeyDown;
            AssociatedObject.PreviewKeyDown += this.OnPreviewKeyDown;
            AssociatedObject.GotFocus += OnListBoxGotFocus;
            AssociatedObject.LostFocus += OnListBoxLostFocus;

            // MoveRequest lets the field ask its own control to give up focus; OnMoveRequest
            // answers by moving to the next element in WPF tab order.
            BusinessField bfld = this.AssociatedObject.DataContext as BusinessField;
            if (bfld != null) {
                bfld.MoveRequest += this.OnMoveRequest;
                // Lookup and list-box fields are handed the element itself so they can act on the
                // control directly; each cast is tested on its own.
                LookupAddressBusinessField lbf = bfld as LookupAddressBusinessField;
                if (lbf != null) {
                    lbf.SetControl(AssociatedObject);
                }
                lbbf = bfld as ListBoxBusinessField;
                if (lbbf != null) {
                    lbbf.SetControl(AssociatedObject);
                }
           }
        }

        /// <summary>
        /// Resolves the owning document from whatever the element is bound to: the document itself,
        /// a field's Document or an image's Document. Any other context gives null, and callers
        /// then skip document-level handling.
        /// </summary>
        private BusinessDocument Document {
            get {
                BusinessDocument doc = AssociatedObject.DataContext as BusinessDocument;
                if (doc == null) {
                    BusinessField bf = AssociatedObject.DataContext as BusinessField;
                    if (bf == null) {
                        BusinessImage bi = AssociatedObject.DataContext as BusinessImage;
                        if (bi != null) {
                            doc = bi.Document;
                        }
                    }
                    else {
                        doc = bf.Document;
                    }
                }
                return doc;
            }
        }

        /// <summary>
        /// Runs the stages in a fixed order: document, list-box field, button rules, invoice row
        /// moves, then Shift+arrow and tab-key moves; a stage that sets Handled stops everything
        /// after it.
        /// </summary>
        private void OnPreviewKeyDown(object sender, KeyEventArgs e) {
            BusinessDocument bd = this.Document;
            Key bdTabKey = Key.None;
            if (bd != null) {
                // Reset before every key so each keystroke starts from the default; the document's
                // own preview handler can then change it.
                bd.IgnoreFocusBehavior = false;
                bd.OnPreviewKeyDown(sender, e);
                // Read after the document's preview handler so any value that call sets is the one
                // compared below; without a document it stays Key.None.
                bdTabKey = bd.TabKey;
            }
            if (e.Handled)
                return;

            if (lbbf != null) {
                lbbf.OnPreviewKeyDown(sender, e);
                if (e.Handled)
                    return;
            }

            // Exact type comparison, so a class derived from Button does not take this branch.
            Type t = this.AssociatedObject.GetType();
            if (t == typeof(Button)) {
                if (bd == null)
                    return;
                // On a button, Shift+Return goes to the last tab field and Ctrl+Return to the
                // first; modifiers are compared with ==, so Ctrl+Shift matches neither, and plain
                // Return is left unhandled for the button itself.
                if (e.Key == Key.Return) {
                    if (Keyboard.Modifiers == ModifierKeys.Shift) {
                        bd.SetFocusToLastTabField();
                        e.Handled = true;
                    }
                    if (Keyboard.Modifiers == ModifierKeys.Control) {
                        bd.SetFocusToFirstTabField();
                        e.Handled = true;
                    }
                    return;
                }
                // Tab on a button jumps to the last or first field in focusable order; the return
                // below stops any other key on a button from reaching the field rules.
                if (e.Key == Key.Tab) {
                    if (Keyboard.Modifiers == ModifierKeys.Shift) {
                        bd.SetFocusToLastField();
                    }
                    else {
                        bd.SetFocusToFirstField();
                    }
                    e.Handled = true;
                }
                return;
            }

            // Up and Down in an invoice item cell move to the same column in the adjacent row.
            // There is no return after the switch, so Shift+Down, for example, moves the row and
            // then also runs FocusNextField below.
            InvoiceItemBusinessField iibf = this.AssociatedObject.DataContext as InvoiceItemBusinessField;
            if (iibf != null) {
                switch (e.Key) {
                    case Key.Up:
                        this.FocusPreviousTableRow(iibf);
                        e.Handled = true;
                        break;
                    case Key.Down:
                        this.FocusNextTableRow(iibf);
                        e.Handled = true;
                        break;
                }
            }

            // Shift+Down or the document's configured tab key moves to the next field; Shift+Up
            // moves to the previous one.
            if ((e.Key == Key.Down && Keyboard.Modifiers == ModifierKeys.Shift) || e.Key == bdTabKey) {
                this.FocusNextField();
                e.Handled = true;
                return;
            }

            if (e.Key == Key.Up && Keyboard.Modifiers == ModifierKeys.Shift) {
                this.FocusPreviousField();
                e.Handled = true;
                return;
            }
        }

        /// <summary>
        /// Reverses the registrations made in OnLoaded, again using the current data context, and
        /// finally clears the list-box reference.
        /// </summary>
        protected override void OnUnloaded() {
            AssociatedObject.KeyDown -= this.OnKeyDown;
            AssociatedObject.GotFocus -= this.OnListBoxGotFocus;
            AssociatedObject.LostFocus -= OnListBoxLostFocus;

            BusinessField bfld = this.AssociatedObject.DataContext as BusinessField;
            if (bfld != null) {
                bfld.MoveRequest -= this.OnMoveRequest;
                LookupAddressBusinessField lbf = bfld as LookupAddressBusinessField;
                if (lbf != null) {
                    lbf.ReleaseControl(AssociatedObject);
                }
                lbbf = bfld as ListBoxBusinessField;
                if (lbbf != null) {
                    lbbf.ReleaseControl(AssociatedObject);
                }
           }
            lbbf = null;
        }

        /// <summary>
        /// Moves to the next element in the visual tab order rather than the document's field
        /// order.
        /// </summary>
        private void OnMoveRequest(object sender, EventArgs e) {
            this.AssociatedObject.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
        }

        /// <summary>
        /// Bubbling handler, reached only when the preview stage left the key unhandled; the
        /// document still gets the key first.
        /// </summary>
        private void OnKeyDown(object sender, KeyEventArgs e) {
            if (e.Handled)
                return;
            BusinessDocument bd = this.Document;
            if (bd != null) {
                bd.OnKeyDown(sender, e);
            }
            if (e.Handled)
                return;

            // Tab here follows focusable-field order, not tabbed-field order.
            if (e.Key == Key.Tab) {
                if (Keyboard.Modifiers == ModifierKeys.Shift) {
                    this.FocusPreviousField();
                }
                else {
                    this.FocusNextField();
                }
                e.Handled = true;
                return;
            }

            if (e.Key == Key.Return) {
                BusinessField bfld = this.AssociatedObject.DataContext as BusinessField;
                if (bfld != null) {
                    // Ctrl+Return confirms a field that has an error when the field allows
                    // confirming; the event is not marked handled.
                    if (bfld.HasError && Keyboard.Modifiers == ModifierKeys.Control && bfld.CanConfirm) {
                        bfld.IsConfirmed = true;
                    }
                }
            }
        }

        /// <summary>
        /// Asks the document for the focusable field after this one. At the end it goes to the
        /// toolbar button when the current layout shows the toolbar below the fields, and otherwise
        /// wraps to the first focusable field. Needs the field's Document and its LayoutService to
        /// be set.
        /// </summary>
        private void FocusNextField() {
            BusinessField bfld = this.AssociatedObject.DataContext as BusinessField;
            if (bfld == null)
                return;
            BusinessDocument bdoc = bfld.Document;
            BusinessField f = bdoc.GetNextFocusableField(bfld);
            if (f != null) {
                f.SetFocus();
            }
            else {
                if (bdoc.LayoutService.CurrentFieldLayout.ToolbarBelowFieldsVisible) {
                    bdoc.SetFocusToButton();
                    return;
                }
                f = bdoc.GetFirstFocusableField();
                if (f != null) {
                    f.SetFocus();
                }
            }
        }

        /// <summary>
        /// Uses tabbed-field order; after the last tabbed field focus goes to the toolbar button
        /// without checking whether the toolbar is shown.
        /// </summary>
        private void FocusNextTabField() {
            BusinessField bfld = this.AssociatedObject.DataContext as BusinessField;
            if (bfld == null)
                return;
            BusinessDocument bdoc = bfld.Document;
            BusinessField f = bdoc.GetNextTabbedField(bfld);
            if (f != null) {
                f.SetFocus();
            }
            else {
                bdoc.SetFocusToButton();
            }
        }

        /// <summary>
        /// At the first tabbed field nothing happens: there is no wrap and no jump to the button.
        /// </summary>
        private void FocusPreviousTabField() {
            BusinessField bfld = this.AssociatedObject.DataContext as BusinessField;
            if (bfld == null)
                return;
            BusinessDocument bdoc = bfld.Document;
            BusinessField f = bdoc.GetPreviousTabbedField(bfld);
            if (f != null) {
                f.SetFocus();
            }
        }

        /// <summary>
        /// At the first focusable field focus goes to the toolbar button instead of wrapping.
        /// </summary>
        private void FocusPreviousField() {
            BusinessField bfld = this.AssociatedObject.DataContext as BusinessField;
            if (bfld == null)
                return;
            BusinessDocument bdoc = bfld.Document;
            BusinessField f = bdoc.GetPreviousFocusableField(bfld);
            if (f != null) {
                f.SetFocus();
            }
            else {
                bdoc.SetFocusToButton();
            }
        }

        /// <summary>
        /// Finds the current row by reference in the table's row list, then focuses the cell with
        /// the same header name in the next row. Example: with 3 rows and the cell in row index 1,
        /// focus goes to index 2; from index 2 nothing moves. A row not found in the list sends
        /// focus to row 0.
        /// </summary>
        private void FocusNextTableRow(InvoiceItemBusinessField iibf) {
            InvoiceTableRow row = (InvoiceTableRow)iibf.ParentField;
            InvoiceTableBusinessField itab = (InvoiceTableBusinessField)row.ParentField;
            int idx = -1;
            for (int i = 0; i < itab.InvoiceTableRows.Count; i++) {
                if (row == itab.InvoiceTableRows[i]) {
                    idx = i;
                    break;
                }
            }
            if (idx < 0) {
                // The target cell is selected before it takes focus.
                BusinessField fld = GetField(itab.InvoiceTableRows[0], iibf.HeaderField.Name);
                fld.IsSelected = true;
                fld.SetFocus();
            }
            else {
                if (idx < itab.InvoiceTableRows.Count - 1) {
                    BusinessField fld = GetField(itab.InvoiceTableRows[idx + 1], iibf.HeaderField.Name);
                    fld.IsSelected = true;
                    fld.SetFocus();
                }
            }
        }

        /// <summary>
        /// Mirror of FocusNextTableRow: moves to the row above, stays put at index 0, and goes to
        /// the last row when the current row is not found in the list.
        /// </summary>
        private void FocusPreviousTableRow(InvoiceItemBusinessField iibf) {
            InvoiceTableRow row = (InvoiceTableRow)iibf.ParentField;
            InvoiceTableBusinessField itab = (InvoiceTableBusinessField)row.ParentField;
            int idx = -1;
            for (int i = 0; i < itab.InvoiceTableRows.Count; i++) {
                if (row == itab.InvoiceTableRows[i]) {
                    idx = i;
                    break;
                }
            }
            if (idx < 0) {
                BusinessField fld = GetField(itab.InvoiceTableRows[itab.InvoiceTableRows.Count - 1], iibf.HeaderField.Name);
                fld.IsSelected = true;
                fld.SetFocus();
            }
            else {
                if (idx > 0) {
                    BusinessField fld = GetField(itab.InvoiceTableRows[idx - 1], iibf.HeaderField.Name);
                    fld.IsSelected = true;
                    fld.SetFocus();
                }
            }
        }

        /// <summary>
        /// Returns the first cell whose header name equals col, searching the main line first and
        /// the second line only if the main line has no match; null when neither has one. The
        /// foreach casts each element to InvoiceItemBusinessField, so any other field type in a row
        /// would throw.
        /// </summary>
        private BusinessField GetField(InvoiceTableRow row, string col) {
            BusinessField bf = null;
            foreach (InvoiceItemBusinessField fld in row.Fields) {
                if (fld.HeaderField.Name == col) {
                    bf = fld;
                    break;
                }
            }
            if (bf == null) {
                foreach (InvoiceItemBusinessField fld in row.SecondLineFields) {
                    if (fld.HeaderField.Name == col) {
                        bf = fld;
                        break;
                    }
                }
            }
            return bf;
        }

        /// <summary>
        /// GotFocus is a routed event, so focus landing on a child element also arrives here; the
        /// bound item is marked selected unless the event was already handled.
        /// </summary>
        void OnListBoxGotFocus(object sender, RoutedEventArgs e) {
            if (e.Handled)
                return;
            ISelectable isel = AssociatedObject.DataContext as ISelectable;
            if (isel != null)
                isel.IsSelected = true;
        }

        int i = 0;
        void OnListBoxLostFocus(object sender, RoutedEventArgs e) {
            if (++i == 2)
                i = 0;
        }
    }

    /// <summary>
    /// Lets a single key switch the active field layout of a FieldsWorkspace bound to the element.
    /// </summary>
    public class ShortcutBehavior : Behavior<FrameworkElement> {

        public ShortcutBehavior() {
            // Empty.
        }

        protected override void OnAttach() {
        }

        protected override void OnDetach() {
        }
        protected override void OnLoaded() {
            AssociatedObject.KeyDown += this.OnKeyDown;
        }

        protected override void OnUnloaded() {
            AssociatedObject.KeyDown -= this.OnKeyDown;
        }

        private void OnKeyDown(object sender, KeyEventArgs e) {
            if (e.Handled)
                return;
            CheckLayoutShortcuts(e);
        }

        /// <summary>
        /// Scans the layouts in order and applies the first one whose shortcut equals the key;
        /// modifiers are not checked, and when two layouts share a key the earlier one wins.
        /// </summary>
        private void CheckLayoutShortcuts(KeyEventArgs e) {
            FieldsWorkspace fldws = AssociatedObject.DataContext as FieldsWorkspace;
            if (fldws == null)
                return;
            if (fldws.LayoutService == null)
                return;
            foreach (Lorvidex.Services.FieldViewLayout cfl in fldws.LayoutService.FieldLayouts) {
                if (cfl.KeyboardShortcut == e.Key) {
                    fldws.CurrentFieldLayout = cfl;
                    e.Handled = true;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Navigation behavior is used to work with controls as textboxes, lookups, etc.
    /// </summary>
    public class EnterNavigationBehavior : Behavior<FrameworkElement> {
        /// <summary>
        /// Kept from load time so OnUnloaded can unhook the same field that OnLoaded hooked.
        /// </summary>
        BusinessField bfld = null;
        ListBoxBusinessField lbbf = null;
        #region Constructors.
        public EnterNavigationBehavior() {
            // Empty.
        }
        #endregion

        protected override void OnAttach() {
            // Empty.
        }

        /// <summary>
        /// Table is loaded event handler
        /// </summary>
        /// <param name="t">table object</param>
        public virtual void OnTableLoaded(object t) {
            // Empty.
        }

        /// <summary>
        /// Hooks keys and registers the element with its field. A data grid field expects the
        /// element to be a Grid whose fourth child (index 3) is the DataGrid; the Grid cast and the
        /// index throw otherwise, while the as cast gives null for a child of another type.
        /// </summary>
        protected override void OnLoaded() {
            AssociatedObject.KeyDown += this.OnKeyDown;
            AssociatedObject.PreviewKeyDown += this.OnPreviewKeyDown;
            bfld = this.AssociatedObject.DataContext as BusinessField;
            if (bfld != null) {
                BusinessDataGrid bdg = bfld as BusinessDataGrid;
                if (bdg != null) {
                    // Height is the declared value, which WPF leaves as NaN when none is set, not
                    // the rendered ActualHeight.
                    double height = this.AssociatedObject.Height;
                    bdg.OnUILoaded(((Grid)this.AssociatedObject).Children[3] as DataGrid, height);
                }
                bfld.MoveRequest += this.OnMoveRequest;
                LookupAddressBusinessField lbf = bfld as LookupAddressBusinessField;
                if (lbf != null) {
                    lbf.SetControl(AssociatedObject);
                }
                lbbf = bfld as ListBoxBusinessField;
                if (lbbf != null) {
                    // In this behavior a list-box field is connected through ConnectContext, and
                    // the hard cast requires the element to be a TextBox.
                    lbbf.ConnectContext((TextBox)AssociatedObject);
                }
            }
        }
        
        private BusinessDocument Document {
            get {
                BusinessDocument doc = AssociatedObject.DataContext as BusinessDocument;
                if (doc == null) {
                    BusinessField bf = AssociatedObject.DataContext as BusinessField;
                    if (bf == null) {
                        BusinessImage bi = AssociatedObject.DataContext as BusinessImage;
                        if (bi != null) {
                            doc = bi.Document;
                        }
                    }
                    else {
                        doc = bf.Document;
                    }
                }
                return doc;
            }
        }
        /// <summary>
        /// Same pipeline as the list-box behavior, plus a data grid stage and PageUp/PageDown
        /// handling.
        /// </summary>
        private void OnPreviewKeyDown(object sender, KeyEventArgs e) {
            BusinessDocument bd = this.Document;
            Key bdTabKey = Key.None;
            if (bd != null) {
                bd.IgnoreFocusBehavior = false;
                bd.OnPreviewKeyDown(sender, e);
                bdTabKey = bd.TabKey;
            }
            if (e.Handled)
                return;

            if (lbbf != null) {
                lbbf.OnPreviewKeyDown(sender, e);
                if (e.Handled)
                    return;
            }

            Type t = this.AssociatedObject.GetType();
            if (t == typeof(Button)) {
                if (bd == null)
                    return;
                if (e.Key == Key.Return) {
                    if (Keyboard.Modifiers == ModifierKeys.Shift) {
                        bd.SetFocusToLastTabField();
                        e.Handled = true;
                    }
                    if (Keyboard.Modifiers == ModifierKeys.Control) {
                        bd.SetFocusToFirstTabField();
                        e.Handled = true;
                    }
                    return;
                }
                if (e.Key == Key.Tab) {
                    if (Keyboard.Modifiers == ModifierKeys.Shift) {
                        bd.SetFocusToLastField();
                    }
                    else {
                        bd.SetFocusToFirstField();
                    }
                    e.Handled = true;
                }
                return;
            } else {
                // A data grid field handles the key first through MoveFocusHandling; when that
                // returns false, Tab or Shift+Tab leaves the grid for the next or previous field.
                BusinessDataGrid bdg = this.AssociatedObject.DataContext as BusinessDataGrid;
                if (bdg != null) {
                    if (bdg.MoveFocusHandling(e.Key)) {
                        e.Handled = true;
                        return;
                    }
                    if (e.Key == Key.Tab) {
                        if (Keyboard.Modifiers == ModifierKeys.Shift) {
                            FocusPreviousField();
                        }
                        else {
                            FocusNextField();
                        }
                        e.Handled = true;
                        return;
                    }
                }
            }

            InvoiceItemBusinessField iibf = this.AssociatedObject.DataContext as InvoiceItemBusinessField;
            if (iibf != null) {
                switch (e.Key) {
                    case Key.Up:
                        this.FocusPreviousTableRow(iibf);
                        e.Handled = true;
                        break;
                    case Key.Down:
                        this.FocusNextTableRow(iibf);
                        e.Handled = true;
                        break;
                }
            }

            // Key.Prior is PageUp and Key.Next is PageDown; PageUp passes true. The key is not
            // marked handled, so the checks below still run.
            if (e.Key == Key.Prior && bd != null) {
                bd.SetFocusToNextImagePage(true);
            }
            if (e.Key == Key.Next && bd != null) {
                bd.SetFocusToNextImagePage(false);
            }
            if ((e.Key == Key.Down && Keyboard.Modifiers == ModifierKeys.Shift) || e.Key == bdTabKey) {
                this.FocusNextField();
                e.Handled = true;
                return;
            }

            if (e.Key == Key.Up && Keyboard.Modifiers == ModifierKeys.Shift) {
                this.FocusPreviousField();
                e.Handled = true;
                return;
            }
        }

        /// <summary>
        /// A data grid field is told its UI is gone and the method returns, so the lookup release
        /// below runs only for fields that are not data grids.
        /// </summary>
        protected override void OnUnloaded() {
            AssociatedObject.KeyDown -= this.OnKeyDown;
            if (bfld != null) {
                bfld.MoveRequest -= this.OnMoveRequest;
                BusinessDataGrid bdg = bfld as BusinessDataGrid;
               if (bdg != null) {
                    bdg.OnUIUnloaded();
                    return;
                }
                LookupAddressBusinessField lbf = bfld as LookupAddressBusinessField;
                if (lbf != null) {
                    lbf.ReleaseControl(AssociatedObject);
                }
            }
        }

        private void OnMoveRequest(object sender, EventArgs e) {
            this.AssociatedObject.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
        }

        /// <summary>
        /// Unlike the list-box behavior, plain Down and Up also move between fields here, and those
        /// moves leave the key unhandled.
        /// </summary>
        private void OnKeyDown(object sender, KeyEventArgs e) {
            if (e.Handled)
                return;
            BusinessDocument bd = this.Document;
            if (bd != null) {
                bd.OnKeyDown(sender, e);
            }
            if (e.Handled)
                return;

            if (e.Key == Key.Tab) {
                if (Keyboard.Modifiers == ModifierKeys.Shift) {
                    this.FocusPreviousField();
                }
                else {
                    this.FocusNextField();
                }
                e.Handled = true;
                return;
            }
            if (e.Key == Key.Down) {
                this.FocusNextField();
                return;
            }
            if (e.Key == Key.Up) {
                this.FocusPreviousField();
                return;
            }
            // Return commits and advances: on a Button only Shift+Return gets past this point, a
            // field with an error may be confirmed with Ctrl, Value is re-announced so bindings
            // refresh, and focus then moves by tabbed order, backward with Shift.
            if (e.Key == Key.Return) {
                if (this.AssociatedObject.GetType() == typeof(Button) && Keyboard.Modifiers != ModifierKeys.Shift)
                    return;
                // This local hides the class field of the same name; it stays null when the
                // context is not a field, and the tab moves below then return without doing
                // anything.
                BusinessField bfld = null;
                if (this.AssociatedObject.DataContext is BusinessField) {
                    bfld = (BusinessField)this.AssociatedObject.DataContext;
                    if (bfld.HasError && Keyboard.Modifiers == ModifierKeys.Control) {
                        if (bfld.CanConfirm)
                            bfld.IsConfirmed = true;
                    }
                    bfld.SendPropertyChanged("Value");
                }

                if (Keyboard.Modifiers == ModifierKeys.Shift) {
                    FocusPreviousTabField();
                }
                else {
                    FocusNextTabField();
                }

                // The field that had focus is deselected only after focus has moved on.
                if (bfld != null) {
                    bfld.IsSelected = false;
                }
            }
        }

        private void FocusNextField() {
            BusinessField bfld = this.AssociatedObject.DataContext as BusinessField;
            if (bfld == null)
                return;
            BusinessDocument bdoc = bfld.Document;
            BusinessField f = bdoc.GetNextFocusableField(bfld);
            if (f != null) {
                f.SetFocus();
            }
            else {
                if (bdoc.LayoutService.CurrentFieldLayout.ToolbarBelowFieldsVisible) {
                    bdoc.SetFocusToButton();
                    return;
                }
                f = bdoc.GetFirstFocusableField();
                if (f != null) {
                    f.SetFocus();
                }
            }
        }

        /// <summary>
        /// The parameterless overloads pass byEnter as false to the bool overloads.
        /// </summary>
        private void FocusNextTabField() {
            FocusNextTabField(false);
        }

        /// <summary>
        /// A data grid target gets SetFocus(byEnter, false) instead of the plain SetFocus; after
        /// the last tabbed field focus goes to the toolbar button.
        /// </summary>
        private void FocusNextTabField(bool byEnter) {
            BusinessField bfld = this.AssociatedObject.DataContext as BusinessField;
            if (bfld == null)
                return;
            BusinessDocument bdoc = bfld.Document;
            BusinessField f = bdoc.GetNextTabbedField(bfld);
            if (f != null) {
                if (f is BusinessDataGrid) {
                    ((BusinessDataGrid)f).SetFocus(byEnter, false);
                    return;
                }
                f.SetFocus();
            }
            else {
                bdoc.SetFocusToButton();
            }
        }

        private void FocusPreviousTabField() {
            FocusPreviousTabField(false);
        }

        /// <summary>
        /// Same data grid handling as FocusNextTabField, but at the first tabbed field nothing
        /// happens.
        /// </summary>
        private void FocusPreviousTabField(bool byEnter) {
            BusinessField bfld = this.AssociatedObject.DataContext as BusinessField;
            if (bfld == null)
                return;
            BusinessDocument bdoc = bfld.Document;
            BusinessField f = bdoc.GetPreviousTabbedField(bfld);
            if (f != null) {
                if (f is BusinessDataGrid) {
                    ((BusinessDataGrid)f).SetFocus(byEnter, false);
                }
                else {
                    f.SetFocus();
                }
            }
        }

        private void FocusPreviousField() {
            BusinessField bfld = this.AssociatedObject.DataContext as BusinessField;
            if (bfld == null)
                return;
            BusinessDocument bdoc = bfld.Document;
            BusinessField f = bdoc.GetPreviousFocusableField(bfld);
            if (f != null) {
                f.SetFocus();
            }
            else {
                bdoc.SetFocusToButton();
            }
        }

        /// <summary>
        /// Same row search and fallbacks as in ListBoxNavigationBehavior: a missing row goes to row
        /// 0, and the last row stays put.
        /// </summary>
        private void FocusNextTableRow(InvoiceItemBusinessField iibf) {
            InvoiceTableRow row = (InvoiceTableRow)iibf.ParentField;
            InvoiceTableBusinessField itab = (InvoiceTableBusinessField)row.ParentField;
            int idx = -1;
            for (int i = 0; i < itab.InvoiceTableRows.Count; i++) {
                if (row == itab.InvoiceTableRows[i]) {
                    idx = i;
                    break;
                }
            }
            if (idx < 0) {
                BusinessField fld = GetField(itab.InvoiceTableRows[0], iibf.HeaderField.Name);
                fld.IsSelected = true;
                fld.SetFocus();
            }
            else {
                if (idx < itab.InvoiceTableRows.Count - 1) {
                    BusinessField fld = GetField(itab.InvoiceTableRows[idx + 1], iibf.HeaderField.Name);
                    fld.IsSelected = true;
                    fld.SetFocus();
                }
            }
        }
        /// <summary>
        /// A missing row goes to the last row; row 0 stays put.
        /// </summary>
        private void FocusPreviousTableRow(InvoiceItemBusinessField iibf) {
            InvoiceTableRow row = (InvoiceTableRow)iibf.ParentField;
            InvoiceTableBusinessField itab = (InvoiceTableBusinessField)row.ParentField;
            int idx = -1;
            for (int i = 0; i < itab.InvoiceTableRows.Count; i++) {
                if (row == itab.InvoiceTableRows[i]) {
                    idx = i;
                    break;
                }
            }
            if (idx < 0) {
                BusinessField fld = GetField(itab.InvoiceTableRows[itab.InvoiceTableRows.Count - 1], iibf.HeaderField.Name);
                fld.IsSelected = true;
                fld.SetFocus();
            }
            else {
                if (idx > 0) {
                    BusinessField fld = GetField(itab.InvoiceTableRows[idx - 1], iibf.HeaderField.Name);
                    fld.IsSelected = true;
                    fld.SetFocus();
                }
            }
        }

        /// <summary>
        /// Searches the main line, then the second line, for the first cell with the given header
        /// name; null when neither has one.
        /// </summary>
        private BusinessField GetField(InvoiceTableRow row, string col) {
            BusinessField bf = null;
            foreach (InvoiceItemBusinessField fld in row.Fields) {
                if (fld.HeaderField.Name == col) {
                    bf = fld;
                    break;
                }
            }
            if (bf == null) {
                foreach (InvoiceItemBusinessField fld in row.SecondLineFields) {
                    if (fld.HeaderField.Name == col) {
                        bf = fld;
                        break;
                    }
                }
            }
            return bf;
        }
    }

    /// <summary>
    /// Publishes the element it is attached to through a static field that every instance shares,
    /// so each attach overwrites it and it holds the last element attached.
    /// </summary>
    public class TableHeaderHeaderBehavior : Behavior<FrameworkElement> {

        public static FrameworkElement header = null;

        protected override void OnAttach() {
            TableHeaderHeaderBehavior.header = AssociatedObject;
            base.OnAttach();
        }

        protected override void OnDetach() {
            base.OnDetach();
        }
    }

    /// <summary>
    /// Same static publishing pattern as TableHeaderHeaderBehavior, storing the last element this
    /// behavior was attached to.
    /// </summary>
    public class InvoiceTableHeadersBehavior : Behavior<FrameworkElement> {

        public static FrameworkElement header = null;

        protected override void OnAttach() {
            InvoiceTableHeadersBehavior.header = AssociatedObject;
            base.OnAttach();
        }

        protected override void OnDetach() {
            base.OnDetach();
        }
    }

    /// <summary>
    /// Stores the last attached element in a static field shared by all instances, the same way as
    /// the two header behaviors.
    /// </summary>
    public class InvoiceTableFieldsBehavior : Behavior<FrameworkElement> {

        public static FrameworkElement itemsControl = null;

        protected override void OnAttach() {
            InvoiceTableFieldsBehavior.itemsControl = AssociatedObject;
            base.OnAttach();
        }

        protected override void OnDetach() {
            base.OnDetach();
        }
    }
}

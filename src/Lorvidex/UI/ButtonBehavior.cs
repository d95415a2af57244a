/*
 * Attaches keyboard and mouse handling to an element bound to a field, image or document, so focus
 * can move between business fields. On load it hooks the key and mouse events and, when the
 * DataContext is a field, that field's MoveRequest; unload removes the same subscriptions. Key
 * events go first to the owning BusinessDocument found through the DataContext. Then Tab, the
 * arrows, Shift with the arrows, and Return move focus in focusable or tab order, falling back to
 * the document's button or wrapping to the first field. Mouse presses and plain Return on an XML
 * field run its scripting extension.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Lorvidex.Data;
using Lorvidex.UI.Interactivity;

namespace Lorvidex.UI
{
    internal class ButtonBehavior : Behavior<FrameworkElement>
    {
        public ButtonBehavior() { }

        protected override void OnAttach() { }

        public virtual void OnTableLoaded(object t) { }

        protected override void OnLoaded()
        {
            AssociatedObject.KeyDown += OnKeyDown;
            AssociatedObject.PreviewKeyDown += OnPreviewKeyDown;
            AssociatedObject.MouseDown += OnMouseLeftButtonDown;
            
            BusinessField bf = AssociatedObject.DataContext as BusinessField;
            if (bf != null)
                bf.MoveRequest += OnMoveRequest;
        }

        /// <summary>
        /// Finds the document from a document, field or image DataContext, checked in that order;
        /// any other context gives null, and the handlers then skip the document.
        /// </summary>
        BusinessDocument Document
        {
            get
            {
                BusinessDocument doc = AssociatedObject.DataContext as BusinessDocument;

                if (doc == null)
                {
                    // Is it a field?
                    BusinessField bf = AssociatedObject.DataContext as BusinessField;

                    if (bf == null)
                    {
                        // Or is it an image?
                        BusinessImage img = AssociatedObject.DataContext as BusinessImage;

                        if (img != null)
                            doc = img.Document;
                    }
                    else
                        doc = bf.Document;
                }

                return doc;
            }
        }

        protected override void OnUnloaded()
        {
            AssociatedObject.KeyDown -= OnKeyDown;
            AssociatedObject.PreviewKeyDown -= OnPreviewKeyDown;
            AssociatedObject.MouseDown -= OnMouseLeftButtonDown;

            // Unsubscribing reads the DataContext at unload time, so it detaches from the same
            // field only if the context has not changed since load.
            BusinessField bf = AssociatedObject.DataContext as BusinessField;
            if (bf != null)
                bf.MoveRequest -= OnMoveRequest;
        }

        private void OnMoveRequest(object sender, EventArgs e)
        {
            AssociatedObject.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
        }

        private void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            BusinessDocument doc = Document;

            // The document sees every preview key first, and the behavior still acts afterwards
            // even if the document marked the event handled.
            if (doc != null)
                doc.OnPreviewKeyDown(sender, e);

            // The modifier test needs Shift alone, so Ctrl+Shift+Down does not match; these
            // shifted arrows are marked handled here, so OnKeyDown returns early for them.
            if (e.Key == Key.Down && Keyboard.Modifiers == ModifierKeys.Shift)
            {
                FocusNextField();
                e.Handled = true;
            }
            else if (e.Key == Key.Up && Keyboard.Modifiers == ModifierKeys.Shift)
            {
                FocusPreviousField();
                e.Handled = true;
            }
            else if (e.Key == Key.Return)
            {
                XmlBusinessField xmlField = null;

                if (AssociatedObject.DataContext is XmlBusinessField)
                    xmlField = (XmlBusinessField)AssociatedObject.DataContext;

                // Shift+Return goes back one tab field. Plain Return advances unless the context
                // is an XML field, which runs its scripting extension instead.
                if (Keyboard.Modifiers == ModifierKeys.Shift)
                {
                    FocusPreviousTabField();
                }
                else if (xmlField == null)
                {
                    FocusNextTabField();
                }
                else
                    xmlField.FieldChangedScriptingExtension("");
            }
        }

        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            // Handled is checked both before and after the document's handler, since the document
            // may consume the key itself.
            if (e.Handled)
                return;

            BusinessDocument doc = Document;

            if (doc != null)
                doc.OnKeyDown(sender, e);

            if (e.Handled)
                return;

            if (e.Key == Key.Tab)
            {
                if (Keyboard.Modifiers == ModifierKeys.Shift)
                    FocusPreviousField();
                else
                    FocusNextField();

                // Only Tab is marked handled, which stops the default tab navigation; Up and Down
                // move focus but leave the event unhandled.
                e.Handled = true;
                return;
            }
            else if (e.Key == Key.Down)
            {
                FocusNextField();
                return;
            }
            else if (e.Key == Key.Up)
            {
                FocusPreviousField();
                return;
            }
       }

        void OnMouseLeftButtonDown(object sender, MouseEventArgs e)
        {
            // MouseDown fires for any mouse button, so any press on an XML field runs its
            // scripting extension with an empty argument.
            if (AssociatedObject.DataContext is XmlBusinessField)
                ((XmlBusinessField)AssociatedObject.DataContext).FieldChangedScriptingExtension("");
        }

        void FocusNextField()
        {
            BusinessField bf = AssociatedObject.DataContext as BusinessField;

            if (bf == null)
                return;

            BusinessDocument doc = bf.Document;
            BusinessField nextField = doc.GetNextFocusableField(bf);

            // Falls back in order: the next focusable field, then the button if the toolbar below
            // the fields is visible, then a wrap to the first focusable field; for example, Down
            // on the last field with the toolbar hidden goes to the first field.
            if (nextField != null)
                nextField.SetFocus();
            else if (doc.LayoutService.CurrentFieldLayout.ToolbarBelowFieldsVisible)
                doc.SetFocusToButton();
            else
            {
                nextField = doc.GetFirstFocusableField();

                if (nextField != null)
                    nextField.SetFocus();
            }
        }

        void FocusNextTabField()
        {
            BusinessField bf = AssociatedObject.DataContext as BusinessField;

            if (bf == null)
                return;

            BusinessDocument doc = bf.Document;
            BusinessField nextField = doc.GetNextTabbedField(bf);

            // Tab order ends at the document's button instead of wrapping around.
            if (nextField != null)
                nextField.SetFocus();
            else
                doc.SetFocusToButton();
        }

        void FocusPreviousTabField()
        {
            BusinessField bf = AssociatedObject.DataContext as BusinessField;

            if (bf == null)
                return;

            BusinessField nextField = bf.Document.GetPreviousTabbedField(bf);

            // On the first tab field nothing happens and focus stays where it is.
            if (nextField != null)
                nextField.SetFocus();
        }

        void FocusPreviousField()
        {
            BusinessField bf = AssociatedObject.DataContext as BusinessField;

            if (bf == null)
                return;

            BusinessDocument doc = bf.Document;
            BusinessField nextField = doc.GetPreviousFocusableField(bf);

            // Moving back past the first focusable field puts focus on the document's button.
            if (nextField != null)
                nextField.SetFocus();
            else
                doc.SetFocusToButton();
        }
    }
}

/*
 * Hosts an Indexing object inside a WinForms control and routes keyboard input to it. The Indexing
 * is attached to this control and given the document selection on the first paint, and it is
 * detached again on dispose. Dialog keys go first to the Indexing, then to KeyDown subscribers.
 * With Ctrl+Alt held, keypad keys then move the focused page or the zone rectangle. A control with
 * no Indexing whose parent is an IndexingControl forwards its keys to the parent's Indexing
 * instead.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using Nordaza.Clients.CommonLibrary;
using Nordaza.Scan.App;
using Nordaza.Scan.Areas;
using Nordaza.Scan.DocumentModel;

namespace Nordaza.Scan.Indexing
{
    public class IndexingControl : System.Windows.Forms.UserControl
    {
        private Indexing m_Indexing;
        private IDocumentSelection m_Selection;

        public event System.Windows.Forms.KeyEventHandler KeyDown;

        public IndexingControl(Indexing indexing, IDocumentSelection selection)
        {
            // If either argument is null, no fields are set and no Paint handler is hooked, so the
            // control stays inert.
            if(indexing != null && selection != null)
            {
				m_Indexing = indexing;
                m_Selection = selection;
                Paint += new System.Windows.Forms.PaintEventHandler(IndexingControl_Paint);
            }
		}

		protected override void Dispose( bool disposing )
		{
            if (m_Indexing != null)
            {
                // Detaches the Indexing so it no longer holds this control as its parent.
                m_Indexing.SetParent(null);
            }

			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(IndexingControl));
			this.SuspendLayout();
			// 
			// IndexingControl
			// 
			resources.ApplyResources(this, "$this");
			this.Name = "IndexingControl";
			this.ResumeLayout(false);
		}
		#endregion

        private void IndexingControl_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            // Attaching is deferred to painting, and the Parent check makes it run only while the
            // Indexing has no parent. This normally means the first paint after construction.
            if(m_Indexing != null && m_Indexing.Parent == null)
            {
                m_Indexing.SetParent(this);
                m_Indexing.SelectDocuments(m_Selection);
            }
        }

        public Indexing Indexing
        {
            get
            {
                return m_Indexing;
            }
        }

        /// <summary>
        /// Processes a dialog key. 
        /// </summary>
        /// <param name="keyData">One of the <see cref="T:System.Windows.Forms.Keys"></see> values that represents the key to process.</param>
        /// <returns>
        /// true if the key was processed by the control; otherwise, false.
        /// </returns>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            try
            {
                // A nested control with no Indexing of its own lets the parent's Indexing handle
                // the key. ArchivingStarted stays true for the duration of that call and is reset
                // in the finally block even if the call throws.
                if (m_Indexing == null && Parent != null && Parent is IndexingControl)
                {
                    var parent = Parent as IndexingControl;
                    if (parent.Indexing != null)
                    {
                        parent.Indexing.ArchivingStarted = true;
                        var result = false;
                        try
                        {
                            result = parent.Indexing.ProcessDialogKey(keyData);
                        }
                        finally
                        {
                            parent.Indexing.ArchivingStarted = false;
                        }
                        return result;
                    }
                }

                // Reached with a null m_Indexing, this throws. The catch below swallows it and the
                // key falls to the base handler.
                if (m_Indexing.ProcessDialogKey(keyData))
                    return true;

                var args = new KeyEventArgs(keyData);
                // Subscribers see the key only if the Indexing did not claim it, and setting
                // Handled stops further processing.
                if (KeyDown != null)
                {
                    KeyDown(this, args);
                    if (args.Handled)
                        return true;
                }

                if (args.Alt && args.Control)
                {
                    // The page lookups and focus change below run under a read lock on the
                    // selection's stock.
                    using (new StockReadLock(m_Selection.PersistentStock))
                    {
                        // The page indexes are zero-based. With 5 pages, max is 4, NumPad3 on page
                        // 4 stays at 4, and NumPad9 on page 0 stays at 0.
                        var max = m_Selection.FocusedDocument.PageCount - 1;

                        var current = m_Selection.FocusedDocument.PageIndexOf(m_Selection.FocusedPage);
                        var target = current;

                        // This is a copy of the current zone. The zone moves by 20 units per key
                        // press, and the result is written back as a new RectangularArea.
                        var area = m_Indexing.RectAreaSync.Area.GetAreaRectangle();

                        switch (args.KeyCode)
                        {
                            case Keys.NumPad3:
                                // next page
                                target = Math.Min(max, current + 1);
                                break;
                            case Keys.NumPad9:
                                // previous page
                                target = Math.Max(0, current - 1);
                                break;
                            case Keys.NumPad7: // first page
                                target = 0;
                                break;
                            case Keys.NumPad1: // last page
                                target = max;
                                break;

                            case Keys.Add: // enlarge zone
                                CommandsDispatcher.Instance.Zoom(1);
                                break;
                            case Keys.Subtract: // reduce zone
                                CommandsDispatcher.Instance.Zoom(-1);
                                break;

                            case Keys.NumPad6: // move zone right
                                // increase x-axis 
                                area.X += 20;

                                var sector =
                                    new RectangularArea(area.Left, area.Top, area.Right, area.Bottom);
                                m_Indexing.RectAreaSync.Area = sector;

                                args.Handled = true;
                                break;
                            case Keys.NumPad4: // move zone left
                                //decrease x-axs
                                area.X -= 20;

                                sector = new RectangularArea(area.Left, area.Top, area.Right,
                                                             area.Bottom);
                                m_Indexing.RectAreaSync.Area = sector;
                                break;
                            case Keys.NumPad8: // move zone up
                                // decrease y-axis
                                area.Y -= 20;

                                sector = new RectangularArea(area.Left, area.Top, area.Right,
                                                             area.Bottom);
                                m_Indexing.RectAreaSync.Area = sector;
                                break;
                            case Keys.NumPad2: // move zone down
                                // increase y-axis
                                area.Y += 20;

                                sector = new RectangularArea(area.Left, area.Top, area.Right,
                                                             area.Bottom);
                                m_Indexing.RectAreaSync.Area = sector;
                                break;
                            case Keys.Tab:
                                // Passes a plain Tab to the base handler, dropping the Ctrl+Alt
                                // modifiers.
                                return base.ProcessDialogKey(Keys.Tab);
                        }

                        // Only a real page change consumes the key. Zone moves and zoom leave
                        // target equal to current, so those keys still reach the base handler.
                        if (target != current)
                        {
                            // then go there
                            var p = m_Selection.FocusedDocument.PageAt(target);
                            m_Selection.SetFocus(m_Selection.FocusedDocument, p);

                            // and handle this key message
                            return true;
                        }
                    }
                }
            }
            catch
            {
            }
            // Any exception raised above is swallowed here, so a failing key falls back to default
            // dialog-key handling.
            return base.ProcessDialogKey(keyData);
        }
    }
}

using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using Nordaza.Clients.ConfigManager;
using Nordaza.Scan.DocumentModel;
using Nordaza.Scan.ScanCore;
using Nordaza.Scan.ScanProcessing;
using System.Diagnostics;

namespace Nordaza.Scan.View
{
	#region PaperSize Table

	/// <summary>
	/// Convinience class for dealing with paper sizes
	/// </summary>
    internal class PaperSize
	{
        /// <summary>
        /// Table of paper sizes
        /// </summary>
        private static ArrayList m_FormatTable;

        /// <summary>
        /// Static contructor, initializes the format table
        /// </summary>
        static PaperSize()
        {
            // Entries are in millimetres, width then height, portrait orientation. GetFormat
            // accepts either orientation, so landscape sizes do not need their own entries.
            m_FormatTable = new ArrayList();
            m_FormatTable.Add(new PaperSizeEntry("A0", 841, 1189));
            m_FormatTable.Add(new PaperSizeEntry("A1", 594, 841));
            m_FormatTable.Add(new PaperSizeEntry("A2", 420, 594));
            m_FormatTable.Add(new PaperSizeEntry("A3", 297, 420));
            m_FormatTable.Add(new PaperSizeEntry("A4", 210, 297));
            m_FormatTable.Add(new PaperSizeEntry("A5", 148, 210));
            m_FormatTable.Add(new PaperSizeEntry("A6", 105, 148));
            m_FormatTable.Add(new PaperSizeEntry("A7", 74, 105));
            m_FormatTable.Add(new PaperSizeEntry("A8", 52, 74));
            m_FormatTable.Add(new PaperSizeEntry("A9", 37, 52));
            m_FormatTable.Add(new PaperSizeEntry("A10", 26, 37));
            m_FormatTable.Add(new PaperSizeEntry("B0", 1000, 1414));
            m_FormatTable.Add(new PaperSizeEntry("B1", 707, 1000));
            m_FormatTable.Add(new PaperSizeEntry("B2", 500, 707));
            m_FormatTable.Add(new PaperSizeEntry("B3", 353, 500));
            m_FormatTable.Add(new PaperSizeEntry("B4", 250, 353));
            m_FormatTable.Add(new PaperSizeEntry("B5", 176, 250));
            m_FormatTable.Add(new PaperSizeEntry("B6", 125, 176));
            m_FormatTable.Add(new PaperSizeEntry("B7", 88, 125));
            m_FormatTable.Add(new PaperSizeEntry("B8", 62, 88));
            m_FormatTable.Add(new PaperSizeEntry("B9", 44, 62));
            m_FormatTable.Add(new PaperSizeEntry("B10", 31, 44));
            m_FormatTable.Add(new PaperSizeEntry("Letter", 216, 279));
            m_FormatTable.Add(new PaperSizeEntry("Legal", 216, 356));
            m_FormatTable.Add(new PaperSizeEntry("Executive", 191, 254));
            m_FormatTable.Add(new PaperSizeEntry("Ledger/Tabloid", 279, 432));
            m_FormatTable.Add(new PaperSizeEntry("C", 432, 559));
            m_FormatTable.Add(new PaperSizeEntry("D", 559, 864));
            m_FormatTable.Add(new PaperSizeEntry("E", 864, 1118));
            m_FormatTable.Add(new PaperSizeEntry("Statement", 140, 216));
        }


        /// <summary>
        /// PaperSizeEntry class
        /// </summary>
		public class PaperSizeEntry 
		{
            /// <summary>
            /// Private members for the entry
            /// </summary>
            private string m_format;
            private int    m_width;
            private int    m_height;


            /// <summary>
            /// Initializes the paper size
            /// </summary>
            /// <param name="format"></param>
            /// <param name="widthmm"></param>
            /// <param name="heightmm"></param>
            public PaperSizeEntry(string format, int widthmm, int heightmm)
            {
                m_format = format;
                m_width = widthmm;
                m_height = heightmm;
            }

            /// <summary>
            /// Returns the paper size as string
            /// </summary>
            public string Format
            {
                get { return m_format; }
            }

            /// <summary>
            /// Returns the width of the entry
            /// </summary>
            public int Width
            {
                get { return m_width; }
            }

            /// <summary>
            /// Returns the height of entry
            /// </summary>
            public int Height
            {
                get { return m_height; }
            }

            /// <summary>
            /// Returns total size of the entry
            /// </summary>
            public Size Size
            {
                get
                {
                    return new Size(Width, Height);
                }
            }

            /// <summary>
            /// Returns the distance between two sizes
            /// </summary>
            /// <param name="width"></param>
            /// <param name="height"></param>
            /// <returns></returns>
            public double Dist(int width, int height)
            {
                // Squared Euclidean distance in millimetres, with no square root, because only the
                // ordering matters. A 212 x 300 page against A4 (210 x 297) gives 3*3 + 2*2 = 13.
                return Math.Pow(height - Height, 2) + Math.Pow(width - Width, 2);
            }


            /// <summary>
            /// Returns true if two sizes are equal
            /// </summary>
            /// <param name="o"></param>
            /// <returns></returns>
            public override bool Equals(object o)
            {
                // by a format string
                if (o is string)
                    return (o as string) == Format;

                // or object
                return base.Equals(o);
            }

            /// <summary>
            /// Returns the hash code
            /// </summary>
            /// <returns></returns>
            public override int GetHashCode()
            {
                // Hashing is by reference, but Equals also reports equality with the format
                // string. So entries must not be used as hash keys looked up by format name.
                return base.GetHashCode();
            }

            public override string ToString()
            {
                return m_format;
            }
        }


        /// <summary>
        /// Returns all available formats
        /// </summary>
        /// <returns></returns>
        public static string[] GetAllFormats()
        {
            ArrayList al = new ArrayList(m_FormatTable.Count);
            foreach (PaperSizeEntry pse in m_FormatTable)
            {
                al.Add(pse.Format);
            }
            // Returns a new array in table order on each call. Changing it does not affect the
            // table.
            return al.ToArray(typeof(string)) as string[];
        }

        /// <summary>
        /// Returns the format for given sizes
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <returns></returns>
        public static string GetFormat(int width, int height)
        {
            // find the best size that matches or returns empty if not found
            double minDist = double.MaxValue;
            // Stays null only when the table is empty. With any entries, the first one always
            // beats double.MaxValue, so some format is always returned, however far off it is.
            PaperSizeEntry bestEntry = null;
            // Now try to find the best match
            foreach (PaperSizeEntry pse in m_FormatTable)
            {
                // Look for straight match
                double nd   = pse.Dist(width, height);
                // Or swapped match
                double nds  = pse.Dist(height, width);
                // If one of them fits
                if (nd < minDist || nds < minDist)
                {
                    // remember the closest entry so far
                    minDist = Math.Min(nd, nds);
                    bestEntry = pse;
                }
            }

            // no entry found
            if (bestEntry == null)
            {
                // Reached only with an empty table. Callers get "" and not null.
                Trace.WriteLine("Papersize.GetFormat: no bestentry found", "2.LOGSEV");
                return "";
            }

            // otherwise return the format
            return bestEntry.Format;
        }

        /// <summary>
        /// returns the size for a given format
        /// </summary>
        /// <param name="format"></param>
        /// <returns></returns>
        public static Size GetSize(string format)
        {
            foreach (PaperSizeEntry pse in m_FormatTable)
            {
                // This goes through the Equals override, which compares a string argument with the
                // format name, case-sensitively. A null or unknown format falls through to
                // Size.Empty.
                if (pse.Equals(format))
                {
                    return pse.Size;
                }
            }
            // Size.Empty (0 x 0) tells the caller that no format matched. It is not a valid paper
            // size.
            return Size.Empty;
        }

        /// <summary>
        /// returns the full list
        /// </summary>
        public static PaperSizeEntry[] AllFormats
        {
            get 
            {
                // A copy of the table in the same order. The entries themselves are shared, but
                // they have no setters.
                return m_FormatTable.ToArray(typeof(PaperSizeEntry)) as PaperSizeEntry[];
            }
        }
	}
	#endregion

    /// <summary>
    /// Summary description for ViewWindowProperties.
    /// </summary>
    [ViewInfo("Properties")]
    public class ViewWindowProperties : System.Windows.Forms.UserControl, IViewWindow
    {
        private System.Windows.Forms.PropertyGrid propertyGrid;
        private System.ComponentModel.Container components = null;

        private IDocumentSelection m_DocumentSelection;
        private IGroupSettings groupSettings;
        private IScanBatchSettings batchSettings;
        private IScanFolderSettings folderSettings;
        private IndexSettings indexSettings;
        private DOMTypeDescriptor selectedDescriptor;

        /// <summary>
        /// Win32 message and virtual-key codes checked in ProcessKeyPreview.
        /// </summary>
        private const int WM_KEYDOWN = 256;
        private const int VK_TAB = 9;
        private const int WM_KEYUP = 257;
        private const int VK_RETURN = 13;

        public ViewWindowProperties(ViewInitParams initParams, IConfigNode config, IViewManager manager)
        {
            m_DocumentSelection = initParams.selection;

            groupSettings = initParams.groupSettings;
            batchSettings = initParams.batchSettings;
            folderSettings = initParams.folderSettings;
            indexSettings = initParams.indexSettings;

            InitializeComponent();
            this.Font = System.Drawing.SystemFonts.IconTitleFont;
            this.propertyGrid.Font = System.Drawing.SystemFonts.IconTitleFont;
            {
                // Get notifications
                m_DocumentSelection.SelectionChange += new SelectionChangeEventHandler(documentSelection_SelectionChange);

                // Show current selection
                documentSelection_SelectionChange(m_DocumentSelection);

                // We care if image data changes
                m_DocumentSelection.ImageDataChange += new ImageDataChangeEventHandler(documentSelection_ImageDataChange);
                // Unsubscribed in Dispose. The selection and stock outlive this view and would
                // otherwise keep it alive.
                m_DocumentSelection.PersistentStock.DocumentChange += new DocumentChangeEventHandler(PersistentStock_DocumentChange);
                m_DocumentSelection.UndoRedoChange += new UndoRedoEventHandler(documentSelection_UndoRedoChange);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();

                // We care about selection chnage
                if (m_DocumentSelection != null)
                {
                    // Removing a new delegate instance still works, because delegates with the
                    // same target and method compare equal.
                    m_DocumentSelection.SelectionChange -= new SelectionChangeEventHandler(documentSelection_SelectionChange);

                    // We care if image data changes
                    m_DocumentSelection.ImageDataChange -= new ImageDataChangeEventHandler(documentSelection_ImageDataChange);
                    m_DocumentSelection.PersistentStock.DocumentChange -= new DocumentChangeEventHandler(PersistentStock_DocumentChange);
                    m_DocumentSelection.UndoRedoChange -= new UndoRedoEventHandler(documentSelection_UndoRedoChange);
                }

                // free 
                if (selectedDescriptor != null)
                {
                    // The grid still references this descriptor. The base Dispose that follows
                    // tears down the grid.
                    selectedDescriptor.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ViewWindowProperties));
            this.propertyGrid = new System.Windows.Forms.PropertyGrid();
            this.SuspendLayout();
            // 
            // propertyGrid
            // 
            resources.ApplyResources(this.propertyGrid, "propertyGrid");
            this.propertyGrid.LineColor = System.Drawing.SystemColors.ScrollBar;
            this.propertyGrid.Name = "propertyGrid";
            this.propertyGrid.PropertySort = System.Windows.Forms.PropertySort.Categorized;
            this.propertyGrid.ToolbarVisible = false;
            // 
            // ViewWindowProperties
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.propertyGrid);
            this.Name = "ViewWindowProperties";
            resources.ApplyResources(this, "$this");
            this.ResumeLayout(false);
        }
        #endregion

        #region IViewWindow

        /// <summary>
        /// For this class does nothing
        /// </summary>
        public bool LockGUI
        {
            set
            {
            }
        }

        /// <summary>
        /// This class does not support menus
        /// </summary>
        public MenuItem[] ViewMenuItems
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// This class always blocks accelerators
        /// </summary>
        public bool BlockAccelerators
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// For this class does nothing
        /// </summary>
        /// <param name="node"></param>
        public void Save(IConfigNode node)
        {
        }

        /// <summary>
        /// This class has no menu
        /// </summary>
        /// <param name="kbdHandler"></param>
        public void RegisterKeyboardHandler(KeyboardHandler kbdHandler)
        {
            // nothing to do here
        }

        /// <summary>
        /// For this class does nothing
        /// </summary>
        public GetMenuItems PageOperations
        {
            get
            {
                return null;
            }
            set
            {
                // nothing to do here
            }
        }

        public GetMenuItems DocumentOperations
        {
            get
            {
                return null;
            }
            set
            {
                // nothing to do here
            }
        }

        public ToolStripMenuItem viewMenu
        {
            get
            {
                return null;
            }
            set
            {

            }
        }

        /// <summary>
        /// Always returns true
        /// </summary>
        public bool DocumentHierarchyOperations
        {
            get
            {
                return true;
            }
            set
            {
                // do nothing
            }
        }
        #endregion //IViewWindow
        protected void documentSelection_UndoRedoChange(object sender)
        {
            // Undo and redo can change any attribute, so the whole grid is rebuilt, as for a new
            // selection.
            documentSelection_SelectionChange(sender);
        }

        /// <summary>
        /// Event handler for doc selection change
        /// </summary>
        /// <param name="sender"></param>
        private void documentSelection_SelectionChange(object sender)
        {
            // This window is not currently visible
            if (!this.Visible)
                return;

            // Events can be raised on worker threads. The grid may only be touched on the UI
            // thread, so the call is posted there. It is asynchronous, so the handler returns
            // before the refresh happens.
            if (this.InvokeRequired)
            {
                // The original sender is replaced by the selection. The handler never reads
                // sender, so this makes no difference.
                this.BeginInvoke(new DocSelectionChange(documentSelection_SelectionChange), new object[] { m_DocumentSelection });
                return;
            }

            // free 
            if (selectedDescriptor != null)
            {
                // The old descriptor is disposed before the new one is built, so at most one is
                // alive. The grid still points at the disposed one until SelectedObject is
                // reassigned.
                selectedDescriptor.Dispose();
            }

            // create new selection for the selected object
            selectedDescriptor = new DOMTypeDescriptor(m_DocumentSelection, groupSettings, batchSettings, folderSettings, indexSettings);

            // Meta data has changed.
            try
            {
                // Any exception from the grid while it reads the descriptor's properties is
                // swallowed. The panel then keeps showing whatever it last displayed.
                propertyGrid.SelectedObject = selectedDescriptor;
                this.Invalidate();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Event handler for doc data change. Affects only page and file level 
        /// whose main attributes come from the images immediately
        /// </summary>
        /// <param name="sender"></param>
        private void documentSelection_ImageDataChange(object sender)
        {
            // Page and file attributes come from the image data, so a data change is handled like
            // a selection change.
            documentSelection_SelectionChange(sender);
        }

        // Event handler for doc data change.
        private void PersistentStock_DocumentChange(object sender, IDocument[] documents)
        {
            documentSelection_SelectionChange(sender);
        }

        /// <summary>
        /// Pre process key messages, we interested at Tab key messages, 
        /// on Tab key we need to be navigating the property grid
        /// </summary>
        /// <param name="m"></param>
        /// <returns></returns>
        protected override bool ProcessKeyPreview(ref Message m)
        {
            // Tab on key down and Enter on key up are captured while a grid item is selected. This
            // keeps focus navigation inside the property grid.
            if ((m.Msg == WM_KEYDOWN && m.WParam == (IntPtr)VK_TAB) || (m.Msg == WM_KEYUP && m.WParam == (IntPtr)VK_RETURN))
            {
                if (PropertygridKeyNavigation(m.Msg == WM_KEYDOWN))
                {
                    // Returning true marks the message as handled, so the parent form does not
                    // move focus away.
                    return true;
                }
            }
            return base.ProcessKeyPreview(ref m);
        }

        /// <summary>
        /// Selects the grid item after the current one (next) or reselects the current one,
        /// returns false if there is none selected
        /// </summary>
        /// <returns></returns>
        private bool PropertygridKeyNavigation(bool next)
        {
            GridItem item = propertyGrid.SelectedGridItem;
            if (item == null)
            {
                return false;
            }

            // Moving to the next visible property row, wrapping to the first, or assigning the
            // current item back to the grid re-activates a row, which keeps keyboard focus in
            // the grid.
            GridItem root = item;
            while (root.Parent != null)
            {
                root = root.Parent;
            }
            List<GridItem> gridItems = new List<GridItem>();
            FindItems(root, gridItems);
            if (next && gridItems.Count > 0)
            {
                int index = gridItems.IndexOf(item);
                item = gridItems[(index + 1) % gridItems.Count];
            }
            propertyGrid.SelectedGridItem = item;
            return true;
        }

        private void FindItems(GridItem item, List<GridItem> gridItems)
        {
            // Flattens the visible property rows in display order. Sub-properties are added only
            // when their parent is expanded. Categories and the root contribute only their
            // children, and array values are left out.
            switch (item.GridItemType)
            {
                case GridItemType.Category:
                case GridItemType.Root:

                    foreach (GridItem childItem in item.GridItems)
                    {
                        FindItems(childItem, gridItems);
                    }
                    break;
                case GridItemType.Property:
                    gridItems.Add(item);
                    if (item.Expanded)
                    {
                        foreach (GridItem childItem in item.GridItems)
                        {
                            FindItems(childItem, gridItems);
                        }
                    }
                    break;
                case GridItemType.ArrayValue:
                    break;
            }
        }

        private delegate void DocSelectionChange(object sender);

    }
}

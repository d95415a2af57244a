/*
 * Holds three user controls. FieldZoneImageControl follows the current field of a document data
 * source and shows the part of the page image around that field's zone, or around the current
 * cell's zone for table fields. It redraws when the current field, its position, its list, or the
 * table's row or cell position changes. ImageInfoControl stacks an InfoControl strip above a
 * document image control and exposes both. InfoControl wraps a web browser control with its
 * context menu and shortcuts turned off, after trying to switch off navigation sounds.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Xml;

using DrabeTix.Ide;
using BELRAVEL.Imaging;
using DrabeTix.ArtClient.Controls.InfoControl;
using DrabeTix.Data.Xml;
using DrabeTix.Diagnostics.Tracing;
using Infragistics.Win.UltraWinListView;
using DrabeTix.Ide;
using DrabeTix.Data.Xml.Design;

namespace DrabeTix.ArtClient.Design
{
    /// <summary>
    /// Summary description for FieldZoneImage.
    /// </summary>
    public class FieldZoneImageControl : UserControl, ISupportDocumentDataSource, ICommandForwarder
    {       
        private System.ComponentModel.IContainer components;

        private BELRAVEL.Imaging.ImageControl imageControl;

        /// <summary>
        /// Holds the current document data source; the DocumentDataSource property reads it and
        /// writes to it.
        /// </summary>
        protected DocumentDataSourceDispatcher documentDataSources = new DocumentDataSourceDispatcher();
        private List<object> listForwarder = new List<object>();

        public FieldZoneImageControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs only with a non-null source. It subscribes to the field binding source, then to the
        /// table of the current field, and finally draws the current zone.
        /// </summary>
        private void Init()
        {
            this.documentDataSources.DocumentDataSource.FieldBindingSource.CurrentChanged += new EventHandler(FieldBindingSource_CurrentChanged);
            this.documentDataSources.DocumentDataSource.FieldBindingSource.PositionChanged += new EventHandler(FieldBindingSource_PositionChanged);
            this.documentDataSources.DocumentDataSource.FieldBindingSource.ListChanged += new ListChangedEventHandler(FieldBindingSource_ListChanged);
            ConnectTable();
            
            UpdateImage();
        }

        /// <summary>
        /// Mirrors Init in the same order and then empties the image, so no stale cut-out remains
        /// after the source is removed.
        /// </summary>
        private void Term()
        {
            this.documentDataSources.DocumentDataSource.FieldBindingSource.CurrentChanged -= new EventHandler(FieldBindingSource_CurrentChanged);
            this.documentDataSources.DocumentDataSource.FieldBindingSource.PositionChanged -= new EventHandler(FieldBindingSource_PositionChanged);
            this.documentDataSources.DocumentDataSource.FieldBindingSource.ListChanged -= new ListChangedEventHandler(FieldBindingSource_ListChanged);
            DisconnectTable();
                       
            Clear();
        }

        private void FieldBindingSource_CurrentChanged(object sender, EventArgs e)
        {            
            UpdateImage();
        }

        /// <summary>
        /// A new position means a possibly different field, so the row and cell subscriptions are
        /// rebuilt for the field now current before redrawing.
        /// </summary>
        private void FieldBindingSource_PositionChanged(object sender, EventArgs e)
        {
            DisconnectTable();
            ConnectTable();
            UpdateImage();
        }

        private void FieldBindingSource_ListChanged(object sender, ListChangedEventArgs e)
        {
            // Only item changes redraw the image; adds, deletes and moves are ignored here.
            if (e.ListChangedType == ListChangedType.ItemChanged)
            {
                UpdateImage();
            }
        }

       
        /// <summary>
        /// Walks data source, current field, table cell if any, and image. If any step yields null,
        /// it falls through to Clear, so the control never keeps showing the previous field's
        /// cut-out.
        /// </summary>
        private void UpdateImage()
        {           
            if (this.documentDataSources.DocumentDataSource != null)
            {
                FieldBindingProxy proxy = documentDataSources.DocumentDataSource.FieldBindingSource.CurrentField;
                
                if (proxy != null)
                {
                    if (proxy.IsTableField)
                    {
                        // For a table field the zone and image come from the table's current cell,
                        // which may be null.
                        proxy = proxy.TableProxy.CurrentCell;
                    }
                    
                    if (proxy != null)
                    {
                        BELRAVEL.Imaging.Image image = proxy.Image;
                        if (image != null)
                        {                        
                            Rectangle zone = proxy.Zone;
                            // Grows the zone by 5 units on every side before cutting: a zone at
                            // (100,200) of size 300x40 becomes (95,195) of size 310x50.
                            // MetricToPixel then converts it to pixels.
                            zone.Inflate(5, 5);

                            BELRAVEL.Imaging.Image cutImage = image.Cut(image.MetricToPixel(zone));

                            // The page is looked up by the proxy's image index only to apply its
                            // rotation to the cut image; without a page, the cut is shown as it
                            // is.
                            BELRAVEL.Data.Xml.Document.IPage page = documentDataSources.DocumentDataSource.BELRAVELDocument.Pages.GetByIndex(proxy.ImageIndex);
                            if (page != null)
                            {
                                DrabeTix.Data.Xml.Design.ImageRotator.SetImageAngle(page, cutImage);
                            }

                            imageControl.Image = cutImage; 

                            return; //succeed with image
                        }
                    }
                }
            }
            
            Clear(); //set image to null...
        }

        private void Clear()
        {
            imageControl.Image = null;         
        }

        #region ISupportDocumentDataSource Members
        
        /// <summary>
        /// Same detach-then-attach pattern as FieldListBox: Term on the old source, store the new
        /// value, and Init only when it is non-null.
        /// </summary>
        public IDocumentDataSource DocumentDataSource
        {
            get
            {
                return this.documentDataSources.DocumentDataSource;
            }
            set
            {
                if (this.documentDataSources.DocumentDataSource != null)
                {
                    this.Term();
                }

                this.documentDataSources.DocumentDataSource = value;
                
                if (this.documentDataSources.DocumentDataSource != null)
                {
                    this.Init();
                }
            }
        }

        #endregion

        #region ICommandForwarder Members

        public List<object> CommandBindingObjects
        {
            get { return listForwarder; }
        }

        #endregion

        /// <summary>
        /// A cell change within the same row needs only a redraw; the subscriptions stay valid.
        /// </summary>
        private void CellsBindingSource_PositionChanged(object sender, EventArgs e)
        {
            UpdateImage();
        }

        /// <summary>
        /// A row change swaps which row's cell source is watched, so the subscriptions are rebuilt
        /// for the row now current before redrawing.
        /// </summary>
        private void RowsBindingSource_PositionChanged(object sender, EventArgs e)
        {
            DisconnectTable();
            ConnectTable();
            UpdateImage();
        }

        /// <summary>
        /// Does nothing for non-table fields. For a table field it watches the rows' position and,
        /// if a row is current, that row's cell position.
        /// </summary>
        private void ConnectTable()
        {
            FieldBindingProxy proxy = this.documentDataSources.DocumentDataSource.FieldBindingSource.CurrentField ;
            if (proxy == null || !proxy.IsTableField)
                return;

            //subscribe to row change
            proxy.TableProxy.RowsBindingSource.PositionChanged += new EventHandler(RowsBindingSource_PositionChanged);

            // Position is negative when the table has no current row, for example an empty row
            // list, so no cell handler is attached then.
            TableRowBindingProxy row = proxy.TableProxy.RowsBindingSource.Position >= 0 ? proxy.TableProxy.RowsBindingSource.Current as TableRowBindingProxy : null;
            if (row != null)
            {
                //subscribe to cell change
                row.CellsBindingSource.PositionChanged += new EventHandler(CellsBindingSource_PositionChanged);
            }
        }

        /// <summary>
        /// Removes only the handlers on the field and row that are current at the time of the call.
        /// It therefore pairs with a ConnectTable made while the same field and row were current.
        /// </summary>
        private void DisconnectTable()
        {
            FieldBindingProxy proxy = this.documentDataSources.DocumentDataSource.FieldBindingSource.CurrentField;
            if (proxy == null || !proxy.IsTableField)
                return;

            //unsubscribe to row change
            proxy.TableProxy.RowsBindingSource.PositionChanged -= new EventHandler(RowsBindingSource_PositionChanged);

            TableRowBindingProxy row = proxy.TableProxy.RowsBindingSource.Position >= 0 ? proxy.TableProxy.RowsBindingSource.Current as TableRowBindingProxy : null;
            if (row != null)
            {
                //unsubscribe to cell change
                row.CellsBindingSource.PositionChanged -= new EventHandler(CellsBindingSource_PositionChanged);
            }
        }

        #region Component Designer generated code
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }
        #endregion

        #region Component Designer generated code        
        private void InitializeComponent()
        {
            this.imageControl = new BELRAVEL.Imaging.ImageControl();
            this.SuspendLayout();
            // 
            // imageControl
            // 
            this.imageControl.BackColor = Color.White;
            this.imageControl.Center = true;
            this.imageControl.Dock = DockStyle.Fill;
            this.imageControl.FitStyle = BELRAVEL.FitStyle.FitToWindowStyle;
            this.imageControl.Image = null;
            this.imageControl.Location = new Point(0, 0);
            this.imageControl.Name = "imageControl";
            this.imageControl.ScaleToGrey = true;
            this.imageControl.Size = new Size(150, 150);
            this.imageControl.TabIndex = 0;
            // 
            // FieldZoneImageControl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.imageControl);
            this.Name = "FieldZoneImageControl";
            this.ResumeLayout(false);

        }
        #endregion
    }


    /// <summary>
    /// A container that puts an InfoControl strip, 26 pixels high, above a document ImageControl
    /// that fills the rest. Both are exposed so that owners can bind data to them.
    /// </summary>
    public class ImageInfoControl : UserControl, ICommandForwarder
    {
        private System.ComponentModel.IContainer components;
        private DrabeTix.Data.Xml.Design.ImageControl imageControl;
        private InfoControl infoControl;
        private Panel panelContent;
        private List<object> listForwarder = new List<object>();

        public ImageInfoControl()
        {
            InitializeComponent();
        }

        public DrabeTix.Data.Xml.Design.ImageControl ImageControl
        {
            get { return imageControl; }
        }

        public InfoControl InfoControl
        {
            get { return infoControl; }
        }

        #region ICommandForwarder Members

        public List<object> CommandBindingObjects
        {
            get { return listForwarder; }
        }

        #endregion

        #region Component Designer generated code
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }
        #endregion

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.imageControl = new DrabeTix.Data.Xml.Design.ImageControl();
            this.infoControl = new InfoControl();
            this.panelContent = new Panel();
            this.panelContent.SuspendLayout();
            this.SuspendLayout();
            // 
            // imageControl
            // 
            this.imageControl.Dock = DockStyle.Fill;
            this.imageControl.DocumentDataSource = null;
            this.imageControl.Location = new Point(0, 26);
            this.imageControl.Name = "imageControl";
            this.imageControl.Size = new Size(413, 236);
            this.imageControl.TabIndex = 0;
            // 
            // infoControl
            // 
            this.infoControl.Dock = DockStyle.Top;
            this.infoControl.Location = new Point(0, 0);
            this.infoControl.Name = "infoControl";
            this.infoControl.Size = new Size(413, 26);
            this.infoControl.TabIndex = 1;
            // 
            // panelContent
            // 
            this.panelContent.Controls.Add(this.imageControl);
            this.panelContent.Controls.Add(this.infoControl);
            this.panelContent.Dock = DockStyle.Fill;
            this.panelContent.Location = new Point(0, 0);
            this.panelContent.Name = "panelContent";
            this.panelContent.Size = new Size(413, 262);
            this.panelContent.TabIndex = 2;
            // 
            // ImageInfoControl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = SystemColors.Control;
            this.Controls.Add(this.panelContent);
            this.Name = "ImageInfoControl";
            this.Size = new Size(413, 262);
            this.panelContent.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
    }

    public class InfoControl : System.Windows.Forms.UserControl, ICommandForwarder
    {
        private System.ComponentModel.IContainer components;
        private DrabeTix.ArtClient.Controls.InfoControl.WebControl webBrowser;
        private List<object> listForwarder = new List<object>();

        public InfoControl()
        {
            //this swichtes off NavigationSounds
            try
            {
                int result;
                // Any failure HRESULT is turned into an exception by ThrowExceptionForHR and
                // swallowed by the empty catch, so the control is built whether or not sounds
                // could be switched off.
                result = Interop.CoInternetSetFeatureEnabled(Interop.INTERNETFEATURELIST.FEATURE_DISABLE_NAVIGATION_SOUNDS, 2, true);
                System.Runtime.InteropServices.Marshal.ThrowExceptionForHR(result);
            }
            catch
            {                
            }            

            InitializeComponent();            
        }

        /// <summary>
        /// Exposes the inner WebControl as a WebBrowser; ArtResultCandidateView passes this browser
        /// to its ArtResult adapter.
        /// </summary>
        public WebBrowser Browser
        {
            get { return webBrowser; }
        }

        #region ICommandForwarder Members

        public List<object> CommandBindingObjects
        {
            get { return listForwarder; }
        }

        #endregion

        #region Component Designer generated code
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.webBrowser = new DrabeTix.ArtClient.Controls.InfoControl.WebControl();
            this.SuspendLayout();
            // 
            // webBrowser
            // 
            this.webBrowser.Dock = DockStyle.Fill;
            this.webBrowser.IsWebBrowserContextMenuEnabled = false;
            this.webBrowser.Location = new Point(0, 0);
            this.webBrowser.MinimumSize = new Size(20, 20);
            this.webBrowser.Name = "webBrowser";
            this.webBrowser.Size = new Size(640, 236);
            this.webBrowser.TabIndex = 0;
            this.webBrowser.WebBrowserShortcutsEnabled = false;
            // 
            // InfoControl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.webBrowser);
            this.Name = "InfoControl";
            this.Size = new Size(640, 236);
            this.ResumeLayout(false);

        }
        #endregion
    }
}

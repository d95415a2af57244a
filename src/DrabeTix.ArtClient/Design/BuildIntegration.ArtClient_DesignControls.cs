/*
 * Holds two list controls. DocumentListViewItem is an UltraListView row that carries the
 * IDocumentInfo it was built for. FieldListBox is an owner-drawn list of a document's fields,
 * bound to the FieldBindingSource of the document data source assigned to it. Each
 * FieldBindingViewProxy is drawn as a colored state strip on the left, a bold name line, and an
 * indented one-line preview of its value beneath the name. OnMeasureItem and OnDrawItem use the
 * same size and bounds helpers, so the measured height and the painted layout match. Brushes for
 * the control's colors are cached and rebuilt only when those colors change.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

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
    /// Keeps the IDocumentInfo alongside the row, so code that reads the list can get back the
    /// document behind the row.
    /// </summary>
    internal class DocumentListViewItem : UltraListViewItem
    {
        private IDocumentInfo documentInfo;

        public DocumentListViewItem(IDocumentInfo documentInfo, string value, UltraListViewSubItem[] subItems)
            : base(value, subItems)
        {
            this.documentInfo = documentInfo;
        }   

        public IDocumentInfo DocumentInfo
        {
            get { return documentInfo; }
        }
    }
    
    /// <summary>
    /// Summary description for FieldList.
    /// </summary>
    public class FieldListBox : ListBox , ISupportDocumentDataSource, ICommandForwarder
    {
        private IDocumentDataSource dataSource;
        private System.ComponentModel.IContainer components;        
        private SolidBrush foreColorBrush;
        private SolidBrush backColorBrush;
        private SolidBrush backHotColorBrush;
        private Font headFont;
        /// <summary>
        /// Returned by CommandBindingObjects; this class only creates it and never adds to it.
        /// </summary>
        private List<object> listForwarder = new List<object>();

        public FieldListBox()
        {
            InitializeComponent();

            this.headFont = new Font(this.Font, FontStyle.Bold);
            // OwnerDrawVariable makes the list box ask OnMeasureItem for each item's size and
            // leave all painting to OnDrawItem.
            this.DrawMode = DrawMode.OwnerDrawVariable;            
        }

        /// <summary>
        /// Called only by the DocumentDataSource setter once dataSource is non-null. Painting uses
        /// field.Name directly, so DisplayMember only affects the default text of items.
        /// </summary>
        private void Init()
        {
            this.DisplayMember = "Name";            
            this.DataSource = dataSource.FieldBindingSource;
            dataSource.FieldBindingSource.ListChanged += new ListChangedEventHandler(FieldBindingSource_ListChanged);            
        }

        private void Term()
        {
            // Removing a newly created delegate works because delegates compare equal by target
            // and method. Unsubscribing happens before DataSource is reset, so the list is
            // detached from a source that no longer notifies it.
            dataSource.FieldBindingSource.ListChanged -= new ListChangedEventHandler(FieldBindingSource_ListChanged);            
            this.DataSource = null;
        }

        private void FieldBindingSource_ListChanged(object sender, ListChangedEventArgs e)
        {
            // Only changes to Value or to the whole item repaint, since the detail row shows
            // Value. The whole list is invalidated, not just the changed item.
            if (e.ListChangedType == ListChangedType.ItemChanged && (e.PropertyDescriptor == null || e.PropertyDescriptor.Name == "Value"))
            {
                this.Invalidate(); //just redraw all
            }            
        }

        protected override void OnMeasureItem(MeasureItemEventArgs e)
        {
            // Guards the index, which can be -1 or past the end, for example while the bound list
            // is changing.
            if (e.Index < 0 || e.Index >= this.Items.Count)
                return;

            object item = this.Items[e.Index];
            FieldBindingViewProxy field = item as FieldBindingViewProxy;
            // Items that are not field proxies keep the default measurement, because
            // base.OnMeasureItem is skipped for them.
            if (field == null)
                return;

            base.OnMeasureItem(e);
            
            Size size = GetItemSize(field);
            e.ItemHeight = size.Height;
            e.ItemWidth = size.Width;
        }

        protected override void OnDrawItem(System.Windows.Forms.DrawItemEventArgs e)
        {
            if (e.Index < 0 || e.Index >= this.Items.Count)
                return;

            object item = this.Items[e.Index];
            FieldBindingViewProxy field = item as FieldBindingViewProxy;
            if (field == null)
                return;

            // The cached brushes must match this item's colors before they are chosen below.
            PrepareBrushes(e);
            
            Brush foreColor = null;
            if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
                foreColor = SystemBrushes.HighlightText;
            else
                foreColor = foreColorBrush;

            Brush backColor = null;
            if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
                backColor = SystemBrushes.Highlight;
            else if (e.Index % 2 == 0)//even
                backColor = backHotColorBrush;
            else
                backColor = backColorBrush;

            Brush fieldColor = new SolidBrush(field.StateBackColor);
            Brush fieldStateColor = new SolidBrush(field.StateForeColor);

            Rectangle colorBox = GetStateColorBox(e.Bounds);
            // Dropping the bottom pixel lets the Window fill painted next show through as a
            // one-pixel separator between items.
            colorBox = new Rectangle(colorBox.X, colorBox.Y, colorBox.Width, colorBox.Height - 1);

            // The whole item is painted in the Window color first, so any area outside the strip
            // and the text box, including the separator lines, shows that color.
            e.Graphics.FillRectangle(SystemBrushes.Window, e.Bounds);
            e.Graphics.FillRectangle(fieldColor, colorBox);

            // The text background starts right of the 15-pixel state strip and spans both the head
            // row and the detail row.
            Rectangle back = GetTextBounds(field, e.Bounds);
            back = new Rectangle(back.X, back.Y, back.Width, back.Height - 1);
            e.Graphics.FillRectangle(backColor, back);

            e.Graphics.DrawString(GetHeadText(field), headFont, foreColor, GetHeadDrawBounds(field, e.Bounds));
            e.Graphics.DrawString(GetDetailText(field), this.Font, foreColor,GetDetailDrawBounds(field, e.Bounds));
    
            e.DrawFocusRectangle();

            // Only the per-item brushes are disposed here; the cached brushes live on for later
            // draws.
            fieldColor.Dispose();
            fieldStateColor.Dispose();
        }

        /// <summary>
        /// Fore and back brushes are created on first use and replaced only when the event's color
        /// differs from the cached brush's color. The alternate-row brush is always WhiteSmoke and
        /// is created just once.
        /// </summary>
        private void PrepareBrushes(DrawItemEventArgs e)
        {
            if (foreColorBrush == null)
            {
                foreColorBrush = new SolidBrush(e.ForeColor);
            }
            else if (foreColorBrush.Color != e.ForeColor) //prevent object creating
            {
                foreColorBrush.Dispose();
                foreColorBrush = new SolidBrush(e.ForeColor);
            }            

            if (backColorBrush == null)
            {
                backColorBrush = new SolidBrush(e.BackColor);
            }
            else if (backColorBrush.Color != e.BackColor) //prevent object creating
            {
                backColorBrush.Dispose();
                backColorBrush = new SolidBrush(e.BackColor);
            }

            if (backHotColorBrush == null)
            {
                backHotColorBrush = new SolidBrush(Color.WhiteSmoke);
            }
        }

        private string GetHeadText(FieldBindingViewProxy field)
        {
            if (field == null)
                return string.Empty;
            
            return field.Name;
        }

        private Size GetHeadSize(FieldBindingViewProxy field)
        {
            if (field == null)
                return Size.Empty;

            string text = GetHeadText(field);
            Size size = TextRenderer.MeasureText(text, headFont);
            // Adds 4 pixels of padding in each direction; the draw bounds later move the text 2
            // pixels in from the top-left.
            return new Size(size.Width + 4, size.Height + 4);
        }

        /// <summary>
        /// The head row begins after the state strip, reaches to the item's right edge, and is as
        /// tall as the padded bold name.
        /// </summary>
        private Rectangle GetHeadBounds(FieldBindingViewProxy field, Rectangle bound)
        {
            Size headSize = GetHeadSize(field);
            return new Rectangle(bound.X + this.GetStateColorWidth()
                , bound.Y
                , bound.Width - this.GetStateColorWidth()
                , headSize.Height);
        }

        /// <summary>
        /// Table fields show "&lt;table&gt;...", and a null or empty value shows "&lt;empty&gt;". A
        /// value with several lines shows only its first line plus "...": "abc\ndef" becomes
        /// "abc...". Splitting is on '\n' alone, so with "\r\n" endings the '\r' stays at the end
        /// of the first line.
        /// </summary>
        private string GetDetailText(FieldBindingViewProxy field)
        {
            if (field == null)
                return string.Empty;

            string text = "<empty>";
            if (field.IsTableField)
            {
                text = "<table>...";
            }
            else if (!string.IsNullOrEmpty(field.Value))
            {
                string[] temp = field.Value.Split("\n".ToCharArray());
                if (temp.Length > 1)
                {
                    text = temp[0] + "...";
                }
                else
                {
                    text = field.Value;
                }
            }
            
            return text;
        }

        private Size GetDetailSize(FieldBindingViewProxy field)
        {
            if (field == null)
                return Size.Empty;

            string text = GetDetailText(field);
            Size size = TextRenderer.MeasureText(text, this.Font);
            return new Size(size.Width + 4, size.Height + 4);
        }

        private Rectangle GetDetailBounds(FieldBindingViewProxy field, Rectangle bound)
        {
            Size detailSize = GetDetailSize(field);

            Size headSize = GetHeadSize(field);           

            // The detail row is indented past the strip and a further 10 pixels, and sits directly
            // below the head row.
            return new Rectangle(bound.X + this.GetStateColorWidth() + GetDetailSpace()
                , bound.Y + headSize.Height
                , bound.Width - this.GetStateColorWidth()                
                , detailSize.Height);
        }

        private Rectangle GetDetailDrawBounds(FieldBindingViewProxy field, Rectangle bound)
        {
            Rectangle item = GetDetailBounds(field, bound);

            // Moves the text 2 pixels right and down. Width and height shrink by the same 2
            // pixels, so the right and bottom edges stay in place.
            return new Rectangle(item.X + 2, item.Y + 2, item.Width - 2, item.Height - 2);
        }


        /// <summary>
        /// This box sits behind the text: as wide as the head row and as tall as the head and
        /// detail rows together. Its X is the fixed strip width rather than an offset from bound.X.
        /// </summary>
        private Rectangle GetTextBounds(FieldBindingViewProxy field, Rectangle bound)
        {
            Rectangle detailBounds = GetDetailBounds(field, bound);
            Rectangle headBounds = this.GetHeadBounds(field, bound);

            return new Rectangle(this.GetStateColorWidth()
                , bound.Y
                , headBounds.Width
                , headBounds.Height + detailBounds.Height);
        }

        private Rectangle GetHeadDrawBounds(FieldBindingViewProxy field, Rectangle bound)
        {
            Rectangle item = GetHeadBounds(field, bound);

            return new Rectangle(item.X + 2, item.Y + 2, item.Width - 2, item.Height - 2);
        }


        private Size GetItemSize(FieldBindingViewProxy field)
        {
            if (field == null)
                return Size.Empty;

            Size detailSize = GetDetailSize(field);
            Size headSize = GetHeadSize(field);

            // Width is the wider of the indented detail and the head, plus the strip; height is
            // the sum of the two rows. For example, with text measuring 60x13 (head) and 80x13
            // (detail), the sizes become 64x17 and 84x17, so the item is max(94, 64) + 15 = 109
            // wide and 17 + 17 = 34 high.
            Size size = new Size(Math.Max(detailSize.Width + GetDetailSpace(), headSize.Width) + GetStateColorWidth()
                , headSize.Height + detailSize.Height);

            return size;
        }

        /// <summary>
        /// Fixed pixel width of the colored state strip, used for measuring, bounds and painting.
        /// </summary>
        private int GetStateColorWidth()
        {
            return 15;
        }

        /// <summary>
        /// Fixed pixel indent of the value line relative to the name line.
        /// </summary>
        private int GetDetailSpace()
        {
            return 10;
        }

        private Rectangle GetStateColorBox(Rectangle bounds)
        {
            Rectangle colorBox = new Rectangle(bounds.X
                , bounds.Y
                , this.GetStateColorWidth()
                , bounds.Height);

            return colorBox;
        }

        #region ISupportDocumentDataSource Members

        /// <summary>
        /// Assigning a source first detaches from the old one and then attaches to the new one.
        /// Re-assigning the same source therefore leaves exactly one ListChanged handler, and
        /// assigning null just unbinds the list.
        /// </summary>
        public IDocumentDataSource DocumentDataSource
        {
            get
            {
                return dataSource;
            }
            set
            {
                if (dataSource != null)
                {
                    this.Term();
                }

                dataSource = value;

                if (dataSource != null)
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

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        #endregion
    }
}

// Stand-in for Northwoods GoDiagram (Northwoods.Go): shapes, text, images, ports and links, drawn with GDI+.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Northwoods.Go
{
    public class GoShape : GoObject
    {
        private Pen pen = Pens.Black;
        private Brush brush;

        public Pen Pen
        {
            get { return pen; }
            set { pen = value; Changed(0, 0, null, Bounds, 0, null, Bounds); }
        }

        public Brush Brush
        {
            get { return brush; }
            set { brush = value; Changed(0, 0, null, Bounds, 0, null, Bounds); }
        }

        /// <summary>A gradient from the start colour at the spot to the end colour at the other side.</summary>
        public void FillSimpleGradient(Color start, Color end, int spot)
        {
            Brush = null;
            gradient = new Color[] { start, end };
        }

        private Color[] gradient;

        protected Brush GetFill()
        {
            if (gradient != null && Width > 0 && Height > 0)
                return new LinearGradientBrush(Bounds, gradient[0], gradient[1], LinearGradientMode.Vertical);
            return brush;
        }

        public override void Paint(Graphics g, GoView view)
        {
            if (!Visible)
                return;
            Brush fill = GetFill();
            if (fill != null)
                g.FillRectangle(fill, Bounds);
            if (pen != null)
                g.DrawRectangle(pen, Bounds.X, Bounds.Y, Bounds.Width, Bounds.Height);
        }
    }

    public class GoRoundedRectangle : GoShape
    {
        public SizeF Corner { get; set; }

        public override void Paint(Graphics g, GoView view)
        {
            if (!Visible || Width <= 0 || Height <= 0)
                return;
            using (GraphicsPath path = RoundedPath(Bounds, Corner))
            {
                Brush fill = GetFill();
                if (fill != null)
                    g.FillPath(fill, path);
                if (Pen != null)
                    g.DrawPath(Pen, path);
            }
        }

        public static GraphicsPath RoundedPath(RectangleF r, SizeF corner)
        {
            GraphicsPath path = new GraphicsPath();
            float w = Math.Min(corner.Width * 2, r.Width), h = Math.Min(corner.Height * 2, r.Height);
            if (w <= 0 || h <= 0)
            {
                path.AddRectangle(r);
                return path;
            }
            path.AddArc(r.X, r.Y, w, h, 180, 90);
            path.AddArc(r.Right - w, r.Y, w, h, 270, 90);
            path.AddArc(r.Right - w, r.Bottom - h, w, h, 0, 90);
            path.AddArc(r.X, r.Bottom - h, w, h, 90, 90);
            path.CloseFigure();
            return path;
        }
    }

    /// <summary>A text; with AutoResizes it takes the size its text needs.</summary>
    public class GoText : GoObject
    {
        private string text = string.Empty;
        private Font font = new Font("Arial", 8);

        public GoText()
        {
            AutoResizes = true;
            TransparentBackground = true;
            TextColor = Color.Black;
            BackgroundColor = Color.White;
            StringTrimming = StringTrimming.None;
            Resize();
        }

        public string Text
        {
            get { return text; }
            set { text = value ?? string.Empty; Resize(); }
        }

        public bool Wrapping { get; set; }
        public float WrappingWidth { get; set; }
        public StringTrimming StringTrimming { get; set; }
        public int Alignment { get; set; }
        public Color BackgroundColor { get; set; }
        public bool TransparentBackground { get; set; }
        public Color TextColor { get; set; }
        public bool Clipping { get; set; }
        public bool Multiline { get; set; }
        public bool Editable { get; set; }
        public bool AutoResizes { get; set; }

        public Font Font
        {
            get { return font; }
            set { font = value; Resize(); }
        }

        public float FontSize
        {
            get { return font.Size; }
            set { Font = new Font(font.FontFamily, value, font.Style); }
        }

        public bool Bold
        {
            get { return font.Bold; }
            set { Font = new Font(font, value ? FontStyle.Bold : FontStyle.Regular); }
        }

        public int LineCount
        {
            get { return text.Split('\n').Length; }
        }

        private void Resize()
        {
            if (!AutoResizes)
                return;
            using (Bitmap b = new Bitmap(1, 1))
            using (Graphics g = Graphics.FromImage(b))
            {
                SizeF size = Wrapping && WrappingWidth > 0
                    ? g.MeasureString(text.Length == 0 ? " " : text, font, (int)WrappingWidth)
                    : g.MeasureString(text.Length == 0 ? " " : text, font);
                Size = new SizeF(Wrapping && WrappingWidth > 0 ? WrappingWidth : size.Width, size.Height);
            }
        }

        public override void Paint(Graphics g, GoView view)
        {
            if (!Visible)
                return;
            if (!TransparentBackground)
                using (Brush back = new SolidBrush(BackgroundColor))
                    g.FillRectangle(back, Bounds);
            using (StringFormat format = new StringFormat())
            using (Brush fore = new SolidBrush(TextColor))
            {
                format.Trimming = StringTrimming;
                if (Alignment == TopCenter || Alignment == Middle)
                    format.Alignment = StringAlignment.Center;
                g.DrawString(text, font, fore, Bounds, format);
            }
        }

        /// <summary>Edits the text in place with a text box over the view.</summary>
        public override void DoBeginEdit(GoView view)
        {
            if (view != null)
                view.EditText(this);
        }
    }

    public class GoImage : GoObject
    {
        private Image image;

        public Image Image
        {
            get { return image; }
            set
            {
                image = value;
                if (image != null && Width <= 10 && Height <= 10)
                    Size = image.Size;
                Changed(0, 0, null, Bounds, 0, null, Bounds);
            }
        }

        public override void Paint(Graphics g, GoView view)
        {
            if (Visible && image != null)
                g.DrawImage(image, Bounds);
        }
    }

    public enum GoPortStyle
    {
        None, Object, Ellipse, Rectangle
    }

    /// <summary>A point where links attach.</summary>
    public class GoPort : GoShape
    {
        private readonly List<GoLink> links = new List<GoLink>();

        public GoPortStyle Style { get; set; }
        public int FromSpot { get; set; }
        public int ToSpot { get; set; }

        public IEnumerable<GoLink> Links
        {
            get { return links.ToArray(); }
        }

        internal void AddLink(GoLink link) { links.Add(link); }
        internal void RemoveLink(GoLink link) { links.Remove(link); }

        public override void Paint(Graphics g, GoView view)
        {
            if (Style != GoPortStyle.None)
                base.Paint(g, view);
        }
    }

    public enum GoStrokeStyle
    {
        Line, Bezier, LineWithJumpOvers
    }

    /// <summary>An arrow from one port to another.</summary>
    public class GoLink : GoShape
    {
        private GoPort fromPort, toPort;

        public GoLink()
        {
            Selectable = false;
        }

        public GoPort FromPort
        {
            get { return fromPort; }
            set { if (fromPort != null) fromPort.RemoveLink(this); fromPort = value; if (value != null) value.AddLink(this); }
        }

        public GoPort ToPort
        {
            get { return toPort; }
            set { if (toPort != null) toPort.RemoveLink(this); toPort = value; if (value != null) value.AddLink(this); }
        }

        public bool ToArrow { get; set; }
        public GoStrokeStyle Style { get; set; }
        public bool Orthogonal { get; set; }
        public bool HighlightWhenSelected { get; set; }

        /// <summary>Detaches the link from its ports and removes it.</summary>
        public void Unlink()
        {
            FromPort = null;
            ToPort = null;
            Remove();
        }

        public override bool ContainsPoint(PointF p)
        {
            return false;
        }

        public override void Paint(Graphics g, GoView view)
        {
            if (fromPort == null || toPort == null)
                return;
            using (Pen pen = new Pen(Color.Black, 1))
            {
                if (ToArrow)
                    pen.CustomEndCap = new AdjustableArrowCap(4, 4);
                g.DrawLine(pen, fromPort.Center, toPort.Center);
            }
        }
    }
}

// Stand-in for Northwoods GoDiagram (Northwoods.Go), which no registry serves: the diagram object
// model that the sitemap editor (085) calls. Objects know their bounds, paint themselves with GDI+
// and tell their document when they change, so the view repaints.
using System;
using System.Drawing;

namespace Northwoods.Go
{
    public class GoObject
    {
        public const int NoSpot = 0, TopLeft = 2, TopCenter = 32, TopRight = 4, MiddleLeft = 256, Middle = 1,
            MiddleRight = 64, BottomLeft = 16, BottomCenter = 128, BottomRight = 8;
        public const int TopSide = 32, BottomSide = 128, LeftSide = 256, RightSide = 64;
        public const int ChangedBounds = 1001;
        public static readonly RectangleF NullRect = new RectangleF();

        private RectangleF bounds = new RectangleF(0, 0, 10, 10);
        private bool visible = true;
        private string toolTipText;

        public GoObject()
        {
            Selectable = Movable = Deletable = Copyable = Resizable = Reshapable = Printable = true;
        }

        public GoGroup Parent { get; internal set; }
        internal GoDocument OwnerDocument { get; set; }

        public GoDocument Document
        {
            get { return Parent != null ? Parent.Document : OwnerDocument; }
        }

        public GoObject TopLevelObject
        {
            get { return Parent == null ? this : Parent.TopLevelObject; }
        }

        public bool Selectable { get; set; }
        public bool Movable { get; set; }
        public bool Deletable { get; set; }
        public bool Copyable { get; set; }
        public bool Resizable { get; set; }
        public bool Reshapable { get; set; }
        public bool Printable { get; set; }
        public bool AutoRescales { get; set; }
        public bool Shadowed { get; set; }

        public bool Visible
        {
            get { return visible; }
            set { visible = value; Changed(ChangedBounds, 0, null, bounds, 0, null, bounds); }
        }

        /// <summary>Setting the bounds tells the object, its parent and the document.</summary>
        public virtual RectangleF Bounds
        {
            get { return bounds; }
            set
            {
                RectangleF old = bounds;
                if (old == value)
                    return;
                bounds = value;
                OnBoundsChanged(old);
                if (Parent != null)
                    Parent.ChildBoundsChanged(this, old);
                Changed(ChangedBounds, 0, null, old, 0, null, value);
            }
        }

        public PointF Position
        {
            get { return Bounds.Location; }
            set { Bounds = new RectangleF(value, Bounds.Size); }
        }

        public virtual PointF Location
        {
            get { return Position; }
            set { Position = value; }
        }

        public SizeF Size
        {
            get { return Bounds.Size; }
            set { Bounds = new RectangleF(Bounds.Location, value); }
        }

        public float Width
        {
            get { return Bounds.Width; }
            set { Size = new SizeF(value, Height); }
        }

        public float Height
        {
            get { return Bounds.Height; }
            set { Size = new SizeF(Width, value); }
        }

        public float Left { get { return Bounds.Left; } }
        public float Top { get { return Bounds.Top; } }
        public float Right { get { return Bounds.Right; } }
        public float Bottom { get { return Bounds.Bottom; } }

        public PointF Center
        {
            get { return new PointF(Bounds.X + Bounds.Width / 2, Bounds.Y + Bounds.Height / 2); }
        }

        /// <summary>Moves the object (and a group's children) by the offset.</summary>
        internal virtual void MoveBy(float dx, float dy)
        {
            RectangleF b = bounds;
            b.Offset(dx, dy);
            bounds = b;
        }

        internal void SetBoundsQuietly(RectangleF value)
        {
            bounds = value;
        }

        public virtual bool ContainsPoint(PointF p)
        {
            return Visible && Bounds.Contains(p);
        }

        public virtual void Paint(Graphics g, GoView view)
        {
        }

        public virtual bool CanSelect()
        {
            return Selectable && Visible;
        }

        public virtual bool OnEnterLeave(GoObject from, GoObject to, GoView view)
        {
            return false;
        }

        public virtual bool OnSelectionDropReject(GoObjectEventArgs evt, GoView view)
        {
            return false;
        }

        public virtual bool OnSelectionDropped(GoObjectEventArgs evt, GoView view)
        {
            return false;
        }

        public virtual IGoHandle CreateBoundingHandle()
        {
            GoHandle handle = new GoHandle();
            handle.Bounds = Bounds;
            return handle;
        }

        public virtual void AddSelectionHandles(GoSelection sel, GoObject selectedObj)
        {
            sel.AddHandle(this, CreateBoundingHandle());
        }

        public virtual void RemoveSelectionHandles(GoSelection sel)
        {
            sel.RemoveHandles(this);
        }

        public virtual string ToolTipText
        {
            get { return toolTipText; }
            set { toolTipText = value; }
        }

        public virtual string GetToolTip(GoView view)
        {
            return ToolTipText;
        }

        /// <summary>Starts text editing; only text objects edit.</summary>
        public virtual void DoBeginEdit(GoView view)
        {
        }

        protected virtual void OnBoundsChanged(RectangleF old)
        {
        }

        public virtual void Changed(int subhint, int oldI, object oldVal, RectangleF oldRect, int newI, object newVal, RectangleF newRect)
        {
            GoDocument doc = Document;
            if (doc != null)
                doc.OnChanged();
        }

        public void Remove()
        {
            if (Parent != null)
                Parent.Remove(this);
            else if (OwnerDocument != null)
                OwnerDocument.Remove(this);
        }

        public static RectangleF MakeRect(SizeF size)
        {
            return new RectangleF(PointF.Empty, size);
        }

        public static RectangleF MakeRect(PointF point)
        {
            return new RectangleF(point, SizeF.Empty);
        }
    }

    public interface IGoHandle
    {
        GoObject GoObject { get; }
        GoObject SelectedObject { get; set; }
    }

    /// <summary>A selection handle: a frame drawn around the selected object.</summary>
    public class GoHandle : GoShape, IGoHandle
    {
        public GoHandle()
        {
            Pen = new Pen(Color.DarkBlue, 2);
            Brush = null;
            Selectable = false;
        }

        public GoObject GoObject
        {
            get { return this; }
        }

        public GoObject SelectedObject { get; set; }
    }

    public enum GoInputState
    {
        Cancel, Start, Continue, Finish
    }

    public class GoObjectEventArgs : EventArgs
    {
        public GoObjectEventArgs(GoObject obj, PointF docPoint)
        {
            GoObject = obj;
            DocPoint = docPoint;
        }

        public GoObject GoObject { get; private set; }
        public PointF DocPoint { get; private set; }
        public GoInputState InputState { get; set; }
    }
}

// Stand-in for Northwoods GoDiagram (Northwoods.Go): groups, nodes with a list of texts, and sub-graphs.
// A group's bounds are the union of its children; moving a group moves its children.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;

namespace Northwoods.Go
{
    public interface IGoCollection : IEnumerable<GoObject>
    {
        int Count { get; }
        void Add(GoObject obj);
    }

    public class GoCollection : IGoCollection
    {
        private readonly List<GoObject> items = new List<GoObject>();

        public int Count { get { return items.Count; } }
        public void Add(GoObject obj) { items.Add(obj); }
        public IEnumerator<GoObject> GetEnumerator() { return items.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return items.GetEnumerator(); }
    }

    public class GoCopyDictionary : Dictionary<GoObject, GoObject>
    {
    }

    public class GoGroup : GoObject, IEnumerable<GoObject>
    {
        private readonly List<GoObject> children = new List<GoObject>();
        private bool inLayout;

        public bool Initializing { get; set; }

        public int Count { get { return children.Count; } }

        public GoObject this[int index] { get { return children[index]; } }

        public virtual void Add(GoObject obj)
        {
            Insert(children.Count, obj);
        }

        public void Insert(int index, GoObject obj)
        {
            if (obj.Parent != null)
                obj.Parent.Remove(obj);
            children.Insert(Math.Max(0, Math.Min(index, children.Count)), obj);
            obj.Parent = this;
            ChildBoundsChanged(obj, obj.Bounds);
        }

        /// <summary>Puts the object before the other one; before null means behind all children.</summary>
        public void InsertBefore(GoObject before, GoObject obj)
        {
            if (obj == null)
                return;
            if (obj.Parent == this)
                children.Remove(obj);
            int index = before == null ? 0 : Math.Max(0, children.IndexOf(before));
            Insert(index, obj);
        }

        public virtual bool Remove(GoObject obj)
        {
            if (!children.Remove(obj))
                return false;
            obj.Parent = null;
            ChildBoundsChanged(obj, obj.Bounds);
            return true;
        }

        public IEnumerator<GoObject> GetEnumerator() { return children.ToList().GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

        /// <summary>Moves the children with the group; only the position of a group is set from outside.</summary>
        public override RectangleF Bounds
        {
            get { return base.Bounds; }
            set
            {
                RectangleF old = base.Bounds;
                float dx = value.X - old.X, dy = value.Y - old.Y;
                if (children.Count == 0)
                {
                    base.Bounds = value;
                    return;
                }
                if (dx == 0 && dy == 0)
                    return;
                inLayout = true;
                foreach (GoObject child in children)
                    child.MoveBy(dx, dy);
                inLayout = false;
                RectangleF moved = old;
                moved.Offset(dx, dy);
                base.Bounds = moved;
            }
        }

        internal override void MoveBy(float dx, float dy)
        {
            foreach (GoObject child in children)
                child.MoveBy(dx, dy);
            base.MoveBy(dx, dy);
        }

        internal void ChildBoundsChanged(GoObject child, RectangleF old)
        {
            if (inLayout || Initializing)
                return;
            inLayout = true;
            try
            {
                OnChildBoundsChanged(child, old);
                LayoutChildren(child);
            }
            finally
            {
                inLayout = false;
            }
            RecomputeBounds();
        }

        protected virtual void OnChildBoundsChanged(GoObject child, RectangleF old)
        {
        }

        public virtual void LayoutChildren(GoObject childchanged)
        {
        }

        protected virtual RectangleF ComputeBounds()
        {
            RectangleF union = RectangleF.Empty;
            bool first = true;
            foreach (GoObject child in children)
            {
                if (!child.Visible || child is GoLink)
                    continue;
                union = first ? child.Bounds : RectangleF.Union(union, child.Bounds);
                first = false;
            }
            return first ? base.Bounds : union;
        }

        protected internal void RecomputeBounds()
        {
            RectangleF old = base.Bounds;
            RectangleF now = ComputeBounds();
            if (now == old)
                return;
            SetBoundsQuietly(now);
            OnBoundsChanged(old);
            if (Parent != null)
                Parent.ChildBoundsChanged(this, old);
            Changed(ChangedBounds, 0, null, old, 0, null, now);
        }

        protected virtual void CopyChildren(GoGroup newgroup, GoCopyDictionary env)
        {
            foreach (GoObject child in children)
                env[child] = child;
        }

        public override bool ContainsPoint(PointF p)
        {
            return Visible && base.Bounds.Contains(p);
        }

        /// <summary>The innermost child at the point, or null.</summary>
        public GoObject PickChild(PointF p)
        {
            for (int i = children.Count - 1; i >= 0; i--)
            {
                GoObject child = children[i];
                if (!child.ContainsPoint(p))
                    continue;
                GoGroup group = child as GoGroup;
                GoObject inner = group == null ? null : group.PickChild(p);
                return inner ?? child;
            }
            return null;
        }

        public override void Paint(Graphics g, GoView view)
        {
            if (!Visible)
                return;
            foreach (GoObject child in children)
                child.Paint(g, view);
        }
    }

    public class GoNode : GoGroup
    {
        public virtual string Text { get; set; }
    }

    /// <summary>The items of a multi-text node, stacked top to bottom.</summary>
    public class GoListGroup : GoGroup
    {
        public Pen LinePen { get; set; }
        public Pen BorderPen { get; set; }
        public int TopIndex { get; set; }
        public float ItemWidth { get; set; }

        public override void LayoutChildren(GoObject childchanged)
        {
            float y = Top;
            foreach (GoObject item in this)
            {
                if (!item.Visible)
                    continue;
                GoText text = item as GoText;
                float x = text != null && (text.Alignment == TopCenter || text.Alignment == Middle)
                    ? Left + (ItemWidth - item.Width) / 2 : Left;
                item.Position = new PointF(x, y);
                y += item.Height;
            }
        }

        protected override RectangleF ComputeBounds()
        {
            RectangleF union = base.ComputeBounds();
            return new RectangleF(Left, Top, Math.Max(ItemWidth, union.Right - Left), Math.Max(1, union.Bottom - Top));
        }
    }

    public class GoMultiTextNode : GoNode
    {
        public const int ChangedBackground = 2001;
        private readonly GoListGroup listGroup = new GoListGroup();
        private float itemWidth = 100;

        public GoMultiTextNode()
        {
            Add(listGroup);
        }

        public GoListGroup ListGroup { get { return listGroup; } }

        public float ItemWidth
        {
            get { return itemWidth; }
            set { itemWidth = value; listGroup.ItemWidth = value; listGroup.RecomputeBounds(); }
        }

        public SizeF Corner { get; set; }
        public Brush Brush { get; set; }
        public Pen BorderPen { get; set; }

        public int ItemCount { get { return listGroup.Count; } }

        /// <summary>The text of the first item.</summary>
        public override string Text
        {
            get { return listGroup.Count > 0 && listGroup[0] is GoText ? ((GoText)listGroup[0]).Text : string.Empty; }
            set { if (listGroup.Count > 0 && listGroup[0] is GoText) ((GoText)listGroup[0]).Text = value; }
        }

        public virtual void AddItem(GoObject item, GoObject leftPort, GoObject rightPort)
        {
            listGroup.Add(item);
        }

        public virtual GoText CreateText(string s, int i)
        {
            GoText text = new GoText();
            text.Selectable = false;
            text.Text = s;
            return text;
        }

        public virtual GoText AddString(string s)
        {
            GoText text = CreateText(s, ItemCount);
            AddItem(text, null, null);
            return text;
        }

        public override void Paint(Graphics g, GoView view)
        {
            base.Paint(g, view);
            if (Visible && BorderPen != null)
                using (GraphicsPath path = GoRoundedRectangle.RoundedPath(listGroup.Bounds, Corner))
                    g.DrawPath(BorderPen, path);
        }
    }

    public enum GoCollapsibleHandleStyle
    {
        PlusMinus, TriangleUp, TriangleDown
    }

    public class GoSubGraphHandle : GoShape
    {
        public GoCollapsibleHandleStyle Style { get; set; }
        public bool Bordered { get; set; }
    }

    /// <summary>A group of nodes drawn as a box with a label above its members.</summary>
    public class GoSubGraph : GoNode
    {
        private readonly GoText label = new GoText();
        private readonly GoSubGraphHandle handle = new GoSubGraphHandle();
        private bool expanded = true;

        public GoSubGraph()
        {
            label.Selectable = false;
            handle.Visible = false;
            Add(label);
            Add(handle);
        }

        public GoText Label { get { return label; } }
        public GoSubGraphHandle Handle { get { return handle; } }

        public override string Text
        {
            get { return label.Text; }
            set { label.Text = value; }
        }

        public bool Collapsible { get; set; }
        public SizeF Corner { get; set; }
        public SizeF CollapsedCorner { get; set; }
        public SizeF TopLeftMargin { get; set; }
        public SizeF BottomRightMargin { get; set; }
        public bool PickableBackground { get; set; }
        public int LabelSpot { get; set; }
        public Pen BorderPen { get; set; }
        public Color BackgroundColor { get; set; }
        public bool IsExpanded { get { return expanded; } }

        public void Collapse()
        {
            PrepareCollapse();
            expanded = false;
        }

        public void Expand()
        {
            expanded = true;
            FinishExpand(Position);
        }

        protected virtual void PrepareCollapse()
        {
        }

        protected virtual void FinishExpand(PointF hpos)
        {
        }

        /// <summary>The label stands above the members, at their left edge.</summary>
        public override void LayoutChildren(GoObject childchanged)
        {
            RectangleF members = MembersBounds();
            if (!members.IsEmpty)
                label.Position = new PointF(members.Left, members.Top - label.Height);
        }

        private RectangleF MembersBounds()
        {
            RectangleF union = RectangleF.Empty;
            bool first = true;
            foreach (GoObject child in this)
            {
                if (child == label || child == handle || !child.Visible || child is GoLink)
                    continue;
                union = first ? child.Bounds : RectangleF.Union(union, child.Bounds);
                first = false;
            }
            return union;
        }

        protected override RectangleF ComputeBounds()
        {
            RectangleF r = base.ComputeBounds();
            return new RectangleF(r.X - TopLeftMargin.Width, r.Y - TopLeftMargin.Height,
                r.Width + TopLeftMargin.Width + BottomRightMargin.Width, r.Height + TopLeftMargin.Height + BottomRightMargin.Height);
        }

        public override bool ContainsPoint(PointF p)
        {
            return Visible && PickableBackground && Bounds.Contains(p);
        }

        public override void Paint(Graphics g, GoView view)
        {
            if (!Visible)
                return;
            using (GraphicsPath path = GoRoundedRectangle.RoundedPath(Bounds, Corner))
            {
                using (Brush back = new SolidBrush(BackgroundColor))
                    g.FillPath(back, path);
                if (BorderPen != null)
                    g.DrawPath(BorderPen, path);
            }
            base.Paint(g, view);
        }
    }
}

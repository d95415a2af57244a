// Stand-in for Northwoods GoDiagram (Northwoods.Go): the document of diagram objects, the selection,
// and the view: a WinForms control that paints the document, selects and drags objects with the
// mouse, accepts drops and prints.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Windows.Forms;

namespace Northwoods.Go
{
    public class GoDocument : IEnumerable<GoObject>
    {
        private readonly List<GoObject> objects = new List<GoObject>();

        public event EventHandler Changed;

        public void Add(GoObject obj)
        {
            if (obj.Parent != null)
                obj.Parent.Remove(obj);
            objects.Add(obj);
            obj.OwnerDocument = this;
            OnChanged();
        }

        public void Remove(GoObject obj)
        {
            if (obj.Parent != null)
                obj.Parent.Remove(obj);
            else if (objects.Remove(obj))
                obj.OwnerDocument = null;
            OnChanged();
        }

        public void Clear()
        {
            foreach (GoObject obj in objects)
                obj.OwnerDocument = null;
            objects.Clear();
            OnChanged();
        }

        public int Count { get { return objects.Count; } }

        public void StartTransaction()
        {
        }

        public void FinishTransaction(string name)
        {
            OnChanged();
        }

        internal void OnChanged()
        {
            if (Changed != null)
                Changed(this, EventArgs.Empty);
        }

        public IEnumerator<GoObject> GetEnumerator() { return objects.ToList().GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class GoSelection : IEnumerable<GoObject>
    {
        private readonly List<GoObject> objects = new List<GoObject>();
        private readonly Dictionary<GoObject, IGoHandle> handles = new Dictionary<GoObject, IGoHandle>();
        private readonly GoView view;

        public GoSelection(GoView view)
        {
            this.view = view;
        }

        public GoObject Primary { get { return objects.Count > 0 ? objects[0] : null; } }
        public GoObject First { get { return Primary; } }
        public int Count { get { return objects.Count; } }
        public bool Contains(GoObject obj) { return objects.Contains(obj); }

        public void Add(GoObject obj)
        {
            if (obj == null || objects.Contains(obj))
                return;
            objects.Add(obj);
            obj.AddSelectionHandles(this, obj);
            if (view != null)
                view.OnObjectGotSelection(obj);
        }

        public void Remove(GoObject obj)
        {
            if (!objects.Remove(obj))
                return;
            obj.RemoveSelectionHandles(this);
            if (view != null)
                view.OnObjectLostSelection(obj);
        }

        public void Clear()
        {
            foreach (GoObject obj in objects.ToArray())
                Remove(obj);
        }

        /// <summary>Makes the object the only selected one.</summary>
        public void Select(GoObject obj)
        {
            if (objects.Count == 1 && objects[0] == obj)
                return;
            Clear();
            Add(obj);
        }

        public void AddHandle(GoObject obj, IGoHandle handle)
        {
            handle.SelectedObject = obj;
            handles[obj] = handle;
            if (view != null)
                view.Invalidate();
        }

        public void RemoveHandles(GoObject obj)
        {
            handles.Remove(obj);
            if (view != null)
                view.Invalidate();
        }

        internal void PaintHandles(Graphics g)
        {
            foreach (KeyValuePair<GoObject, IGoHandle> pair in handles)
            {
                pair.Value.GoObject.Bounds = pair.Key.Bounds;
                pair.Value.GoObject.Paint(g, view);
            }
        }

        public IEnumerator<GoObject> GetEnumerator() { return objects.ToList().GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public delegate void GoObjectEventHandler(object sender, GoObjectEventArgs e);

    public class GoInputEventArgs : EventArgs
    {
        public GoInputEventArgs(PointF docPoint, Point viewPoint)
        {
            DocPoint = docPoint;
            ViewPoint = viewPoint;
        }

        public PointF DocPoint { get; private set; }
        public Point ViewPoint { get; private set; }
    }

    public delegate void GoInputEventHandler(object sender, GoInputEventArgs e);

    public class GoView : Control
    {
        private GoDocument document = new GoDocument();
        private readonly GoSelection selection;
        private float docScale = 1;
        private GoObject hover;
        private GoObject dragged;
        private PointF dragStart, dragLast;
        private bool dragMoved;

        public static string VersionName { get; set; }

        public GoView()
        {
            selection = new GoSelection(this);
            document.Changed += document_Changed;
            AllowDrop = true;
            DoubleBuffered = true;
            BackColor = Color.White;
            PrintScale = 1;
        }

        public event GoObjectEventHandler ObjectSingleClicked;
        public event GoObjectEventHandler ObjectDoubleClicked;
        public event GoObjectEventHandler ObjectContextClicked;
        public event GoObjectEventHandler ObjectGotSelection;
        public event GoObjectEventHandler ObjectLostSelection;
        public event GoObjectEventHandler SelectionMoved;
        public event GoInputEventHandler BackgroundSingleClicked;
        public event GoInputEventHandler BackgroundContextClicked;
        public event GoInputEventHandler BackgroundDoubleClicked;

        public GoDocument Document
        {
            get { return document; }
            set
            {
                document.Changed -= document_Changed;
                document = value;
                document.Changed += document_Changed;
                Invalidate();
            }
        }

        private void document_Changed(object sender, EventArgs e)
        {
            Invalidate();
        }

        public GoSelection Selection { get { return selection; } }

        public float DocScale
        {
            get { return docScale; }
            set { docScale = value <= 0 ? 1 : value; Invalidate(); }
        }

        public float PrintScale { get; set; }

        /// <summary>The area that the document's objects cover, from the origin.</summary>
        public RectangleF DocExtent
        {
            get
            {
                RectangleF extent = new RectangleF(0, 0, Width / docScale, Height / docScale);
                foreach (GoObject obj in document)
                    if (obj.Visible)
                        extent = RectangleF.Union(extent, obj.Bounds);
                return extent;
            }
        }

        public SizeF PrintDocumentSize
        {
            get { return DocExtent.Size; }
        }

        public PointF ConvertViewToDoc(Point p)
        {
            return new PointF(p.X / docScale, p.Y / docScale);
        }

        public Point ConvertDocToView(PointF p)
        {
            return new Point((int)(p.X * docScale), (int)(p.Y * docScale));
        }

        /// <summary>The selectable object at the document point: the innermost hit, else its nearest selectable parent.</summary>
        public GoObject PickObject(PointF p)
        {
            foreach (GoObject top in document.Reverse())
            {
                if (!top.ContainsPoint(p))
                    continue;
                GoGroup group = top as GoGroup;
                GoObject hit = (group == null ? null : group.PickChild(p)) ?? top;
                for (GoObject o = hit; o != null; o = o.Parent)
                    if (o.CanSelect())
                        return o;
            }
            return null;
        }

        protected virtual void PaintPaperColor(Graphics g, RectangleF r)
        {
            using (Brush b = new SolidBrush(BackColor))
                g.FillRectangle(b, r);
        }

        protected virtual void PaintBackgroundDecoration(Graphics g, RectangleF clipRect)
        {
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            PaintDocument(e.Graphics, docScale, new RectangleF(0, 0, Width / docScale, Height / docScale));
            base.OnPaint(e);
        }

        private void PaintDocument(Graphics g, float scale, RectangleF clip)
        {
            g.ScaleTransform(scale, scale);
            PaintPaperColor(g, clip);
            PaintBackgroundDecoration(g, clip);
            foreach (GoObject obj in document)
                obj.Paint(g, this);
            selection.PaintHandles(g);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            Focus();
            PointF p = ConvertViewToDoc(e.Location);
            GoObject obj = PickObject(p);
            if (e.Button == MouseButtons.Right)
            {
                if (obj != null)
                {
                    selection.Select(obj);
                    Raise(ObjectContextClicked, obj, p);
                }
                else if (BackgroundContextClicked != null)
                    BackgroundContextClicked(this, new GoInputEventArgs(p, e.Location));
                return;
            }
            if (obj == null)
            {
                selection.Clear();
                if (BackgroundSingleClicked != null)
                    BackgroundSingleClicked(this, new GoInputEventArgs(p, e.Location));
                return;
            }
            selection.Select(obj);
            Raise(ObjectSingleClicked, obj, p);
            if (obj.Movable)
            {
                dragged = obj;
                dragStart = dragLast = p;
                dragMoved = false;
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            PointF p = ConvertViewToDoc(e.Location);
            if (dragged != null)
            {
                dragged.Position = new PointF(dragged.Left + p.X - dragLast.X, dragged.Top + p.Y - dragLast.Y);
                dragLast = p;
                dragMoved = true;
                return;
            }
            GoObject now = PickObject(p);
            if (now != hover)
            {
                GoObject old = hover;
                hover = now;
                if (old != null)
                    old.OnEnterLeave(old, now, this);
                if (now != null)
                    now.OnEnterLeave(old, now, this);
                Invalidate();
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            GoObject obj = dragged;
            dragged = null;
            if (obj != null && dragMoved)
                MoveSelection(obj, ConvertViewToDoc(e.Location));
        }

        /// <summary>Ends a drag of the selection at the document point: tells the object and the listeners.</summary>
        public void MoveSelection(GoObject obj, PointF docPoint)
        {
            GoObjectEventArgs args = new GoObjectEventArgs(obj, docPoint);
            obj.OnSelectionDropped(args, this);
            if (SelectionMoved != null)
                SelectionMoved(this, args);
            Invalidate();
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            PointF p = ConvertViewToDoc(e.Location);
            GoObject obj = PickObject(p);
            if (obj != null)
                Raise(ObjectDoubleClicked, obj, p);
            else if (BackgroundDoubleClicked != null)
                BackgroundDoubleClicked(this, new GoInputEventArgs(p, e.Location));
        }

        private void Raise(GoObjectEventHandler handler, GoObject obj, PointF p)
        {
            if (handler != null)
                handler(this, new GoObjectEventArgs(obj, p));
        }

        internal void OnObjectGotSelection(GoObject obj)
        {
            Raise(ObjectGotSelection, obj, obj.Center);
        }

        internal void OnObjectLostSelection(GoObject obj)
        {
            Raise(ObjectLostSelection, obj, obj.Center);
        }

        protected override void OnDragEnter(DragEventArgs drgevent)
        {
            base.OnDragEnter(drgevent);
            drgevent.Effect = DragDropEffects.Copy;
        }

        protected override void OnDragDrop(DragEventArgs drgevent)
        {
            base.OnDragDrop(drgevent);
            DoExternalDrop(drgevent);
        }

        /// <summary>Handles data dropped from another control; the view itself adds nothing.</summary>
        protected virtual IGoCollection DoExternalDrop(DragEventArgs evt)
        {
            return new GoCollection();
        }

        /// <summary>Edits the text with a text box over it; the text takes the box's text when it loses the focus.</summary>
        internal void EditText(GoText text)
        {
            TextBox box = new TextBox();
            box.Multiline = true;
            box.Text = text.Text;
            Point at = ConvertDocToView(text.Position);
            box.SetBounds(at.X, at.Y, Math.Max(80, (int)(text.Width * docScale)), Math.Max(20, (int)(text.Height * docScale)));
            box.Leave += delegate
            {
                text.Text = box.Text;
                Controls.Remove(box);
                box.Dispose();
            };
            Controls.Add(box);
            box.Focus();
        }

        public void PrintPreview()
        {
            using (PrintDocument pd = CreatePrintDocument())
                PrintPreviewShowDialog(pd);
        }

        public void Print()
        {
            using (PrintDocument pd = CreatePrintDocument())
                if (PrintShowDialog(pd) == DialogResult.OK)
                    pd.Print();
        }

        private PrintDocument CreatePrintDocument()
        {
            PrintDocument pd = new PrintDocument();
            pd.PrintPage += delegate(object sender, PrintPageEventArgs e)
            {
                e.Graphics.TranslateTransform(e.MarginBounds.Left, e.MarginBounds.Top);
                PaintDocument(e.Graphics, PrintScale, DocExtent);
            };
            return pd;
        }

        protected virtual DialogResult PrintShowDialog(PrintDocument pd)
        {
            using (PrintDialog dialog = new PrintDialog())
            {
                dialog.Document = pd;
                return dialog.ShowDialog();
            }
        }

        protected virtual void PrintPreviewShowDialog(PrintDocument pd)
        {
            using (PrintPreviewDialog dialog = new PrintPreviewDialog())
            {
                dialog.Document = pd;
                dialog.ShowDialog();
            }
        }
    }
}

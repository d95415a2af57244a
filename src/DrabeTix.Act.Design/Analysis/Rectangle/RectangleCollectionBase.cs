/*
 * Acts as the inner node of a rectangle tree: it holds child IRectangle nodes and passes count
 * resets, selection, point hit-tests and area queries down to them. Its own Selected, ToolTipText
 * and State carry no value, and its selection is read back as the sum of its children's
 * SelectionCount. Subclasses override Result, Reference, IsSelected and AddDocument, and use
 * DocumentResultClass to label a document by its prime category.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using DrabeTix.Act.Engine;
using DrabeTix.Act.Core;

namespace DrabeTix.Act.Design.Analysis.Rectangle
{
    public class RectangleCollectionBase : IRectangle
    {
        private int count = 0;
        private float percent;
        private RectangleF rectangle;
        /// <summary>
        /// Starts empty rather than null, so the loops below run zero times on a fresh node; any
        /// list assigned through the setter must also be non-null for those loops.
        /// </summary>
        private List<IRectangle> subRectangles = new List<IRectangle>();
        public RectangleCollectionBase()
        {
        }
        #region IRectangle Members

        public int Count
        {
            get
            {
                return this.count;
            }
            set
            {
                this.count = value;
                // A zero count cascades: each child is set to zero, and children that are
                // themselves collections repeat this, so the whole subtree resets. Nonzero values
                // change only this node.
                if (this.count == 0)
                {
                    foreach (IRectangle r in this.subRectangles)
                    {
                        r.Count = 0;
                    }
                }
            }
        }
        public float Percent
        {
            get
            {
                return this.percent;
            }
            set
            {
                this.percent = value;
            }
        }
        public RectangleF Rectangle
        {
            get
            {
                return this.rectangle;
            }
            set
            {
                this.rectangle = value;
            }
        }
        public List<IRectangle> SubRectangles
        {
            get
            {
                return this.subRectangles;
            }
            set
            {
                this.subRectangles = value;
            }
        }
        public bool Selected
        {
            get
            {
                return false;
            }
            set
            {
                foreach (IRectangle r in this.subRectangles)
                {
                    r.Selected = value;
                }
            }
        }

        public int SelectionCount
        {
            get
            {
                // Sums the children recursively, e.g. a node over two selected leaves with counts
                // 3 and 5 and one unselected leaf reports 8, since its own Selected getter always
                // reads false.
                int count = 0;
                foreach (IRectangle r in this.subRectangles)
                {
                    count += r.SelectionCount;
                }
                return count;
            }
        }

        public string ToolTipText
        {
            get
            {
                return null;
            }
        }

        public State State
        {
            get
            {
                return 0;
            }
            set
            {

            }
        }

        public virtual string Result
        {
            get
            {
                return null;
            }
            set
            {

            }
        }
        public virtual string Reference
        {
            get
            {
                return null;
            }
            set
            {

            }
        }

        public virtual bool IsSelected(DocumentResult documentResult, State state)
        {
            return false;
        }

        public virtual void AddDocument(DocumentResult documentResult, State state)
        {

        }

        protected static string DocumentResultClass(DocumentResult documentResult)
        {
            // A document with no classification results is labelled with the literal "not
            // classified", which the state tooltips test for; otherwise the prime result's
            // category name is used.
            if (documentResult.ClassificationResults.Count == 0)
            {
                return "not classified";
            }
            return documentResult.PrimeResult.CategoryName;
        }

        public IRectangle RectangleToPoint(PointF point)
        {
            // Returns the hit from the first child, in list order, whose bounds contain the point;
            // this node's own bounds are not checked, and null means no child contains the point.
            foreach (IRectangle r in this.subRectangles)
            {
                if (r.Rectangle.Contains(point))
                {
                    return r.RectangleToPoint(point);
                }
            }
            return null;
        }

        public void RectanglesToRectangle(RectangleF rectangle, List<IRectangle> rectangles)
        {
            // Prunes the whole subtree when the query area misses this node's bounds, so a node's
            // rectangle must enclose its children's for the result to be complete.
            if (!rectangle.IntersectsWith(this.rectangle))
            {
                return;
            }
            foreach (IRectangle r in this.subRectangles)
            {
                r.RectanglesToRectangle(rectangle, rectangles);
            }
        }

        #endregion
    }
}

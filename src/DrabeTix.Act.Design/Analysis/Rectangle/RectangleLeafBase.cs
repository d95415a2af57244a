/*
 * Represents a leaf of the rectangle tree, holding a document count, a percent, its bounds, a
 * selection flag and a reference to its parent node. Hit-tests and area queries return the leaf
 * itself, and its SelectionCount is what collections sum. State, ToolTipText, Result and Reference
 * do nothing here and are overridden by the state-based subclasses.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using DrabeTix.Act.Engine;

namespace DrabeTix.Act.Design.Analysis.Rectangle
{
    public class RectangleLeafBase : IRectangle
    {
        private int count = 0;
        private float percent;
        private RectangleF rectangle;
        private bool selected = false;
        /// <summary>
        /// Assigned by whoever builds the tree; the tooltip subclasses divide this leaf's Count by
        /// the parent's Count, so it must be set before a tooltip is read.
        /// </summary>
        private IRectangle parent;

        public RectangleLeafBase()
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
                // Leaves return null instead of an empty list, so callers must check for null
                // before iterating.
                return null;
            }
        }
        public IRectangle RectangleToPoint(PointF point)
        {
            // RectangleF.Contains includes the left and top edges but excludes the right and
            // bottom ones, so a point on a shared border hits only the leaf to its right or below.
            if (this.rectangle.Contains(point))
            {
                return this;
            }
            return null;
        }
        public void RectanglesToRectangle(RectangleF rectangle, List<IRectangle> rectangles)
        {
            // RectangleF.IntersectsWith needs a real overlap, so a leaf that only shares an edge
            // with the query area is not added; a matching leaf is appended once to the caller's
            // list.
            if (rectangle.IntersectsWith(this.rectangle))
            {
                rectangles.Add(this);
            }
        }
        public bool Selected
        {
            get
            {
                return this.selected;
            }
            set
            {
                this.selected = value;
            }
        }
        public int SelectionCount
        {
            get
            {
                // A selected leaf contributes its whole document count, e.g. a selected leaf with
                // Count 4 reports 4, and an unselected one reports 0.
                if (!this.Selected)
                {
                    return 0;
                }
                else
                {
                    return this.count;
                }
            }
        }

        public virtual string ToolTipText
        {
            get
            {
                return null;
            }
        }

        public virtual State State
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
        #endregion


        #region IRectangle Members


        public IRectangle Parent
        {
            get
            {
                return this.parent;
            }
            set
            {
                this.parent = value;
            }
        }

        #endregion
    }
}

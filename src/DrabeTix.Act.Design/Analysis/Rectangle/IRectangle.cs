/*
 * Defines a node in a tree of rectangles used for hit-testing and area queries. Each node carries
 * a document count, a percent, its bounds, a selection flag, tooltip text and a state, and may
 * have child nodes.
 */
using System.Collections.Generic;
using System.Drawing;
using DrabeTix.Act.Engine;

namespace DrabeTix.Act.Design.Analysis.Rectangle
{
    public interface IRectangle
    {
        int Count { get; set; }
        float Percent { get; set; }
        RectangleF Rectangle { get; set; }
        int SelectionCount { get; }
        List<IRectangle> SubRectangles { get; }
        IRectangle RectangleToPoint(PointF point);
        void RectanglesToRectangle(RectangleF rectangle, List<IRectangle> rectangles);
        bool Selected { get; set; }
        string ToolTipText { get; }
        State State { get; set; }

    }
}

using System;

namespace DrabeTix.Algorithms.TextSorter;

/// <summary>
/// Geometry handling of rectangles
/// </summary>
public class Box
{
    /// <summary>
    /// Size fields count pixels, while Right and Bottom are derived from them as inclusive edges.
    /// </summary>
    private int left, top, width, height;
    private int pageIndex;

    #region Constructors

    /// <summary>
    /// Default constructor
    /// </summary>
    public Box()
    {
        Clear();
    }

    /// <summary>
    /// Constructor with initialisation
    /// </summary>
    /// <param name="left"></param>
    /// <param name="top"></param>
    /// <param name="width"></param>
    /// <param name="height"></param>
    /// <param name="pageIndex"></param>
    public Box(int left, int top, int width, int height, int pageIndex)
    {
        this.left = left;
        this.top = top;
        this.width = width;
        this.height = height;
        this.pageIndex = pageIndex;
    }

    #endregion

    #region Properties

    public int Left
    {
        get => left;
        set => left = value;
    }

    /// <summary>
    /// This is an inclusive edge: left 10 with width 5 gives Right 14, not 15. SetBottomRightCorner
    /// adds the 1 back, so setting and reading a corner round-trips.
    /// </summary>
    public int Right => left + width - 1;

    public int Top
    {
        get => top;
        set => top = value;
    }

    public int Bottom => top + height - 1;

    public int Width
    {
        get => width;
        set => width = value;
    }

    public int Height
    {
        get => height;
        set => height = value;
    }

    public int PageIndex
    {
        get => pageIndex;
        set => pageIndex = value;
    }

    #endregion

    #region Check functions

    /// <summary>
    /// Sets this Box object into an inactive state
    /// </summary>
    public void Clear()
    {
        // The -1 position and zero size make HasGeometry false, so a later UpdateGeometry copies
        // the other box's geometry instead of merging with it.
        left = top = -1;
        height = width = 0;
        pageIndex = -1;
    }

    /// <summary>
    /// Generates a independent deep copy of this Box object
    /// </summary>
    /// <returns>A complete independent copy</returns>
    public Box Clone()
    {
        // All fields are value types, so the memberwise copy shares no state with this box.
        return (Box)MemberwiseClone();
    }

    /// <summary>
    /// Rotate this box around origin with specified angle
    /// </summary>
    /// <param name="angle"></param>
    public void Rotate(double angle)
    {
        // Both corners are read before either setter runs, because setting the top-left corner
        // changes Right and Bottom. The top-left corner must also be set first, since
        // SetBottomRightCorner measures width and height from the new left and top. A rotation
        // that swaps the corners' order leaves width or height at zero or below, and HasGeometry
        // then reports no geometry.
        var topLeft = CoordHelper.RotatePoint(GetTopLeftCorner(), angle);
        var bottomRight = CoordHelper.RotatePoint(GetBottomRightCorner(), angle);
        SetTopLeftCorner(topLeft);
        SetBottomRightCorner(bottomRight);
    }

    /// <summary>
    /// Get Point object which contains the left top corner of this box
    /// </summary>
    /// <returns>Coordinates of left top corner</returns>
    public System.Drawing.Point GetTopLeftCorner()
    {
        return new System.Drawing.Point(left, top);
    }

    /// <summary>
    /// Set the left top corner of this box
    /// </summary>
    /// <param name="topLeft"></param>
    public void SetTopLeftCorner(System.Drawing.Point topLeft)
    {
        left = topLeft.X;
        top = topLeft.Y;
    }


    /// <summary>
    /// Get Point object which contains the right bottom corner of this box
    /// </summary>
    /// <returns>Coordinates of right bottom corner</returns>
    public System.Drawing.Point GetBottomRightCorner()
    {
        return new System.Drawing.Point(Right, Bottom);
    }

    /// <summary>
    /// Set the bottom right corner of this box
    /// </summary>
    /// <param name="bottomRight"></param>
    public void SetBottomRightCorner(System.Drawing.Point bottomRight)
    {
        width = bottomRight.X - left + 1;
        height = bottomRight.Y - top + 1;
    }

    /// <summary>
    /// Updates this geometry to include other's geometry in its bounds.We preserve our
    /// pageIndex. Caller should update other's index also so it remains correct.
    /// </summary>
    /// <param name="other"></param>
    public void UpdateGeometry(Box other)
    {
        // A box without geometry leaves this one unchanged. PageIndex is never copied, not even in
        // the copy branch.
        if (other.HasGeometry())
        {
            if (HasGeometry())
            {
                // These are exclusive edges, unlike Right and Bottom. Both far edges are taken
                // before left and top move, because width and height are then measured from the
                // new origin. Example: (0,0,10,10) merged with (5,5,10,10) gives (0,0,15,15).
                int oldRight = left + width;
                int oldBottom = top + height;
                int otherRight = other.left + other.width;
                int otherBottom = other.top + other.height;
                int right = oldRight > otherRight ? oldRight : otherRight;
                int bottom = oldBottom > otherBottom ? oldBottom : otherBottom;

                if (other.left < left) left = other.left;
                if (other.top < top) top = other.top;
                width = right - left;
                height = bottom - top;
            }
            else
            {
                left = other.left;
                top = other.top;
                width = other.width;
                height = other.height;
            }
        }
    }

    /// <summary>
    /// Compare the vertical dimensions of this Box with another box and
    /// return a number reflecting their vertical relationship:
    /// if == 0, they are perfectly aligned
    /// if &gt; 0, this is above the other box
    /// if &lt; 0, this is below the other box
    /// The absolute value of the number indicates the degree of the overlap.
    /// </summary>
    /// <param name="compBox"></param>
    /// <param name="fast"></param>
    /// <returns>Upper/lower position and overlap</returns>
    public double GetVerticalRelation(Box compBox, bool fast)
    {
        // Fast mode returns ±1 for boxes that do not overlap vertically and skips the overlap
        // measure.
        if (fast)
        {
            if (compBox.Top > Bottom)
                return 1.0;
            if (top > compBox.Bottom)
                return -1.0;
        }

        // Top positions difference
        double diffTop = top - compBox.Top;
        // Total difference 
        double diff = diffTop + height - compBox.Height;

        // this -> other
        double posBox1 = -diffTop / height;
        // Clamping keeps the square-root arguments non-negative. Because diffTop has a single
        // sign, at most one of the two products is non-zero.
        if (posBox1 < 0.0) posBox1 = 0.0;
        // this <- other
        double posBox2 = diffTop / compBox.Height;
        if (posBox2 < 0.0) posBox2 = 0.0;

        // this -> other
        double negBox1 = -diff / compBox.Height;
        if (negBox1 < 0.0) negBox1 = 0.0;
        // this <- other
        double negBox2 = diff / height;
        if (negBox2 < 0.0) negBox2 = 0.0;

        // Example: this box has top 0 and height 10, the other has top 5 and height 10. Then
        // diffTop is -5, diff is -5, posBox1 and negBox1 are both 0.5, and the result is 0.5,
        // meaning this box is above.
        double total = (Math.Sqrt(posBox1 * negBox1) - Math.Sqrt(posBox2 * negBox2));

        return total;
    }

    /// <summary>
    /// Compare the horizontal dimensions of this Box with another box and
    /// return an integer number reflecting the difference of the horizontal center positions:
    /// </summary>
    /// <param name="boxComp"></param>
    /// <returns></returns>
    public int GetHorizontalPosDiff(Box boxComp)
    {
        // Integer division truncates: width 5 puts the centre at left + 2.
        return (left + width / 2) - (boxComp.left + boxComp.width / 2);
    }

    /// <summary>
    /// Compare the horizontal dimensions of this Box with another box and
    /// return an integer number reflecting the horizontal gap between them (0 if they overlap):
    /// </summary>
    /// <param name="boxComp"></param>
    /// <returns></returns>
    public int GetHorizontalPosDiff2(Box boxComp)
    {
        // Right edges are exclusive here, so boxes that just touch give 0. Positive means this box
        // lies to the right of boxComp, negative to the left. Example: boxComp at left 0 with
        // width 10 and this box at left 15 gives 5.
        int diff = left - boxComp.left - boxComp.width;
        if (diff > 0) return diff;
        else
        {
            diff = boxComp.left - left - width;
            if (diff > 0) return -diff;
            else return 0;
        }
    }

    /// <summary>
    /// Check if this Box has valid geometry.
    /// </summary>
    /// <returns>True if width&gt;0 and height&gt;0</returns>
    public bool HasGeometry()
    {
        return width > 0 && height > 0;
    }

    /// <summary>
    /// Get horizontal center
    /// </summary>
    /// <returns></returns>
    public int GetHorizontalCenter()
    {
        return left + width / 2;
    }

    /// <summary>
    /// Get vertical center
    /// </summary>
    /// <returns></returns>
    public int GetVerticalCenter()
    {
        return top + height / 2;
    }

    #endregion
}

using System;

namespace ZENRATOR.Table
{
    /// <summary>
    /// This structure describes rectangle in a document structure by
    /// left-up corner, width and height.
    /// </summary>
    public class Rectangle
    {
        /// <summary>
        /// Create rectangle description by coordinates and sizes
        /// </summary>
        /// <param name="left">Left side</param>
        /// <param name="top">Top side</param>
        /// <param name="width">Width</param>
        /// <param name="height">Height</param>
        public Rectangle(int left, int top, int width, int height)
        {
            Left = left;
            Top = top;
            Width = width;
            Height = height;
        }

        public Rectangle(Rectangle rect) : this(rect.Left, rect.Top, rect.Width, rect.Height)
        {
            
        }

        public static Rectangle Construct(int left, int top, int width, int height)
        {
            return new Rectangle(left, top, width, height);
        }

        /// <summary>
        /// Left coordinate
        /// </summary>
        public int Left { get; private set; }

        /// <summary>
        /// Top coordinate
        /// </summary>
        public int Top { get; private set; }

        /// <summary>
        /// Width of a rectangle
        /// </summary>
        public int Width { get; private set; }

        /// <summary>
        /// Height of a rectangle
        /// </summary>
        public int Height { get; private set; }

        /// <summary>
        /// Right coordinate
        /// </summary>
        public int Right
        {
            get{ return this.Left + Width; }
        }

        /// <summary>
        /// Bottom coordinate
        /// </summary>
        public int Bottom
        {
            get { return this.Top + Height; }
        }

        public int HorCenter
        {
            get
            {
                return Left + Width / 2;
            }
        }

        public int VerCenter
        {
            get
            {
                return Top + Height / 2;
            }
        }

        /// <summary>
        /// Empties rectangles have all coordinates = 0
        /// </summary>
        public bool IsEmpty
        {
            // Only the all-zero rectangle counts as empty; a zero-size rectangle at another
            // position does not.
            get { return Height == 0 && Width == 0 && Left == 0 && Top == 0; }
        }

        /// <summary>
        /// Get reference to an empty rectangle
        /// </summary>
        public static Rectangle Empty
        {
            get { return new Rectangle(0, 0, 0, 0); }
        }

        /// <summary>
        /// Check for the equality of given object and this rectangle
        /// </summary>
        /// <param name="obj">Rectangle</param>
        /// <returns>True if this object is equal to the given one</returns>
        public override bool Equals(object obj)
        {
            if (!(obj is Rectangle))
            {
                return false;
            }
            var rect = (Rectangle)obj;
            return rect.Left == Left && rect.Top == Top && rect.Width == Width && rect.Height == Height;
        }

        public override int GetHashCode()
        {

            int hash;

            hash = Left;

            // Each field is rotated by a different amount before the XOR, so permuted values such
            // as (1,2) and (2,1) hash differently.
            hash = unchecked(hash ^ ((Top << 13) | (int)((uint)Top >> 19)));
            hash = unchecked(hash ^ ((Width << 26) | (int)((uint)Width >> 6)));
            hash = unchecked(hash ^ ((Height << 7) | (int)((uint)Height >> 25)));
            return hash;
        }

        /// <summary>
        /// Check for the equality of given rectangles
        /// </summary>
        /// <param name="left">Left rectangle</param>
        /// <param name="right">Right rectangle</param>
        /// <returns>True if given rectangles are the same</returns>
        public static bool operator ==(Rectangle left, Rectangle right)
        {
            // Two null references are equal; a null and a non-null reference are not.
            if (ReferenceEquals(left, right))
            {
                return true;
            }
            if (ReferenceEquals(left, null) || ReferenceEquals(right, null))
            {
                return false;
            }
            return (left.Left == right.Left && left.Top == right.Top && left.Width == right.Width && left.Height == right.Height);
        }

        /// <summary>
        /// Check for the inequality of given rectangles
        /// </summary>
        /// <param name="left">Left rectangle</param>
        /// <param name="right">Right rectangle</param>
        /// <returns>True if given rectangles are not the same</returns>
        public static bool operator !=(Rectangle left, Rectangle right)
        {
            return !(left == right);
        }

        /// <summary>
        /// Defines weither this rectangle contains given one
        /// </summary>
        /// <param name="rect">Rectangle to be checked</param>
        /// <returns>True, if given rectange is within thils rectangle</returns>
        public bool Contains(Rectangle rect)
        {
            return (this.Left <= rect.Left) && (rect.Right <= this.Right) &&
                    (this.Top <= rect.Top) && (rect.Bottom <= this.Bottom);
        }

        /// <summary>
        /// Inflates rectangle for a given number of points in all directions
        /// </summary>
        /// <param name="by">Number of points to inflate</param>
        /// <returns>A reference to new rectangle inflates from this one</returns>
        public Rectangle Inflate(int by)
        {
            // Grows every side by `by`: width and height increase by 2*by. A negative value
            // shrinks the rectangle.
            return new Rectangle(Left - by, Top - by, (Width + by + by), (Height + by + by));
        }

        /// <summary>
        /// Computes intersection of given rectangles
        /// </summary>
        /// <param name="a">First rectangle</param>
        /// <param name="b">Second rectangele</param>
        /// <returns>A reference to rectangle, filled with coordinates and sizes of area equal to intersection of two given rectangles</returns>
        public static Rectangle Intersect(Rectangle a, Rectangle b)
        {
            int top = (a.Top > b.Top) ? a.Top : b.Top;
            int bottom = (a.Bottom < b.Bottom) ? a.Bottom : b.Bottom;
            // Touching rectangles give a zero-width or zero-height result here, not Empty.
            if (bottom >= top)
            {
                int left = (a.Left > b.Left) ? a.Left : b.Left;
                int right = (a.Right < b.Right) ? a.Right : b.Right;

                if (right >= left)
                {
                    return new Rectangle(left, top, right - left, bottom - top);
                }
            }
            // No overlap gives Empty, which cannot be told apart from a real rectangle at (0,0)
            // with zero size.
            return Rectangle.Empty;
        }

        /// <summary>
        /// Check intersection of this rectangle with a given one
        /// </summary>
        /// <param name="rect">Rectangle to be checked for an intersection with this rectangle</param>
        /// <returns>
        ///     True, if given rectangle intersects this rectangle, 
        ///     thus if the intersection of these rectangles in not an empty rectangle
        /// </returns>
        public bool IntersectsWith(Rectangle rect)
        {
            // Strict comparisons, so rectangles that only share an edge do not intersect;
            // Intersect treats that case differently.
            return ((rect.Top < this.Bottom) &&
                            (this.Top < rect.Bottom) &&
                            (rect.Left < this.Right) &&
                            (this.Left < rect.Right));
        }

        /// <summary>
        /// Makes string describing sizes of the rectangle 
        /// </summary>
        /// <returns>String contained information about sizes of the Rectangle</returns>
        public override string ToString()
        {
            return this.Left.ToString() + " " + this.Top.ToString() + " " + this.Width.ToString() + " " + this.Height.ToString( );
        }

        /// <summary>
        /// Finds a rectangle of minimal size, which contains given rectangles
        /// </summary>
        /// <param name="a">First rectangle</param>
        /// <param name="b">Second rectangle</param>
        /// <returns>A rectangle of minimal size, which contains given rectangles</returns>
        public static Rectangle Union(Rectangle a, Rectangle b)
        {
            int left = (a.Left < b.Left) ? a.Left : b.Left;
            int right = (a.Right > b.Right) ? a.Right : b.Right;
            int top = (a.Top < b.Top) ? a.Top : b.Top;
            int bottom = (a.Bottom > b.Bottom) ? a.Bottom : b.Bottom;
            return new Rectangle(left, top, right - left, bottom - top);
        }

        /// <summary>
        /// Computes arrangement distance between two rectangles.
        /// Arrangement distance is the largest horizontal or vertical gap for separated rectangles,
        /// and -1 if this rectangle contains the given one.
        /// </summary>
        public int GetDist(Rectangle comp)
        {
            int ret = 0;
            //horizontal coordinates:
            if (Left - comp.Right > ret)
            {
                ret = Left - comp.Right;
            }
            if (comp.Left - Right > ret)
            {
                ret = comp.Left - Right;
            }
            //vertical coordinates:
            if (Top - comp.Bottom > ret)
            {
                ret = Top - comp.Bottom;
            }
            if (comp.Top - Bottom > ret)
            {
                ret = comp.Top - Bottom;
            }
            // A result of 0 also covers overlapping or touching rectangles that are not contained;
            // only containment gives -1.
            if (ret == 0 && this.Contains(comp))
            {
                return -1;
            }
            return ret;
        }

        /// <summary>
        /// Computes arrangement distance between two rectangles(similar to GetDist)
        /// </summary>
        public int GetDist2(Rectangle comp)
        {
            // Sum of the absolute differences of all four edges; it is 0 only for equal
            // rectangles.
            int dist = Left - comp.Left;
            if (dist < 0)
            {
                dist = -dist;
            }
            int sum = dist;

            dist = Top - comp.Top;
            if (dist < 0)
            {
                dist = -dist;
            }
            sum += dist;

            dist = Right - comp.Right;
            if (dist < 0)
            {
                dist = -dist;
            }
            sum += dist;

            dist = Bottom - comp.Bottom;
            if (dist < 0)
            {
                dist = -dist;
            }
            sum += dist;

            return sum;
        }

        /// <summary>
        /// Computes whether or not the largest common part of two rectangles
        /// is more than a half of this rectangle
        /// </summary>
        public bool MainlyInRectangle(Rectangle rect)
        {
            int bottom = (Bottom < rect.Bottom) ? Bottom : rect.Bottom;
            int top = (Top > rect.Top) ? Top : rect.Top;
            int height = bottom - top;
            if (height > 0)
            {
                int right = (Right < rect.Right) ? Right : rect.Right;
                int left = (Left > rect.Left) ? Left : rect.Left;
                int width = right - left;
                if (width > 0)
                {
                    // Share of this rectangle's own area; a zero-area rectangle never reaches here
                    // because the overlap would be empty.
                    return (width * height) / (double)(Width * Height) >= 0.5;
                }
            }
            return false;
        }

        /// <summary>
        /// Computes whether or not the largest common part of two rectangles
        /// is at least a half of one of the two rectangles
        /// </summary>
        public bool MainlyOverlapping(Rectangle rect)
        {
            int bottom = (Bottom < rect.Bottom) ? Bottom : rect.Bottom;
            int top = (Top > rect.Top) ? Top : rect.Top;
            int height = bottom - top;
            if (height > 0)
            {
                int right = (Right < rect.Right) ? Right : rect.Right;
                int left = (Left > rect.Left) ? Left : rect.Left;
                int width = right - left;
                if (width > 0)
                {
                    // Twice the overlap is compared, so an overlap of exactly half of either area
                    // already counts.
                    int ar = 2 * width * height;
                    if (ar >= (Width * Height) || ar >= rect.Width * rect.Height)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public double VertOverlap(Rectangle comp)
        {
            int bottom = (Bottom < comp.Bottom) ? Bottom : comp.Bottom;
            int top = (Top > comp.Top) ? Top : comp.Top;
            int height = bottom - top;
            if (height > 0)
            {
                // Overlap height divided by the smaller height, in 0 to 1; for heights 10 and 20
                // with 5 shared it gives 0.5.
                return Height <= comp.Height ? (double)height / (double)Height : (double)height / (double)comp.Height;
            }
            return 0.0;
        }

        public bool VerticalOverlap(Rectangle comp, TableParams parameters)
        {
            // Each band is centred on the rectangle's middle and spans GeowordCompareParam times
            // its height; with 0.5 and height 20 at top 0 it covers 5 to 15. The test passes when
            // the bands of the two rectangles meet.
            double leftFrom = this.Top + (1d - parameters.GeowordCompareParam) * this.Height / 2d;
            double leftTo = comp.Top + (1d + parameters.GeowordCompareParam) * comp.Height / 2d;
            if (leftFrom > leftTo)
            {
                //no vertical overlap
                return false;
            }

            double rightFrom = comp.Top + (1d - parameters.GeowordCompareParam) * comp.Height / 2d;
            double rightTo = this.Top + (1d + parameters.GeowordCompareParam) * this.Height / 2d;
            if (rightFrom > rightTo)
            {
                //no vertical overlap
                return false;
            }

            return true;

        }

        public int VerticalOverlap2(Rectangle comp)
        {
            int top = (this.Top > comp.Top) ? this.Top : comp.Top;
            int bottom = (this.Bottom < comp.Bottom) ? this.Bottom : comp.Bottom;
            if (bottom > top)
            {
                return bottom - top;
            }
            return 0;
        }

        public bool VerticalOverlapExact(Rectangle comp)
        {
            // Inclusive, so rectangles that touch at an edge count as overlapping.
            return ((this.Top <= comp.Bottom) && (comp.Top <= this.Bottom));
        }
        
        public double HorizontalOverlap(Rectangle comp)
        {
            int maxRight = (this.Right > comp.Right) ? this.Right : comp.Right;
            int minLeft = (this.Left < comp.Left) ? this.Left : comp.Left;
            int maxLeft = (this.Left > comp.Left) ? this.Left : comp.Left;
            int minRight = (this.Right < comp.Right) ? this.Right : comp.Right;
            // Negative when the rectangles are apart, so the result ranges from below 0 up to 1,
            // with 1 only when the horizontal spans are the same; for example spans 0–10 and 5–15
            // give 5/15.
            int resWidth = minRight - maxLeft;
            int unionWidth = maxRight - minLeft;
            if (unionWidth > 0)
            {
                return (double)resWidth / unionWidth;
            }
            return 0;
        }

        /// <summary>
        ///  Finds a minimal circumscribing rectangle of the given set
        /// </summary>
        /// <param name="rectangles">Given set of rectangles</param>
        /// <returns>Minimal circumscribing rectangle of the given set</returns>
        public static Rectangle GetCircumscribingRectangle(Rectangle[] rectangles)
        {
            int minimal = int.MaxValue;
            int minTop = int.MaxValue;
            int maximal = int.MinValue;
            int maxBottom = int.MinValue;
            foreach (Rectangle rect in rectangles)
            {
                // Empty rectangles are ignored; if all are empty, or the array is empty, the
                // result is Empty.
                if (!rect.IsEmpty)
                {
                    if (rect.Left < minimal)
                    {
                        minimal = rect.Left;
                    }
                    if (rect.Top < minTop)
                    {
                        minTop = rect.Top;
                    }
                    if (rect.Right > maximal)
                    {
                        maximal = rect.Right;
                    }
                    if (rect.Bottom > maxBottom)
                    {
                        maxBottom = rect.Bottom;
                    }
                }
            }
            if (minimal != int.MaxValue)
            {
                return new Rectangle(minimal, minTop, maximal - minimal, maxBottom - minTop);
            }
            return Rectangle.Empty;
        }

        /// <summary>
        /// Parses the space-separated "left top width height" form written by ToString.
        /// </summary>
        public static Rectangle ReadZone(string str)
        {
            string[] ret = str.Split(new[] { ' ' });
            if (ret.Length != 4)
            {
                throw new ArgumentOutOfRangeException();
            }
            return new Rectangle(int.Parse(ret[0]), int.Parse(ret[1]), int.Parse(ret[2]), int.Parse(ret[3]));
        }

        /// <summary>
        /// Verifies that both rectangle aren't overlapping vertically and without horizontal space between.
        /// </summary>
        /// <returns><value>true</value> if the rectangles left and right are direct neighbors and if there's an overlap on the vertical border line.</returns>
        public static bool AreAdjacentHorizontally(Rectangle left, Rectangle right)
        {
            if (left.Right == right.Left) // Borders touching
            {
                int top = (left.Top > right.Top) ? left.Top : right.Top;
                int height = ((left.Bottom < right.Bottom) ? left.Bottom : right.Bottom) - top;
                if (height > 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Verifies that both rectangle aren't overlapping horizontally and without vertical space between.
        /// </summary>
        /// <returns>true if the rectangles upper and lower are direct neighbors and if there's an overlap on the vertical border line.</returns>
        public static bool AreAdjacentVertically(Rectangle upper, Rectangle lower, TableParams parameters)
        {
            if (upper.Bottom == lower.Top) // Borders touching
            {
                int left = (upper.Left > lower.Left) ? upper.Left : lower.Left;
                int width = ((upper.Right < lower.Right) ? upper.Right : lower.Right) - left;
                // The shared width, multiplied by the tolerance, must exceed both widths; with a
                // tolerance of 2 the overlap must be more than half of each rectangle's width.
                if (width > 0 && (width * parameters.TopDownAdjacencyHorizontalTolerance) > upper.Width && (width * parameters.TopDownAdjacencyHorizontalTolerance) > lower.Width)
                {
                    return true;
                }
            }
            return false;
        }
    }
}

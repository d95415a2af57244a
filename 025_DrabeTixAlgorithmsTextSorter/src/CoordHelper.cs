using System;
using System.Drawing;
using DrabeTix.Algorithms.MathBase;

namespace DrabeTix.Algorithms.TextSorter
{
    public static class CoordHelper
    {
        /// <summary>
        /// Rotates about the origin using polar form; the angle comes from Asin(Y/len), so the X
        /// sign is lost and a point with negative X comes back mirrored to positive X.
        /// </summary>
        public static Point RotatePoint(Point point, double angle)
        {
            double sixx = point.X * point.X + point.Y * point.Y;
            double len = Math.Sqrt(sixx);
            // Integer division: point.Y / len is computed in double only because len is double,
            // but a point at the origin gives len 0 and Asin of NaN.
            double origAngle = Math.Asin(point.Y / len);
            double newAngle = origAngle + angle;

            int newX = MathFunctions.Round(len * Math.Cos(newAngle));
            int newY = MathFunctions.Round(len * Math.Sin(newAngle));

            return new Point(newX, newY);
        }
    }
}

using System;
using System.Drawing;
using DrabeTix.Algorithms.MathBase;

namespace DrabeTix.Algorithms.TextSorter
{
    public static class CoordHelper
    {
        /// <summary>
        /// Rotates about the origin using polar form; the angle comes from Atan2(Y, X), so the
        /// quadrant of the point is kept.
        /// </summary>
        public static Point RotatePoint(Point point, double angle)
        {
            double sixx = point.X * point.X + point.Y * point.Y;
            double len = Math.Sqrt(sixx);
            // Atan2 keeps the sign of X, and a point at the origin gives angle 0 and len 0.
            double origAngle = Math.Atan2(point.Y, point.X);
            double newAngle = origAngle + angle;

            int newX = MathFunctions.Round(len * Math.Cos(newAngle));
            int newY = MathFunctions.Round(len * Math.Sin(newAngle));

            return new Point(newX, newY);
        }
    }
}

/*
 * Remembers a start point and reports whether a later point moved past a threshold.
 */
using System;
using System.Drawing;

namespace BELRAVEL.Adapters {
    using Point = System.Drawing.Point;
    internal class MoveDiff {

	public void Start(Point point) { this.point = point; }
	public void Reset() { point = Point.Empty; }
	/// <summary>
	/// The test is strict and either axis alone is enough: with start (10,10) and diff 3, (13,10)
	/// gives false and (14,10) gives true.
	/// </summary>
	public bool IsDiff(Point point, int diff) { return Math.Abs(this.point.X - point.X) > diff || Math.Abs(this.point.Y - point.Y) > diff; }

	protected Point point = Point.Empty;

    }
}

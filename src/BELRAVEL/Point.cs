using System;
using System.Runtime.InteropServices;

namespace BELRAVEL
{
	/// <summary>
	/// Exposes a Point for COM.
	/// </summary>
	[Guid("D850BE17-A686-4dcc-8CB7-136BF2399BE9")]
    [ComVisible(true)]
	[ClassInterface(ClassInterfaceType.None)]
	[ProgId("BELRAVEL.Point")]
	public class Point : IPoint
	{
		/// <summary>
		/// Class Id.
		///</summary>
		public const string CLSID = "D850BE17-A686-4dcc-8CB7-136BF2399BE9";
		
        /// <summary>
        /// Held by value, so DrawingPoint hands out a copy and the caller cannot change this object
        /// through it.
        /// </summary>
        private System.Drawing.Point point;

		/// <summary>
		/// Initializes a new instance of the <see cref="Point"/> class.
		/// </summary>
		public Point()
		{
			// Defaults to (0, 0).
			this.point = System.Drawing.Point.Empty;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Point"/> class.
		/// </summary>
		/// <param name="point">The point.</param>
		public Point(System.Drawing.Point point)
		{
			// Since System.Drawing.Point is a struct, the stored point does not depend on the
			// caller's value.
			this.point = new System.Drawing.Point(point.X, point.Y);
		}

		/// <summary>
		/// Gets or sets the X.
		/// </summary>
		/// <value>The X.</value>
		public int X
		{
			get{ return point.X; }
			set{ point.X = value; }
		}

		/// <summary>
		/// Gets or sets the Y.
		/// </summary>
		/// <value>The Y.</value>
		public int Y
		{
			get{ return point.Y; }
			set{ point.Y = value; }
		}

		/// <summary>
		/// Gets the drawing point.
		/// </summary>
		/// <value>The drawing point.</value>
		public System.Drawing.Point DrawingPoint
		{
			get{ return point; }
		}
	}
}

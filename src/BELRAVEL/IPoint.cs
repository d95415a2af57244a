/*
 * COM-visible point with dispatch ids 1 and 2; its System.Drawing form is hidden from COM.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace BELRAVEL {
    [ComVisible(true)]
    [Guid("A90E4CAD-34EA-4f1b-A34A-FD4E9A8FE7D8")]
    public interface IPoint {
	[DispId(1)]
	int X { get; set; }
	[DispId(2)]
	int Y { get; set; }

	[ComVisible(false)]
	System.Drawing.Point DrawingPoint { get; }

    }
}

/*
 * COM-visible rectangle whose left, top, width and height use dispatch ids 1 to 4; the
 * System.Drawing form is managed-only.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace BELRAVEL {
    [ComVisible(true)]
    [Guid("E68B1EB1-626B-41c3-A34A-8227628BD3FD")]
    public interface IRectangle {
	[DispId(1)]
	int Left { get; set; }
	[DispId(2)]
	int Top { get; set; }

	[DispId(3)]
	int Width { get; set; }
	[DispId(4)]
	int Height { get; set; }

	[ComVisible(false)]
	System.Drawing.Rectangle DrawingRectangle { get; }

    }
}

/*
 * Lists the four ways an image can be fitted, numbered from one and visible to COM.
 */
using System;
using System.Runtime.InteropServices;

namespace BELRAVEL {
    [ComVisible(true)]
    [Guid("6FEC0052-E17B-4130-910F-D7306609DC8B")]
    public enum FitStyle {
	FitToWindowStyle = 1,
	FitToWidthStyle = 2,
	FitToHeightStyle = 3,
	FitToZoomStyle = 4
    };
}

/*
 * Gradient directions plus None; inside this namespace, this enum hides Drawing2D's same-named
 * one.
 */
using System.Drawing.Drawing2D;
using DrabeTix.Diagnostics.Tracing;

namespace DrabeTix.Diagnostics.Tracing.UI
{
	public enum LinearGradientMode
	{
		Horizontal,
		Vertical,
		ForwardDiagonal,
		BackwardDiagonal,
		None
	}
}

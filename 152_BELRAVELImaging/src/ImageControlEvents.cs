// The transformer interface and the event types of ImageControl that the first commit does not
// hold; ImageControl raises the events and implements the interface in its Transformer class.
using System.Drawing;
using System.Windows.Forms;

namespace BELRAVEL.Imaging
{
	/// <summary>Converts lengths, sizes and rectangles between image pixels and window pixels.</summary>
	public interface ITransformer
	{
		int ToWindow(int value);
		Size ToWindow(Size size);
		Rectangle ToWindow(Rectangle pixel);
		int ToImage(int value);
		Rectangle ToImage(Rectangle pixel);
	}

	public delegate void ImageControlPaintHandler(ImageControl Control, Graphics PaintGraphics, PaintEventArgs e);

	public delegate void ImageControlStandardHandler(ImageControl Control, HandledEventHandler e);

	public delegate void ToolChangeHandler(ImageControl Control, ToolChangeEventArgs e);

	public class ToolChangeEventArgs : System.EventArgs
	{
		public ToolChangeEventArgs(object tool, bool active)
		{
			Tool = tool;
			Active = active;
		}

		public object Tool { get; }

		public bool Active { get; }
	}
}

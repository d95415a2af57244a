using System.Drawing;

namespace DrabeTix.Data.Xml.Norm.Design.Properties
{
	/// <summary>
	/// The images of the action descriptors (the image files are not in the first commit): a
	/// small mark drawn in the colour of each kind.
	/// </summary>
	internal static class Resources
	{
		internal static Bitmap flag_red { get { return Mark(Color.Red); } }
		internal static Bitmap scroll { get { return Mark(Color.Goldenrod); } }
		internal static Bitmap gear { get { return Mark(Color.SlateGray); } }

		private static Bitmap Mark(Color color)
		{
			Bitmap bitmap = new Bitmap(16, 16);
			using (Graphics g = Graphics.FromImage(bitmap))
			using (Brush brush = new SolidBrush(color))
				g.FillEllipse(brush, 2, 2, 12, 12);
			return bitmap;
		}
	}
}

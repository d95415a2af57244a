using System.Drawing;

namespace DrabeTix.Ide.Community.Properties
{
	/// <summary>
	/// The plug-in's menu images. Their image files were not in the first commit: a plain
	/// 16x16 image stands in for each.
	/// </summary>
	internal static class Resources
	{
		private static Bitmap earth;
		private static Bitmap helpEarth;

		internal static Bitmap earth21
		{
			get { return earth ?? (earth = PlainImage(Color.SteelBlue)); }
		}

		internal static Bitmap help_earth
		{
			get { return helpEarth ?? (helpEarth = PlainImage(Color.SeaGreen)); }
		}

		private static Bitmap PlainImage(Color color)
		{
			Bitmap bitmap = new Bitmap(16, 16);
			using (Graphics graphics = Graphics.FromImage(bitmap))
			using (Brush brush = new SolidBrush(color))
			{
				graphics.FillEllipse(brush, 1, 1, 14, 14);
			}
			return bitmap;
		}
	}
}

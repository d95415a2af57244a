using System.Drawing;

namespace DrabeTix.Data.Xml.Schema.Design.Resources
{
	/// <summary>
	/// The icons and node images of the schema designer (its image files are not in the first
	/// commit): the system's application icon, and node images drawn as a coloured square, one
	/// colour for each kind of schema item.
	/// </summary>
	internal static class Locale
	{
		internal static Icon MainIcon { get { return SystemIcons.Application; } }
		internal static Icon TypesIcon { get { return SystemIcons.Application; } }
		internal static Icon DocumentsIcon { get { return SystemIcons.Application; } }
		internal static Icon DocumentTypeControllerIcon { get { return SystemIcons.Application; } }
		internal static Icon FieldTypeControllerIcon { get { return SystemIcons.Application; } }
		internal static Icon LookupListTypeControllerIcon { get { return SystemIcons.Application; } }
		internal static Icon TableRowTypeControllerIcon { get { return SystemIcons.Application; } }
		internal static Icon TableTypeControllerIcon { get { return SystemIcons.Application; } }

		internal static Bitmap elementBitmap { get { return Square(Color.SteelBlue); } }
		internal static Bitmap elements1Bitmap { get { return Square(Color.LightSteelBlue); } }
		internal static Bitmap elements_selectionBitmap { get { return Square(Color.Orange); } }
		internal static Bitmap copyBitmap { get { return Square(Color.Gray); } }
		internal static Bitmap documentBitmap { get { return Square(Color.White); } }
		internal static Bitmap lookupListBitmap { get { return Square(Color.Khaki); } }
		internal static Bitmap textNormalBitmap { get { return Square(Color.LightGreen); } }
		internal static Bitmap rowBitmap { get { return Square(Color.Plum); } }
		internal static Bitmap tableBitmap { get { return Square(Color.MediumPurple); } }
		internal static Bitmap linkBitmap { get { return Square(Color.ForestGreen); } }
		internal static Bitmap link_deleteBitmap { get { return Square(Color.Firebrick); } }

		private static Bitmap Square(Color color)
		{
			Bitmap bitmap = new Bitmap(16, 16);
			using (Graphics g = Graphics.FromImage(bitmap))
			{
				g.Clear(Color.Transparent);
				using (Brush brush = new SolidBrush(color))
					g.FillRectangle(brush, 2, 2, 12, 12);
				g.DrawRectangle(Pens.DimGray, 2, 2, 11, 11);
			}
			return bitmap;
		}

		internal static Bitmap Arrow(Color color)
		{
			Bitmap bitmap = new Bitmap(16, 16);
			using (Graphics g = Graphics.FromImage(bitmap))
			using (Brush brush = new SolidBrush(color))
				g.FillPolygon(brush, new Point[] { new Point(4, 6), new Point(12, 6), new Point(8, 11) });
			return bitmap;
		}
	}
}

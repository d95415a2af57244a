using System.Collections.Generic;
using System.Drawing;
using System.IO;

namespace Nordaza.Scan.App
{
	/// <summary>Turns icon data into bitmaps with their transparency, and keeps the large ones by name.</summary>
	internal static class IconLoader
	{
		private static readonly Dictionary<string, Image> s_largeIcons = new Dictionary<string, Image>();

		public static Image GetCachedLargeIcon(string name, byte[] iconData)
		{
			lock (s_largeIcons)
			{
				Image image;
				if (!s_largeIcons.TryGetValue(name, out image))
				{
					image = DataToAlphaBitmap(iconData, 24, 24);
					s_largeIcons[name] = image;
				}
				return image;
			}
		}

		public static Bitmap DataToAlphaBitmap(byte[] iconData, int width, int height)
		{
			using (MemoryStream stream = new MemoryStream(iconData))
			using (Icon icon = new Icon(stream, width, height))
				return icon.ToBitmap();
		}
	}
}

namespace AlraVia.Cafe.Icons
{
	using System.Collections;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Windows.Forms;

	/// <summary>
	/// An image list whose images are found by icon name, optionally combined with an overlay
	/// and a lower overlay name (see IconManager.GetImageList and BuildLowerOverlayBitmaps).
	/// </summary>
	public class CafeImageList
	{
		private ImageList imageList = new ImageList();
		private List<Bitmap> bitmapList = new List<Bitmap>();
		private Dictionary<string, int> indexMap = new Dictionary<string, int>();
		private string defaultIconName;

		public CafeImageList(Size imageSize)
		{
			imageList.ColorDepth = ColorDepth.Depth32Bit;
			imageList.ImageSize = imageSize;
		}

		public ImageList ImageList { get { return imageList; } }

		public List<Bitmap> BitmapList { get { return bitmapList; } }

		public void Add(Bitmap bitmap, string iconName)
		{
			AddKeyed(bitmap, Key(iconName, null, null));
		}

		public void Add(Bitmap bitmap, string iconName, string overlayName)
		{
			AddKeyed(bitmap, Key(iconName, overlayName, null));
		}

		public void Add(Bitmap bitmap, string iconName, string overlayName, string lowerOverlayName)
		{
			AddKeyed(bitmap, Key(iconName, overlayName, lowerOverlayName));
		}

		/// <summary>The index of the icon, or -1 if the list does not hold it.</summary>
		public int GetIconIndex(string iconName)
		{
			return Find(Key(iconName, null, null));
		}

		/// <summary>The index of the icon with an overlay; a lower overlay name is also accepted here.</summary>
		public int GetIconIndex(string iconName, string overlayName)
		{
			int index = Find(Key(iconName, overlayName, null));
			return index >= 0 ? index : Find(Key(iconName, null, overlayName));
		}

		public int GetIconIndex(string iconName, string overlayName, string lowerOverlayName)
		{
			return Find(Key(iconName, overlayName, lowerOverlayName));
		}

		/// <summary>The index of the first icon added, which stands in for a missing icon name.</summary>
		public int GetDefaultIconIndex()
		{
			return defaultIconName == null ? -1 : GetIconIndex(defaultIconName);
		}

		public int GetDefaultIconIndex(string overlayName)
		{
			return defaultIconName == null ? -1 : GetIconIndex(defaultIconName, overlayName);
		}

		private void AddKeyed(Bitmap bitmap, string key)
		{
			if (indexMap.ContainsKey(key))
				return;
			if (defaultIconName == null)
				defaultIconName = key;
			imageList.Images.Add(bitmap);
			bitmapList.Add(bitmap);
			indexMap.Add(key, bitmapList.Count - 1);
		}

		private int Find(string key)
		{
			int index;
			return indexMap.TryGetValue(key, out index) ? index : -1;
		}

		private static string Key(string iconName, string overlayName, string lowerOverlayName)
		{
			return iconName + "|" + overlayName + "|" + lowerOverlayName;
		}
	}
}

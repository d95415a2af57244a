using System.Drawing;
using System.Windows.Forms;

namespace DrabeTix
{
	/// <summary>
	/// Adds images with an alpha channel to an image list: the image is drawn onto a 32-bit
	/// bitmap of the list's size, so its transparent parts stay transparent.
	/// </summary>
	public static class AlphaImagelist
	{
		public static int AddFromImage(Image image, ImageList imageList)
		{
			Bitmap bitmap = new Bitmap(imageList.ImageSize.Width, imageList.ImageSize.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
			using (Graphics g = Graphics.FromImage(bitmap))
				g.DrawImage(image, 0, 0, bitmap.Width, bitmap.Height);
			imageList.Images.Add(bitmap);
			return imageList.Images.Count - 1;
		}
	}
}

using System.Drawing;
using System.Drawing.Drawing2D;

namespace RepositoryWizard.Properties
{
	/// <summary>
	/// The wizard's images. The welcome image of the first and last pages is drawn here: a plain
	/// blue band of the wizard's page height.
	/// </summary>
	internal static class Resources
	{
		private static Bitmap welcomeImage;

		internal static Bitmap WelcomeImage
		{
			get
			{
				if (welcomeImage == null)
				{
					Bitmap image = new Bitmap(164, 280);
					using (Graphics graphics = Graphics.FromImage(image))
					using (Brush brush = new LinearGradientBrush(new Rectangle(0, 0, 164, 280), Color.SteelBlue, Color.LightSteelBlue, 90f))
						graphics.FillRectangle(brush, 0, 0, 164, 280);
					welcomeImage = image;
				}
				return welcomeImage;
			}
		}
	}
}

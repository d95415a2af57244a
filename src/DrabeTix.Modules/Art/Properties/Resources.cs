using System.Drawing;
using System.Resources;

// Written from its callers (the ART module's designer and the repository editor): the strings of the
// repository editor, read from Resources.resx beside this file. The images were not in the first
// commit: each is a plain generated square of one colour, the editor's icon a plain generated icon.
namespace DrabeTix.Modules.Art.Properties
{
	internal static class Resources
	{
		private static ResourceManager resourceManager;

		internal static ResourceManager ResourceManager
		{
			get
			{
				if (resourceManager == null)
					resourceManager = new ResourceManager("DrabeTix.Modules.Art.Properties.Resources", typeof(Resources).Assembly);
				return resourceManager;
			}
		}

		internal static string localDBMS { get { return ResourceManager.GetString("localDBMS"); } }
		internal static string ShowSamples { get { return ResourceManager.GetString("ShowSamples"); } }
		internal static string SaveSampleImages { get { return ResourceManager.GetString("SaveSampleImages"); } }
		internal static string Delete { get { return ResourceManager.GetString("Delete"); } }
		internal static string Rename { get { return ResourceManager.GetString("Rename"); } }
		internal static string Filter { get { return ResourceManager.GetString("Filter"); } }

		internal static Bitmap replace2 { get { return Plain(Color.SteelBlue); } }
		internal static Bitmap document_pinned { get { return Plain(Color.SeaGreen); } }
		internal static Bitmap document_plain { get { return Plain(Color.Gainsboro); } }
		internal static Bitmap document_stop { get { return Plain(Color.Firebrick); } }
		internal static Bitmap view { get { return Plain(Color.RoyalBlue); } }
		internal static Bitmap export1 { get { return Plain(Color.DarkOrange); } }
		internal static Bitmap clock_reset { get { return Plain(Color.Goldenrod); } }
		internal static Bitmap refresh { get { return Plain(Color.MediumSeaGreen); } }
		internal static Icon data1 { get { return Icon.FromHandle(Plain(Color.SteelBlue).GetHicon()); } }

		private static Bitmap Plain(Color color)
		{
			Bitmap bitmap = new Bitmap(16, 16);
			using (Graphics graphics = Graphics.FromImage(bitmap))
			using (Brush brush = new SolidBrush(color))
			{
				graphics.FillRectangle(brush, 2, 2, 12, 12);
			}
			return bitmap;
		}
	}
}

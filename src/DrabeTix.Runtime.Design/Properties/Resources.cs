using System.Collections.Generic;
using System.Drawing;

namespace DrabeTix.Runtime.Design.Properties
{
	/// <summary>
	/// The visual designer's menu texts (Resources.resx) and images. Their image files were not in the
	/// first commit: a plain image, one colour for each name, stands in for each.
	/// </summary>
	internal partial class Resources
	{
		private static readonly Dictionary<string, Bitmap> images = new Dictionary<string, Bitmap>();

		internal static string CommandZoomIn { get { return ResourceManager.GetString("CommandZoomIn", resourceCulture); } }
		internal static string ToolTipZoomIn { get { return ResourceManager.GetString("ToolTipZoomIn", resourceCulture); } }
		internal static string CommandZoomOut { get { return ResourceManager.GetString("CommandZoomOut", resourceCulture); } }
		internal static string ToolTipZoomOut { get { return ResourceManager.GetString("ToolTipZoomOut", resourceCulture); } }
		internal static string CommandFitToWindow { get { return ResourceManager.GetString("CommandFitToWindow", resourceCulture); } }
		internal static string ToolTipFitToWindow { get { return ResourceManager.GetString("ToolTipFitToWindow", resourceCulture); } }
		internal static string CommandFitToHeight { get { return ResourceManager.GetString("CommandFitToHeight", resourceCulture); } }
		internal static string ToolTipFitToHeight { get { return ResourceManager.GetString("ToolTipFitToHeight", resourceCulture); } }
		internal static string CommandFitToWidth { get { return ResourceManager.GetString("CommandFitToWidth", resourceCulture); } }
		internal static string ToolTipFitToWidth { get { return ResourceManager.GetString("ToolTipFitToWidth", resourceCulture); } }
		internal static string CommandRotateLeft { get { return ResourceManager.GetString("CommandRotateLeft", resourceCulture); } }
		internal static string ToolTipRotateLeft { get { return ResourceManager.GetString("ToolTipRotateLeft", resourceCulture); } }
		internal static string CommandRotateRight { get { return ResourceManager.GetString("CommandRotateRight", resourceCulture); } }
		internal static string ToolTipRotateRight { get { return ResourceManager.GetString("ToolTipRotateRight", resourceCulture); } }
		internal static string CommandFirstCandidate { get { return ResourceManager.GetString("CommandFirstCandidate", resourceCulture); } }
		internal static string ToolTipFirstCandidate { get { return ResourceManager.GetString("ToolTipFirstCandidate", resourceCulture); } }
		internal static string CommandPreviousCandidate { get { return ResourceManager.GetString("CommandPreviousCandidate", resourceCulture); } }
		internal static string ToolTipPreviousCandidate { get { return ResourceManager.GetString("ToolTipPreviousCandidate", resourceCulture); } }
		internal static string CommandNextCandidate { get { return ResourceManager.GetString("CommandNextCandidate", resourceCulture); } }
		internal static string ToolTipNextCandidate { get { return ResourceManager.GetString("ToolTipNextCandidate", resourceCulture); } }
		internal static string CommandLastCandidate { get { return ResourceManager.GetString("CommandLastCandidate", resourceCulture); } }
		internal static string ToolTipLastCandidate { get { return ResourceManager.GetString("ToolTipLastCandidate", resourceCulture); } }

		internal static Bitmap properties { get { return PlainImage("properties"); } }
		internal static Bitmap testdocuments { get { return PlainImage("testdocuments"); } }
		internal static Bitmap printer { get { return PlainImage("printer"); } }
		internal static Bitmap save_as { get { return PlainImage("save_as"); } }
		internal static Bitmap delete21 { get { return PlainImage("delete21"); } }
		internal static Bitmap image_play { get { return PlainImage("image_play"); } }
		internal static Bitmap gears_run { get { return PlainImage("gears_run"); } }
		internal static Bitmap gears_preferences { get { return PlainImage("gears_preferences"); } }
		internal static Bitmap result_clear { get { return PlainImage("result_clear"); } }
		internal static Bitmap image_add { get { return PlainImage("image_add"); } }
		internal static Bitmap key1 { get { return PlainImage("key1"); } }
		internal static Bitmap text_tree { get { return PlainImage("text_tree"); } }
		internal static Bitmap text_code_colored { get { return PlainImage("text_code_colored"); } }
		internal static Bitmap imageZoomIn { get { return PlainImage("imageZoomIn"); } }
		internal static Bitmap imageZoomOut { get { return PlainImage("imageZoomOut"); } }
		internal static Bitmap imageFitWindow { get { return PlainImage("imageFitWindow"); } }
		internal static Bitmap imageFitHeight { get { return PlainImage("imageFitHeight"); } }
		internal static Bitmap imageFitWidth { get { return PlainImage("imageFitWidth"); } }
		internal static Bitmap rotateleft { get { return PlainImage("rotateleft"); } }
		internal static Bitmap rotateright { get { return PlainImage("rotateright"); } }
		internal static Bitmap bindingNavigatorMoveFirstItem_Image { get { return PlainImage("bindingNavigatorMoveFirstItem_Image"); } }
		internal static Bitmap bindingNavigatorMovePreviousItem_Image { get { return PlainImage("bindingNavigatorMovePreviousItem_Image"); } }
		internal static Bitmap bindingNavigatorMoveNextItem_Image { get { return PlainImage("bindingNavigatorMoveNextItem_Image"); } }
		internal static Bitmap bindingNavigatorMoveLastItem_Image { get { return PlainImage("bindingNavigatorMoveLastItem_Image"); } }

		// the data viewer's editor image: the workbench sets it as the editor window's Icon
		internal static Icon text_view { get { return Icon.FromHandle(PlainImage("text_view").GetHicon()); } }
		internal static Icon DSPSM { get { return Icon.FromHandle(PlainImage("DSPSM").GetHicon()); } }
		internal static Icon DSRV { get { return Icon.FromHandle(PlainImage("DSRV").GetHicon()); } }
		internal static Icon DSHSM { get { return Icon.FromHandle(PlainImage("DSHSM").GetHicon()); } }
		internal static Icon DSIDSI { get { return Icon.FromHandle(PlainImage("DSIDSI").GetHicon()); } }

		private static Bitmap PlainImage(string name)
		{
			Bitmap bitmap;
			if (!images.TryGetValue(name, out bitmap))
			{
				bitmap = new Bitmap(16, 16);
				using (Graphics graphics = Graphics.FromImage(bitmap))
				using (Brush brush = new SolidBrush(Color.FromArgb(name.GetHashCode() | unchecked((int)0xFF000000))))
				{
					graphics.FillEllipse(brush, 1, 1, 14, 14);
				}
				images[name] = bitmap;
			}
			return bitmap;
		}
	}
}

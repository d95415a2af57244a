using System.Drawing;

namespace DrabeTix.SharePoint.Adapter.Properties
{
	/// <summary>
	/// The adapter's messages and the list dialog's images; their resource file was not in the
	/// first commit, so the messages are written here and a plain 16x16 image stands for each image.
	/// </summary>
	internal static class Resources
	{
		internal static string ValueIsNullOrEmpty { get { return "The value '{0}' is null or empty."; } }
		internal static string MOSSListInfoNotAvailable { get { return "The information of the SharePoint list is not available."; } }
		internal static string CouldNotUpdateAttributes { get { return "The attributes of the item could not be updated."; } }
		internal static string CreateItemInListFailed { get { return "The item could not be created in the list."; } }
		internal static string UnableToGetIDForTheInsertedItem { get { return "The id of the inserted item could not be found."; } }
		internal static string UrlError { get { return "The address is not a SharePoint site."; } }
		internal static string YouAreNotAuthorizedToAccessTheSharePointServer { get { return "You are not authorized to access the SharePoint server."; } }

		internal static Bitmap refresh { get { return PlainImage(Color.SeaGreen); } }
		internal static Bitmap nav_up_green { get { return PlainImage(Color.LimeGreen); } }
		internal static Bitmap folders { get { return PlainImage(Color.Goldenrod); } }
		internal static Bitmap folder { get { return PlainImage(Color.Khaki); } }

		private static Bitmap PlainImage(Color color)
		{
			Bitmap bitmap = new Bitmap(16, 16);
			using (Graphics graphics = Graphics.FromImage(bitmap))
			using (Brush brush = new SolidBrush(color))
			{
				graphics.FillRectangle(brush, 1, 2, 14, 12);
			}
			return bitmap;
		}
	}
}

/*
 * String constants naming marker kinds, each with a "marker:" prefix.
 */
namespace Nordaza.Scan.DocumentModel
{
	public class MarkerTypes
	{
		public const string Bookmark = "marker:default";
		public const string Delete = "marker:delete";
		public const string Quality = "marker:quality";
	}

}

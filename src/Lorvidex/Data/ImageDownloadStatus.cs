/*
 * Holds one page's number, download flag, file path and id.
 */
namespace Lorvidex.Data 
{
	public class ImageDownloadStatus
	{
		public int PageNo { get; set; }
		public bool IsDownloaded { get; set; }
		public string path { get; set; }
		public string id { get; set; }
	}
}

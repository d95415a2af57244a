using DrabeTix.Data.Xml;

namespace DrabeTix.Runtime.Design.Common
{
	/// <summary>
	/// Helpers for results opened from a cache folder (the data viewer, the navigation's "Open cache").
	/// </summary>
	public static class DataPoolUtils
	{
		/// <summary>
		/// Points the sources of a result read from a cache folder at the files of the same name in that
		/// folder where they stand there, so a folder copied from another machine still shows its images.
		/// </summary>
		/// <param name="dataPool">The result.</param>
		/// <param name="folder">The cache folder.</param>
		/// <param name="itemName">The result's file name in the folder.</param>
		public static void ResolveSourcesInDataPool(DataPool dataPool, string folder, string itemName)
		{
			DataPoolHelper.AdaptImageReferences(dataPool, folder);
		}
	}
}

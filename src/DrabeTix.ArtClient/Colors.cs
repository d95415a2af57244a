using System.Drawing;

// Written from its callers (the candidate proxies and the candidate info): the colors of the
// client's views.
namespace DrabeTix.ArtClient
{
	public static class Colors
	{
		/// <summary>A candidate whose ART result matched a sample with enough confidence.</summary>
		public static readonly Color StateBackColor = Color.PaleGreen;

		/// <summary>A candidate whose ART result is too weak: it is to be trained.</summary>
		public static readonly Color StateBackColorToTrain = Color.Khaki;

		/// <summary>A candidate that could not be read or had no ART result.</summary>
		public static readonly Color StateBackColorError = Color.LightCoral;
	}
}

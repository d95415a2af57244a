/*
 * Defines one public string constant, DefaultInstanceName, set to "ART".
 */
namespace DrabeTix.Art.Repository
{
	public static class Constants
	{
		public const string DefaultInstanceName = "ART";
	}
}

// Stand-in for PixTools.PixLocalizer of the PixTools imaging toolkit: holds the language id that
// the toolkit's messages would use.
namespace PixTools
{
	public static class PixLocalizer
	{
		public static int Language { get; set; }
	}
}
